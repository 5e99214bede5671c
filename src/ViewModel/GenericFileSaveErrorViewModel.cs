namespace Ixvelor.Migrate7.InjectionMapper.ViewModel
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Error details pertaining to a generic application exception.
    /// </summary>
    internal class GenericFileSaveErrorViewModel : FileErrorViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericFileSaveErrorViewModel"/> class.
        /// </summary>
        /// <param name="filePath">The file being saved.</param>
        /// <param name="ex">The caught exception.</param>
        public GenericFileSaveErrorViewModel(string filePath, Exception ex)
        {
            // Save errors reuse the mapping-file open title resource. Only the message resource
            // differs from the open error.
            this.ErrorTitle = Ixvelor.Migrate7.InjectionMapper.Properties.Resources.MappingFileOpenErrorTitle;
            this.FilePath = filePath;
            this.ErrorDetails = ex.Message;
            this.ErrorMessage = string.Format(CultureInfo.CurrentUICulture, Ixvelor.Migrate7.InjectionMapper.Properties.Resources.GenericFileSaveErrorViewModel_Message, Path.GetFileName(this.FilePath));
        }
    }
}
