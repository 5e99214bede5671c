namespace Ixvelor.Migrate7.InjectionMapper.ViewModel
{
    /// <summary>
    /// A base class for error details pertaining to a file.
    /// </summary>
    internal abstract class FileErrorViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the error title.
        /// </summary>
        public string ErrorTitle { get; set; }

        /// <summary>
        /// Gets the path of the file that caused the issue
        /// </summary>
        public string FilePath { get; protected set; }

        /// <summary>
        /// Gets a localized message about the error that occurred
        /// </summary>
        public string ErrorMessage { get; protected set; }

        /// <summary>
        /// Gets the error message for the exception caught when attempting to load the file
        /// </summary>
        public string ErrorDetails { get; protected set; }
    }
}
