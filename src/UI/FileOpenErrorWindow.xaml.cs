/*
 * Code-behind for an error window: after loading its markup it applies the branded icon, shows the
 * system exclamation icon as its image, and OnClose closes it when a bound command executes.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
namespace Ixvelor.Migrate7.InjectionMapper.UI {
    public partial class FileOpenErrorWindow : Window {
        public FileOpenErrorWindow() {
            this.InitializeComponent();
            this.SetBrandedIcon();
            this._errorIcon.Source = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Exclamation.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        private void OnClose(object sender, ExecutedRoutedEventArgs e) {
            Close();
        }
    }
}
