/*
 * Defines four shared routed UI commands; each pairs display text from the resources with a fixed
 * command name and is owned by this static class.
 */
using System.Windows.Input;
using Ixvelor.Migrate7.InjectionMapper.Properties;
namespace Ixvelor.Migrate7.InjectionMapper.Commands
{
    internal static class ProjectCommands
    {
        /// <summary>
        /// Each command is created once in a static field and exposed through a getter-only
        /// property, so every binding and handler uses the same instance, which routed command
        /// matching compares.
        /// </summary>
        static RoutedUICommand _browsePersonalityStore = new RoutedUICommand( Resources.ProjectCommands_Browse, "BrowsePersonalityStore", typeof( ProjectCommands ) );
        public static RoutedUICommand BrowsePersonalityStore { get { return _browsePersonalityStore; } }
        static RoutedUICommand _importPersonalityFiles = new RoutedUICommand( Resources.ProjectCommands_ImportPersonalityFiles, "ImportPersonalityFiles", typeof( ProjectCommands ) );
        public static RoutedUICommand ImportPersonalityFiles { get { return _importPersonalityFiles; } }
        /// <summary>
        /// Registered under the name "Import" rather than its property name, so code reading Name
        /// sees "Import".
        /// </summary>
        static RoutedUICommand _importCsv = new RoutedUICommand( Resources.ProjectCommands_ImportCsv, "Import", typeof( ProjectCommands ) );
        public static RoutedUICommand ImportCsv { get { return _importCsv; } }
        static RoutedUICommand _about = new RoutedUICommand(Resources.ProjectCommands_About, "About", typeof(ProjectCommands));
        public static RoutedUICommand About { get { return _about; } }
    }
}
