namespace Ixvelor.Migrate7.InjectionMapper.Utilities
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Reads version and attribute values from the executing assembly for display.
    /// </summary>
    internal static class AssemblyInformationDetails
    {
        /// <summary>
        /// Gets the version of the assembly in use.
        /// </summary>
        /// <returns>The assembly version.</returns>
        public static string GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Gets tool title associated with assembly in use.
        /// </summary>
        /// <returns>application name from the assembly.</returns>
        public static string GetProductName()
        {
            return GetPropertyValue<AssemblyTitleAttribute>("Title", "ApplicationInfo/Title");
        }

        /// <summary>
        /// Gets copyright notice associated with assembly in use.
        /// </summary>
        /// <returns>Copyright name from the assembly.</returns>
        internal static string GetCopyright()
        {
            return GetPropertyValue<AssemblyCopyrightAttribute>("Copyright", "ApplicationInfo/Copyright");
        }

        /// <summary>
        /// Gets company name associated with assembly in use.
        /// </summary>
        /// <returns>Company name from the assembly.</returns>
        internal static string GetCompanyName()
        {
            return GetPropertyValue<AssemblyCompanyAttribute>("Company", "ApplicationInfo/Company");
        }

        /// <summary>
        /// Generic method to retrieve the given property from the assembly
        /// </summary>
        /// <typeparam name="AttributeType">Type of attribute(i.e. AssemblyTitleAttribute)</typeparam>
        /// <param name="propertyName">Property in the attribute (i.e. Title)</param>
        /// <param name="xpathQuery">The query to be given if the assembly is versioned.
        /// This parameter is deprecated since the Wix installer no longer stamps files with strings.</param>
        /// <returns>parsed property representation</returns>
        private static string GetPropertyValue<AttributeType>(string propertyName, string xpathQuery)
        {
            // An empty string is returned when the attribute or the property is missing.
            string propertyValue = String.Empty;
            // Inherited attributes are excluded, and only the first match is used.
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AttributeType), false);
            if (attributes.Length > 0)
            {
                AttributeType attr = (AttributeType)attributes[0];
                PropertyInfo pi = attr.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
                if (pi != null)
                {
                    // A property that is not a string yields null rather than an empty string.
                    propertyValue = pi.GetValue(attributes[0], null) as string;
                }
            }

            return propertyValue;
        }
    }
}
