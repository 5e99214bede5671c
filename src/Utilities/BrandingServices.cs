namespace Ixvelor.Migrate7.InjectionMapper.Utilities
{
    using System.Windows.Media;

    internal static class BrandingServices
    {
        /// <summary>
        /// Backer for the ProductIcon property
        /// </summary>
        private static ImageSource _productIcon;

        public static string Copyright
        {
            get { return Ixvelor.Migrate7.InjectionMapper.Properties.Resources.Copyright_Ixvelor; }
        }
        
        public static string ProductName 
        {
            get { return Ixvelor.Migrate7.InjectionMapper.Properties.Resources.ProductName_Ixvelor; }
        }

        public static ImageSource ProductIcon 
        { 
            get 
            {
                // After the first conversion the icon is cached in the backing field, so every
                // later read returns the same ImageSource instance.
                if (_productIcon == null)
                {
                    var imageSourceConverter = new ImageSourceConverter();
                    // The pack URI has to match the icon resource's name exactly, including its
                    // space.
                    string iconPath = "pack://application:,,,/Injection Mapper.ico"; 
                    // Create the ImageSource from the string
                    _productIcon = (ImageSource)imageSourceConverter.ConvertFromString(iconPath);
                } 
                return _productIcon; 
            } 
        }
    }
}
