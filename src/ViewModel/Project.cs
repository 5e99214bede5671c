namespace Ixvelor.Migrate7.InjectionMapper.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Schema;
    using Ixvelor.Migrate7.InjectionMapper.Model;
    using Ixvelor.Migrate7.InjectionMapper.PersonalityData;
    using Ixvelor.Migrate7.InjectionMapper.Properties;

    /// <summary>
    /// Provides a viewmodel for a project. Contains a mapping file and tracks
    /// if unsaved changes to the project file have been made.
    /// </summary>
    public class Project : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Tracks whether the project differs from its last save or open, and feeds WindowTitle.
        /// </summary>
        private bool _hasUnsavedChanges;
        private MappingFile _mappingFile = new MappingFile();
        /// <summary>
        /// The placeholder name marks an unsaved project. HasFilePath compares against it.
        /// </summary>
        private string _filePath = Resources.Project_UnsavedFileName;
        private ObservableCollection<ComputerMapping> _mappings = new ObservableCollection<ComputerMapping>();
        #endregion 

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        public Project()
        {
            // Adds and removes attach or detach per-mapping handlers, so that edits inside a
            // mapping also mark the project dirty.
            _mappings.CollectionChanged += OnMappingsChanged;
        }

        /// <summary>
        /// Gets or sets the PersonalityRoot folder path, which contains personality files.
        /// When a new folder is selected, mappings and existing mapping information is cleared.
        /// </summary>
        public string PersonalityRoot
        {
            get
            {
                return _mappingFile.PersonalityRoot;
            }

            set
            {
                // Store off the new root path
                _mappingFile.PersonalityRoot = value;

                // Verify that all new personalityroot path is a valid directory
                // and contains personality files.  If not, these properties return
                // null, which is expected
                RaisePropertyChanged("PersonalityRoot");
                // PersonalityFiles is derived from the root, so it must be re-read as well.
                RaisePropertyChanged("PersonalityFiles");

                // Perform a reset of the _mappings collection when
                // a new PersonalityRoot is set
                ReplaceMappings(_mappingFile.Mappings);
                HasUnsavedChanges = true;
            }
        }

        /// <summary>
        /// Gets or sets the project file path
        /// </summary>
        public string FilePath
        {
            get
            {
                return _filePath;
            }

            set
            {
                _filePath = value;
                RaisePropertyChanged("FilePath");
                HasUnsavedChanges = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the project has a file path
        /// </summary>
        public bool HasFilePath
        {
            get
            {
                // The comparison is ordinal, so only the exact placeholder text counts as having
                // no path.
                return (string.CompareOrdinal(FilePath, Resources.Project_UnsavedFileName) != 0);
            }
        }

        /// <summary>
        /// Gets the enumerable of personality files.
        /// </summary>
        public IEnumerable<SedFile> PersonalityFiles
        {
            get
            {
                return _mappingFile.Personalities.PersonalityFiles;
            }
        }

        /// <summary>
        /// Gets or sets the mapped computers.  Any existing Mappings are cleared & replaced with
        /// items from the new list.  Association with the previous list (if any) is severed.
        /// </summary>
        public ObservableCollection<ComputerMapping> Mappings
        {
            get
            {
                return _mappings;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Mappings");
                }

                // The existing collection instance is kept and refilled. Bindings to it survive,
                // and the passed collection is not retained.
                ReplaceMappings(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the project contains everything needed and can be refreshed.
        /// </summary>
        public bool CanRefresh
        {
            get
            {
                return _mappingFile.CanRefresh;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the project has unsaved changes
        /// </summary>
        public bool HasUnsavedChanges
        {
            get
            {
                return _hasUnsavedChanges;
            }

            set
            {
                _hasUnsavedChanges = value;
                RaisePropertyChanged("HasUnsavedChanges");
                // WindowTitle depends on this flag, so it is raised too.
                RaisePropertyChanged("WindowTitle");
            }
        }

        /// <summary>
        /// Gets a value indicating the professional friendly window title
        /// </summary>
        public string WindowTitle
        {
            get
            {
                // For example, "C:\p\Lab.xml" with unsaved changes gives "Lab* - " followed by the
                // application name.
                var title = Path.GetFileNameWithoutExtension(FilePath);

                if (HasUnsavedChanges)
                {
                    title += "*";
                }

                return string.Format(CultureInfo.CurrentUICulture, "{0} - {1}", title, Resources.MainWindow_ApplicationName);
            }
        }

        /// <summary>
        /// Saves the project to the specified file name
        /// </summary>
        /// <param name="fileName">The name of the file to save to</param>
        public void Save(string fileName)
        {
            // The file is written first. If saving throws, FilePath and the dirty flag are left
            // unchanged.
            MappingFile.Save(_mappingFile, fileName);
            FilePath = fileName;
            // The FilePath setter marks the project dirty, so the flag is cleared afterwards.
            HasUnsavedChanges = false;
            RaisePropertyChanged("FilePath");
        }

        /// <summary>
        /// Opens a project file, sets the projectFilePath, and populates the environment with any saved information
        /// </summary>
        /// <param name="fileName">The name of the file to open</param>
        /// <exception cref="XmlSchemaValidationException">File contains invalid, incomplete, or unknown data</exception>
        /// <exception cref="XmlException">File contains invalid xml, and cannot be parsed</exception>
        /// <exception cref="FileNotFoundException">The specified PostLaunch script cannot be found</exception>
        /// <exception cref="UnauthorizedAccessException">Access to the PostLaunch script was denied</exception>
        /// <exception cref="System.Security.SecurityException">Permission to access the sed file has been denied</exception>
        /// <exception cref="DirectoryNotFoundException">Standard directory not found</exception>
        /// <exception cref="FileLoadException">The project file could not be loaded correctly</exception>
        public void Open(string fileName)
        {
            // The model is replaced only if Load succeeds. If it throws, the current project is
            // untouched.
            _mappingFile = MappingFile.Load(fileName);
            FilePath = fileName;

            // These will fail silently if no personalityRoot Specified in file
            // causing empty results to show in the datagrids
            RaisePropertyChanged("PersonalityRoot");
            RaisePropertyChanged("PersonalityFiles");
            RaisePropertyChanged("FilePath");

            // The mappings binding can't be updated in XAML, since using a string.Format
            // converter on the window title requires all bindings be updated on HasUnsavedChanges
            // being set to false.
            ReplaceMappings(_mappingFile.Mappings);
            // The FilePath setter, ReplaceMappings and each collection Add all set the flag to
            // true, so this reset must come last.
            HasUnsavedChanges = false;
        }

        /// <summary>
        /// Imports a CSV file of mappings.
        /// </summary>
        /// <param name="fileName">Name of the file to import</param>
        /// <returns>A tuple containing the number of added elements, and the number of invalid computer names.</returns>
        /// <exception cref="FormatException">CSV file is not in a valid format.</exception>
        /// <exception cref="FileNotFoundException">The CSV file was not found.</exception>
        /// <exception cref="DirectoryNotFoundException">A directory was not found.</exception>
        /// <exception cref="UnauthorizedAccessException">The user doesn't have necessary permissions.</exception>
        public Tuple<int, int> ImportCsv(string fileName)
        {
            // The count is taken before the import so the difference gives the number of added
            // mappings.
            var originalMappingCount = _mappingFile.Mappings.Count;

            // Call to the model to load in the CSV file.
            var importedComputerMappingLines = _mappingFile.ImportCsv(fileName);

            // The count of mappings does not include the invalid computer names and that
            // is intentional. (They shouldn't be imported).
            int newMappingCount = _mappingFile.Mappings.Count - originalMappingCount;
            // Each line returned by the import is counted as one invalid computer name.
            int invalidMappings = importedComputerMappingLines.Count();

            if (newMappingCount > 0)
            {
                HasUnsavedChanges = true;
            }

            // Need to refresh the binding, since the ImportCsv method called, actually just modifies the
            // entire mappings complex type.
            ReplaceMappings(_mappingFile.Mappings);

            return new Tuple<int, int>(newMappingCount, invalidMappings);
        }

        /// <summary>
        /// Refreshes the attached project. Erases any existing mappings, and fills with
        /// a fresh set based on the personality files specified in the project file.
        /// </summary>
        /// <exception cref="XmlException">Personality was invalid and cannot be parsed</exception>
        /// <exception cref="FileNotFoundException">Personality or PersonalityRoot was not found</exception>
        /// <exception cref="DirectoryNotFoundException">The ProjectFile path, the personality root,
        /// or Personality RootDirectory is not valid</exception>
        /// <exception cref="UnauthorizedAccessException">The user does not have permission to view a directory</exception>
        /// <exception cref="System.Security.SecurityException">The user does not have permission to view a directory</exception>
        public void Refresh()
        {
            // This call doesn't need a try/catch since we catch it in the
            // RelayCommand Execute
            _mappingFile.Refresh();

            // It is currently faster to create a new observable
            // collection and restart the binding on the headers
            // versus cleaning out the current collection
            Mappings = new ObservableCollection<ComputerMapping>(_mappingFile.Mappings);
            // The Mappings setter already marks the project dirty through ReplaceMappings.
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// Starts a new project
        /// </summary>
        public void StartNew()
        {
            // The model is reset before the view's mappings are cleared, so PersonalityRoot reads
            // back empty when raised.
            _mappingFile.Reset();
            FilePath = Resources.Project_UnsavedFileName;

            //// Send a fresh list of mappings to the binding
            ReplaceMappings(new ComputerMapping[0]);

            // Notify the binding, that the underlying PersonalityRoot
            // has been restored to an empty value
            RaisePropertyChanged("PersonalityRoot");
            HasUnsavedChanges = false;
        }

        /// <summary>
        /// Resets the existing list (if any) and set the specified new list
        /// </summary>
        /// <param name="newMappings">The new list of mappings to use</param>
        private void ReplaceMappings(IEnumerable<ComputerMapping> newMappings)
        {
            // Remove the association with the current ComputerMapping list
            foreach (ComputerMapping mapping in Mappings)
            {
                // Handlers must be detached before Clear. Clear raises Reset, not Remove, so
                // OnMappingsChanged would leave old mappings still marking the project dirty.
                mapping.PropertyChanged -= OnComputerMappingChanged;
            }

            // Reset the count
            Mappings.Clear();

            // Notify of new Computer Mappings
            foreach (ComputerMapping computerMapping in newMappings)
            {
                // Each Add raises CollectionChanged, which attaches the property-changed handler.
                Mappings.Add(computerMapping);
            }
            
            RaisePropertyChanged("Mappings");
            // This always leaves the project dirty. Callers that need a clean state set the flag
            // to false afterwards.
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// Handles when the list of mappings is changed
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void OnMappingsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Debug.Assert(e != null, "Passed in event args is null");

            // Only Add and Remove attach or detach handlers. That is why ReplaceMappings detaches
            // everything itself before clearing.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // For each new mapping, associate a change handle on the property changed
                // event so we know when something has changed for a given mapping
                foreach (ComputerMapping mapping in e.NewItems)
                {
                    mapping.PropertyChanged += OnComputerMappingChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // For each removed mapping, break the association for the property-changed handle
                foreach (ComputerMapping mapping in e.OldItems)
                {
                    mapping.PropertyChanged -= OnComputerMappingChanged;
                }
            }

            // Assumes the project is no longer in an up-to-date saved state
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// Invoked when a ComputerMapping has change through two-way binding in the gridview.
        /// </summary>
        /// <param name="sender">Computer Mapping whose propert was changed</param>
        /// <param name="e">computermapping property changed arguments</param>
        private void OnComputerMappingChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property edit on a mapping counts as an unsaved change.
            HasUnsavedChanges = true;
        }
    }
}
