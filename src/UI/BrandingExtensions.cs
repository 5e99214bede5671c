namespace Ixvelor.Migrate7.InjectionMapper.UI
{
    using System.Windows;
    using Ixvelor.Migrate7.InjectionMapper.Utilities;

    internal static class BrandingExtensions
    {
        /// <summary>
        /// Sets the concrete type's icon to the branded application icon.
        /// </summary>
        /// <param name="windowToBrand">The Window whose icon should be set to the branded application icon.</param>
        public static void SetBrandedIcon(this Window windowToBrand)
        {
            // All branded windows receive the same cached icon instance from BrandingServices.
            windowToBrand.Icon = BrandingServices.ProductIcon;
        }
    }
}
