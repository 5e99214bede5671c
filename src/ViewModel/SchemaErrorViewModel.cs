namespace Ixvelor.Migrate7.InjectionMapper.ViewModel
{
    using System.Globalization;
    using System.IO;
    using System.Xml.Schema;

    /// <summary>
    /// Error details for a project file that parsed but failed schema validation.
    /// </summary>
    internal class SchemaErrorViewModel : FileErrorViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaErrorViewModel"/> class.
        /// </summary>
        /// <param name="filePath">The file that was being loaded.</param>
        /// <param name="error">The caught exception.</param>
        public SchemaErrorViewModel(string filePath, XmlSchemaValidationException error)
        {
            this.ErrorTitle = Ixvelor.Migrate7.InjectionMapper.Properties.Resources.MappingFileOpenErrorTitle;
            this.FilePath = filePath;
            this.ErrorDetails = error.Message;
            // The format arguments are {0} file name, {1} line and {2} position. Line and position
            // are 0 when the exception carries no line information.
            this.ErrorMessage = string.Format(CultureInfo.CurrentUICulture, Ixvelor.Migrate7.InjectionMapper.Properties.Resources.SchemaErrorViewModel_Message, Path.GetFileName(FilePath), error.LineNumber, error.LinePosition);
        }
    }
}
