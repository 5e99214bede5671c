/*
 * Captures error details for a file path: the exception's message becomes the details, and a
 * localized resource message is formatted with only the file's name, not its folder.
 */
namespace Ixvelor.Migrate7.InjectionMapper.ViewModel
{
    using System;
    using System.Globalization;

    internal class FileIoErrorViewModel : FileErrorViewModelBase
    {
        public FileIoErrorViewModel(string filePath, Exception ex)
        {
            this.FilePath = filePath;
            this.ErrorDetails = ex.Message;
            this.ErrorMessage = string.Format(CultureInfo.CurrentUICulture, Ixvelor.Migrate7.InjectionMapper.Properties.Resources.FileIoErrorViewModel_Message, System.IO.Path.GetFileName(FilePath));
        }
    }
}
