namespace Ixvelor.Migrate7.InjectionMapper.PersonalityData
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Represents a personality file (.sed)
    /// </summary>
    public class SedFile
    {
        /// <summary>
        /// Set of derived user defined field values
        /// </summary>
        private ReadOnlyCollection<string> _userDefinedFields;

        /// <summary>
        /// Fields table from the personality file.
        /// </summary>
        private List<Content> _content;

        /// <summary>
        /// Initializes a new instance of the <see cref="SedFile"/> class;
        /// creating a new SED file
        /// </summary>
        /// <param name="sedFilePath">Path to SED file</param>
        /// <param name="content">Content for the SED file</param>
        /// <param name="fields">Set of user defined field values</param>
        private SedFile(string sedFilePath, IEnumerable<Content> content, IEnumerable<string> fields)
        {
            // A null field set is treated as empty. The copy keeps the padding and overwrites
            // below out of the caller's list.
            List<string> newFields = fields != null ?
                new List<string>(fields) : new List<string>();

            this.FullName = sedFilePath;
            // This is local time, and no time zone is stored with it.
            this.CreationTime = System.DateTime.Now;
            this._content = content != null ? new List<Content>(content) : new List<Content>();

            // The fields must be set before SaveFile runs, because they are written to the header.
            this.SetUserDefinedFields(newFields);
            this.SetVersion();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SedFile"/> class; 
        /// loads an existing file (read-only)
        /// </summary>
        /// <param name="sedFilePath">Complete pathname to existing SED file
        /// (may contain relative path elements)</param>
        public SedFile(string sedFilePath)
        {
            // A whitespace-only path is rejected with the same exception as null.
            if (string.IsNullOrWhiteSpace(sedFilePath))
            {
                throw new System.ArgumentNullException("sedFilePath");
            }

            this.FullName = sedFilePath;

            // The whole file is parsed here, so I/O and format errors surface from the
            // constructor.
            this.LoadFile();
        }

        /// <summary>
        /// Gets the SED file's full path
        /// </summary>
        public string FullName { get; private set; }

        /// <summary>
        /// Gets the SED file's name
        /// </summary>
        public string Name
        {
            get { return System.IO.Path.GetFileName(this.FullName); }
        }

        /// <summary>
        /// Gets the SED file's version
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// Gets the SED file's ComputerName
        /// </summary>
        public string ComputerName
        {
            // Field 2 contains the ComputerName
            get { return this._userDefinedFields[1]; }
        }

        /// <summary>
        /// Gets the SED file's content table
        /// </summary>
        public IEnumerable<Content> ContentItems
        {
            get { return this._content; }
        }

        /// <summary>
        /// Gets the SED file's creation time
        /// </summary>
        public System.DateTime CreationTime { get; private set; }

        /// <summary>
        /// Gets the set of derived user defined field values
        /// </summary>
        public ReadOnlyCollection<string> UserDefinedFields
        {
            get { return this._userDefinedFields; }
        }

        /// <summary>
        /// Gets the file's password (bytes) in its raw form (encrypted)
        /// </summary>
        private byte[] PasswordBytes { get; set; }

        /// <summary>
        /// Create a new personality file.
        /// </summary>
        /// <param name="sedFilePath">Path to SED file</param>
        /// <param name="content">Content for the SED file</param>
        /// <param name="fields">Set of user defined field values</param>
        /// <returns>A <see cref="SedFile"/> representing the newly created file</returns>
        public static SedFile Create(string sedFilePath, IEnumerable<Content> content = null, IEnumerable<string> fields = null)
        {
            // The file is written immediately, and the returned instance reflects what was saved.
            var result = new SedFile(sedFilePath, content, fields);
            result.SaveFile();

            return result;
        }

        /// <summary>
        /// Saves the file to disk
        /// </summary>
        private void SaveFile()
        {
            using (var sedFile = new PersonalityStream(this.FullName, FileMode.Create, FileAccess.Write))
            {
                #region Header
                // The write order must match LoadFile exactly: version, password block, fields,
                // content, creation time. The format has no tags or offsets, so reordering any
                // step breaks reading.
                sedFile.WriteAnsiString(this.Version);
                // PasswordBytes is only assigned by LoadFile. On this create path it is null, and
                // is written as an empty block.
                sedFile.WriteBlock(this.PasswordBytes);

                this.WriteUserDefinedFields(sedFile);
                this.WriteContent(sedFile);

                sedFile.WriteSystemTime(CreationTime);
                #endregion
            }
        }

        /// <summary>
        /// Sets the version
        /// </summary>
        private void SetVersion()
        {
            System.Version persVersion = Assembly.GetExecutingAssembly().GetName().Version;

            this.Version = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}",
                persVersion.Major, persVersion.Minor, persVersion.Build);
        }

        /// <summary>
        /// Sets the user defined fields, making sure at least 10 fields exist (10 is the max)
        /// </summary>
        /// <param name="providedFields">Set of user defined field values</param>
        private void SetUserDefinedFields(List<string> providedFields)
        {
            // The list is padded to ten so that indices 0 to 2 exist before they are assigned. A
            // longer list is kept, but only ten entries are written.
            while (providedFields.Count < 10)
            {
                providedFields.Add(string.Empty);
            }

            // Fields 0 to 2 always replace whatever the caller passed: 0 is empty, 1 is the
            // machine name, and 2 is "DOMAIN:user".
            providedFields[0] = string.Empty;
            providedFields[1] = System.Environment.MachineName;
            providedFields[2] = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", System.Environment.UserDomainName, System.Environment.UserName);

            this._userDefinedFields = providedFields.AsReadOnly();
        }

        /// <summary>
        /// Writes the userdefined fields out to the specified sedFile
        /// </summary>
        /// <param name="sedFile">sed file to write userdefined fields to</param>
        private void WriteUserDefinedFields(PersonalityStream sedFile)
        {
            // The count is capped at ten so the prefix always matches the number of strings the
            // loop writes.
            if (this._userDefinedFields.Count > 10)
            {
                sedFile.WriteUInt32(10);
            }
            else
            {
                sedFile.WriteUInt32(this._userDefinedFields.Count);
            }

            for (int fieldNumber = 0; (fieldNumber < this._userDefinedFields.Count) && (fieldNumber < 10); fieldNumber++)
            {
                sedFile.WriteUtf8String(this._userDefinedFields[fieldNumber]);
            }
        }

        /// <summary>
        /// Writes the Content table out to the specified sedFile
        /// </summary>
        /// <param name="sedFile">sed file to write the content table to</param>
        private void WriteContent(PersonalityStream sedFile)
        {
            //// Write the number of content items and the content items themselves [64k Limit]
            sedFile.WriteUInt32(this._content.Count);

            // Each item is written as Id then Name. A default Content has null strings, and
            // UTF8.GetBytes throws on null.
            foreach (var content in this._content)
            {
                sedFile.WriteUtf8String(content.Id);
                sedFile.WriteUtf8String(content.Name);
            }
        }

        /// <summary>
        /// Read in the personality file
        /// </summary>
        private void LoadFile()
        {
            using (PersonalityStream sedFile = new PersonalityStream(this.FullName, FileMode.Open, FileAccess.Read))
            {
                // Read the SED file header
                this.Version = sedFile.ReadAnsiString();
                // The password block is kept raw and is not decoded here.
                this.PasswordBytes = sedFile.ReadBlock();

                this.ReadUserDefinedFields(sedFile);
                this.ReadContent(sedFile);
                this.CreationTime = sedFile.ReadSystemTime();
            }
        }

        /// <summary>
        /// Reads in the user defined fields from the sed file
        /// </summary>
        /// <param name="sedFile">sed file to read from</param>
        private void ReadUserDefinedFields(PersonalityStream sedFile)
        {
            // Read in the userdefined fields [present on all Arch personal.sed file]
            uint userDefinedFieldCount = sedFile.ReadUInt32();
            // Unlike the create path, loaded fields are not padded. A file with fewer than two
            // fields makes ComputerName throw.
            var fields = new List<string>((int)userDefinedFieldCount);
            while (userDefinedFieldCount > 0)
            {
                fields.Add(sedFile.ReadUtf8String());
                userDefinedFieldCount--;
            }

            this._userDefinedFields = fields.AsReadOnly();
        }

        /// <summary>
        /// reads the content table from the sed file
        /// </summary>
        /// <param name="sedFile">sed file to read from</param>
        private void ReadContent(PersonalityStream sedFile)
        {
            //// Read the number of content items and the content items themselves [64k Limit]
            uint contentCount = sedFile.ReadUInt32();

            //// We know the size, so don't let the system resize when adding
            var contents = new List<Content>((int)contentCount);

            // Object initializers run in textual order, so Id is read before Name, matching the
            // write order.
            while (contentCount > 0)
            {
                var content = new Content
                {
                    Id = sedFile.ReadUtf8String(),
                    Name = sedFile.ReadUtf8String()
                };

                contents.Add(content);
                contentCount--;
            }

            this._content = contents;
        }

        /// <summary>
        /// The structure that represents content items
        /// </summary>
        public struct Content
        {
            /// <summary>
            /// ComponentId
            /// </summary>
            public string Id;

            /// <summary>
            /// ComponentName
            /// </summary>
            public string Name;
        }
    }
}
