namespace Ixvelor.Migrate7.InjectionMapper.UI
{
    using System.Windows;
    using Ixvelor.Migrate7.InjectionMapper.Utilities;

    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AboutBox"/> class.
        /// </summary>
        public AboutBox()
        {
            InitializeComponent();

            // Apply branded elements.
            this.SetBrandedIcon();
            // The window icon and this image share the same cached ImageSource.
            ApplicationIcon.Source = BrandingServices.ProductIcon;

            this.ProductNameTextbox.Text = BrandingServices.ProductName;
            // This shows the four-part assembly version, not the three-part version written into
            // personality files.
            this.VersionTextbox.Text = AssemblyInformationDetails.GetVersion();
            this.CopyrightTextbox.Text = BrandingServices.Copyright;
        }

        /// <summary>
        /// Closes the window on a click of the OK button
        /// </summary>
        /// <param name="sender">the button that was clicked</param>
        /// <param name="e">the event arguments</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
