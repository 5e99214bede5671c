namespace Ixvelor.Migrate7.InjectionMapper.Utilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using Ixvelor.Migrate7.InjectionMapper.Properties;

    /// <summary>
    /// Fast enumerator for lists of files.
    /// </summary>
    internal class FileSystemEnumerator : System.Collections.Generic.IEnumerable<System.IO.FileInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemEnumerator"/> class.
        /// </summary>
        /// <param name="rootPath">The root path to enumerate.</param>
        public FileSystemEnumerator(string rootPath)
            : this(rootPath, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemEnumerator"/> class.
        /// </summary>
        /// <param name="rootPath">The root path to enumerate.</param>
        /// <param name="filter">Filter to use against files.</param>
        public FileSystemEnumerator(string rootPath, string filter)
        {
            if (string.IsNullOrWhiteSpace(rootPath))
            {
                throw new ArgumentNullException("rootPath");
            }

            // The root is checked here, but files are read only when the enumeration runs. Later
            // access errors therefore surface during iteration.
            if (!Directory.Exists(rootPath))
            {
                throw new ArgumentException(Resources.FileSystemEnumerator_RootPathMustExist, "rootPath");
            }

            if (string.IsNullOrWhiteSpace(filter))
            {
                // An empty filter matches every file.
                filter = "*";
            }

            this.RootPath = rootPath;
            this.Filter = filter;
        }

        /// <summary>
        /// Gets the root path to enumerate
        /// </summary>
        protected string RootPath { get; private set; }

        /// <summary>
        /// Gets the filter to apply against files
        /// </summary>
        protected string Filter { get; private set; }

        /// <summary>
        /// Recursively enumerate the entire file system for files.
        /// </summary>
        /// <returns>A full list of files.</returns>
        public IEnumerator<FileInfo> GetEnumerator()
        {
            DirectoryInfo initialDirectory = new DirectoryInfo(this.RootPath);
            Queue<DirectoryInfo> directoriesToProcess = new Queue<DirectoryInfo>();
            directoriesToProcess.Enqueue(initialDirectory);

            // Breadth-first: the root's files come first, then each deeper level in turn.
            while (directoriesToProcess.Count > 0)
            {
                DirectoryInfo currentDirectory = directoriesToProcess.Dequeue();
                // Subdirectories are listed eagerly. An UnauthorizedAccessException on any
                // directory ends the whole enumeration.
                DirectoryInfo[] subDirectories = currentDirectory.GetDirectories();
                IEnumerable<FileInfo> files = currentDirectory.EnumerateFiles(this.Filter);

                foreach (var directory in subDirectories)
                {
                    // Subdirectories are queued before this directory's files are yielded. The
                    // order of output is unchanged, because the queue is only read after the
                    // files.
                    directoriesToProcess.Enqueue(directory);
                }

                foreach (var file in files)
                {
                    yield return file;
                }
            }

            yield break;
        }

        /// <summary>
        /// Recursively enumerate the entire file system for files.
        /// </summary>
        /// <returns>A full list of files.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
