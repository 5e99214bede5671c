/*
 * Represents a saved project: a personality root folder and a list of computer mappings, persisted
 * as XML by DataContractSerializer after the input is checked against an XSD schema embedded in
 * the assembly. Setting the root makes Personalities gather the folder's files, and when the path
 * changes to an existing folder on an initialized instance, Refresh adds a target-less mapping for
 * each computer name found that is not yet mapped. CSV import merges rows the same way, keeping
 * existing entries and skipping source names already present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
namespace Ixvelor.Migrate7.InjectionMapper.Model {

    [DataContract(Namespace = "http://ixvelor.com/schemas/mappingfile/2011/5", Name = "MappingFile")]
    public class MappingFile {

        #region Instance fields

        string _personalityRoot;
        Personalities _personalities;

        #endregion

        #region Constructors and Destructor

        public MappingFile() {
            Mappings = new List<ComputerMapping>();
            Personalities = new Personalities();
            // DataContractSerializer does not run this constructor when loading, which is why Load
            // sets IsInitialized itself.
            IsInitialized = true;
        }

        #endregion

        #region Properties

        [DataMember]
        public string PersonalityRoot {
            get { return _personalityRoot; }
            set {
                var oldPath = _personalityRoot;
                _personalityRoot = value;

                // Directory.Exists returns false for null or a missing folder, so such a path
                // clears the file list instead of failing, and a project whose folder has gone
                // still loads.
                if ( Directory.Exists( _personalityRoot ))
                {
                        Personalities.PersonalityRoot = new DirectoryInfo( _personalityRoot );
                }
                else
                {
                        Personalities.PersonalityRoot = null;
                }

                // if the path changed, refresh mappings
                if( oldPath != _personalityRoot
                    && Personalities.PersonalityRoot != null
                    && IsInitialized ) {
                    // Runs only when the path text differs, the folder exists and the instance is
                    // initialized; while a file is being deserialized IsInitialized is still
                    // false, so applying the saved root adds no mappings.
                    Refresh();
                }
            }
        }

        [DataMember]
        public List<ComputerMapping> Mappings { get; set; }

        [IgnoreDataMember]
        public Personalities Personalities
        {
            get
            {
                // Deserialization skips field setup and the constructor, so this creates on demand
                // the instance that the PersonalityRoot setter and Refresh rely on.
                if( _personalities == null)
                {
                    _personalities = new Personalities();
                }

                return _personalities;
            }
            private set
            {
                if( value == null )
                {
                    throw new ArgumentNullException("Personalities");
                }

                _personalities = value;
            }
        }

        public bool CanRefresh {
            get {
                // Checks the stored string at call time, so this becomes false if the folder is
                // removed after it was set.
                if(string.IsNullOrWhiteSpace(_personalityRoot)) {
                    return false;
                }

                return Directory.Exists( _personalityRoot );
            }
        }

        protected bool IsInitialized { get; private set; }

        #endregion

        #region Member functions

        public void Refresh() {
            // A new Personalities gets its own file list from the current root; with a null root
            // its file list is empty and nothing is added.
            var newPersonalities = new Personalities();
            newPersonalities.PersonalityRoot = Personalities.PersonalityRoot;

            IEnumerable<string> existingSourceComputers = Mappings.Select(mapping => mapping.SourceComputer);
            // For example, files for PC1, PC1 and PC2 with PC2 already mapped add one entry, PC1,
            // with no target; Distinct and Contains compare names exactly, so "pc1" and "PC1"
            // count as different. Existing mappings and their targets are never changed or
            // removed.
            IEnumerable<ComputerMapping> newEntries = newPersonalities.PersonalityFiles
                                                                      .Select(sedFile => sedFile.ComputerName)
                                                                      .Distinct()
                                                                      .Where(sourceComputer => !existingSourceComputers.Contains(sourceComputer))
                                                                      .Select(sourceComputer => new ComputerMapping(sourceComputer));
            Mappings.AddRange(newEntries);
        }

        public void Reset() {
            // Clearing the field directly skips the setter, so no refresh runs.
            _personalityRoot = null;
            Personalities.PersonalityRoot = null;
            Mappings.Clear();
        }

        #region Csv

        /// <summary>
        /// Returns the raw text of rejected lines; valid rows whose source is already mapped are
        /// dropped without being reported and the existing target is kept.
        /// </summary>
        public IEnumerable<string> ImportCsv(string csvFilePath) {
            var csvImport = new CsvImport();
            csvImport.Load(csvFilePath);
            ImportUniqueMappings(csvImport.Mappings);
            return csvImport.FailedImports;
        }

        void ImportUniqueMappings(List<ComputerMapping> mappingsToImport) {
            // This query is lazy and rereads Mappings on every Contains check, so rows added
            // earlier in the same AddRange are seen and a source repeated in the CSV is added only
            // once.
            IEnumerable<string> existingSourceComputers = Mappings.Select(mapping => mapping.SourceComputer);
            IEnumerable<ComputerMapping> newEntries = mappingsToImport
                .Where(importMapping => !existingSourceComputers.Contains(importMapping.SourceComputer));
            Mappings.AddRange(newEntries);
        }

        #endregion

        #region Persist

        public static MappingFile Load(string filePath) {
            using(var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                return Load(fileStream);
            }
        }

        public static MappingFile Load(Stream fileStream) {
            // Validation reads the whole stream and then rewinds it, so the stream must be
            // seekable; a schema violation throws before any object is built.
            ValidateFile(fileStream);
            using(var xmlReader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas())) {
                var serializer = new DataContractSerializer(typeof( MappingFile ));
                var mappingFile = (MappingFile) serializer.ReadObject(xmlReader);
                // Set after the serializer has applied the stored PersonalityRoot, so later path
                // changes on this instance trigger Refresh.
                mappingFile.IsInitialized = true;
                return mappingFile;
            }
        }

        public static void Save(MappingFile mapping, string filePath) {
            // FileMode.Create overwrites an existing file.
            using( var fileStream = new FileStream( filePath, FileMode.Create, FileAccess.Write ))
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(fileStream, new XmlWriterSettings{Indent = true}))
                {
                    var serializer = new DataContractSerializer( typeof (MappingFile) );
                    serializer.WriteObject( xmlWriter, mapping );
                }
            }
        }

        static void ValidateFile(string filePath) {
            using(var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                ValidateFile(fileStream);
            }
        }

        static void ValidateFile(Stream fileStream) {
            // Reading the document advances the stream, so its start is remembered for Load to
            // deserialize from the same point; the default reader settings leave the stream open
            // when the reader is disposed.
            long initialPosition = fileStream.Position;
            var readerSettings = new XmlReaderSettings();
            readerSettings.Schemas.Add(GetValidationSchema());
            readerSettings.ValidationType = ValidationType.Schema;
            using(XmlReader reader = XmlReader.Create(fileStream, readerSettings)) {
                var document = new XmlDocument();
                document.Load(reader);
            }
            fileStream.Seek(initialPosition, SeekOrigin.Begin);
        }

        static XmlSchema GetValidationSchema() {
            // The schema is found by its full manifest resource name, so that string must match
            // the embedded resource.
            Stream xsdSchema = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixvelor.Migrate7.InjectionMapper.Model.MappingFileSchema.xsd");
            return XmlSchema.Read(xsdSchema, null);
        }

        #endregion

        #endregion



    }
}
