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
            this.ErrorTitle = Ixvelor.Migrate7.InjectionMapper.Properties.Resources.MappingFileSaveErrorTitle;
            this.FilePath = filePath;
            this.ErrorDetails = ex.Message;
            this.ErrorMessage = string.Format(CultureInfo.CurrentUICulture, Ixvelor.Migrate7.InjectionMapper.Properties.Resources.GenericFileSaveErrorViewModel_Message, Path.GetFileName(this.FilePath));
        }
    }
}
