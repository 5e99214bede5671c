namespace Ixvelor.Migrate7.InjectionMapper.ViewModel
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A file which couldn't be accessed because the user didn't have necessary permissions.
    /// </summary>
    internal class FileAccessErrorViewModel : FileErrorViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileAccessErrorViewModel"/> class.
        /// </summary>
        /// <param name="filePath">The file that was being accessed.</param>
        /// <param name="ex">The caught exception</param>
        public FileAccessErrorViewModel(string filePath, Exception ex)
        {
            // ErrorTitle is not set here, so it stays null unless a caller assigns it.
            this.FilePath = filePath;
            this.ErrorDetails = ex.Message;
            // The resource gets the bare file name as {0}. The full path is available through
            // FilePath.
            this.ErrorMessage = string.Format(
                CultureInfo.CurrentUICulture,
                Ixvelor.Migrate7.InjectionMapper.Properties.Resources.FileAccessErrorViewModel_Message,
                System.IO.Path.GetFileName(FilePath));
        }
    }
}
