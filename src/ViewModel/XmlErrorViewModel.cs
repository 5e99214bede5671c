namespace Ixvelor.Migrate7.InjectionMapper.ViewModel
{
    using System.Globalization;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Corrupted Xml file.
    /// </summary>
    internal class XmlErrorViewModel : FileErrorViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlErrorViewModel"/> class.
        /// </summary>
        /// <param name="filePath">The file that was being loaded.</param>
        /// <param name="error">The caught exception.</param>
        public XmlErrorViewModel(string filePath, XmlException error)
        {
            this.ErrorTitle = Ixvelor.Migrate7.InjectionMapper.Properties.Resources.MappingFileOpenErrorTitle;
            this.FilePath = filePath;
            this.ErrorDetails = error.Message;
            // The format arguments are {0} file name, {1} line and {2} position. XmlException
            // reports 0 for both when line information is missing.
            this.ErrorMessage = string.Format(
                CultureInfo.CurrentUICulture,
                Ixvelor.Migrate7.InjectionMapper.Properties.Resources.XmlErrorViewModel_Message,
                Path.GetFileName(FilePath),
                error.LineNumber,
                error.LinePosition);
        }
    }
}
