using System;
using System.IO;
using System.Text;

namespace Ixvelor.Migrate7.InjectionMapper.Tests
{
    /// <summary>
    /// A temporary folder that holds a personality store and the files a test writes.
    /// </summary>
    internal sealed class TestStore : IDisposable
    {
        public TestStore()
        {
            Root = Path.Combine(Path.GetTempPath(), "InjectionMapperTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
        }

        public string Root { get; }

        public string PathOf(string relativePath)
        {
            string path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        public string WriteText(string relativePath, string text)
        {
            string path = PathOf(relativePath);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Writes a personality file in the framing that SedFile reads: an ASCII version, an empty
        /// password block, the user defined fields (the computer name second), no content items and
        /// a SYSTEMTIME.
        /// </summary>
        public void WriteSed(string relativePath, string computerName)
        {
            using (var writer = new BinaryWriter(File.Create(PathOf(relativePath))))
            {
                byte[] version = Encoding.ASCII.GetBytes("1.0.0");
                writer.Write(version.Length);
                writer.Write(version);
                writer.Write(0u);
                string[] fields = { string.Empty, computerName, "DOMAIN:user" };
                writer.Write((uint)fields.Length);
                foreach (string field in fields)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(field);
                    writer.Write((uint)bytes.Length);
                    writer.Write(bytes);
                }
                writer.Write(0u);
                foreach (short part in new short[] { 2026, 12, 1, 14, 9, 30, 0, 0 })
                {
                    writer.Write(part);
                }
            }
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
