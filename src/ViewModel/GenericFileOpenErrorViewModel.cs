namespace Ixvelor.Migrate7.InjectionMapper.ViewModel
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Error details pertaining to a generic application exception.
    /// </summary>
    internal class GenericFileOpenErrorViewModel : FileErrorViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericFileOpenErrorViewModel"/> class.
        /// </summary>
        /// <param name="filePath">The file being loaded.</param>
        /// <param name="ex">The caught exception.</param>
        public GenericFileOpenErrorViewModel(string filePath, Exception ex)
        {
            // The full path stays in FilePath. Only the file name goes into the message. ex must
            // not be null, since its Message is read.
            this.ErrorTitle = Ixvelor.Migrate7.InjectionMapper.Properties.Resources.MappingFileOpenErrorTitle;
            this.FilePath = filePath;
            this.ErrorDetails = ex.Message;
            this.ErrorMessage = string.Format(CultureInfo.CurrentUICulture, Ixvelor.Migrate7.InjectionMapper.Properties.Resources.GenericFileOpenErrorViewModel_Message, Path.GetFileName(this.FilePath));
        }
    }
}
