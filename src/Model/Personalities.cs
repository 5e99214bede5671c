/*
 * Keeps a personality root folder and exposes the .sed files under it as SedFile objects,
 * rebuilding the list whenever the root is assigned and using an empty array when the root is
 * null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixvelor.Migrate7.InjectionMapper.PersonalityData;
using Ixvelor.Migrate7.InjectionMapper.Utilities;
namespace Ixvelor.Migrate7.InjectionMapper.Model
{
    public class Personalities
    {
        #region Instance fields

        DirectoryInfo _personalityRoot;

        #endregion

        public Personalities()
        {
            PersonalityFiles = new SedFile[0];
        }

        public DirectoryInfo PersonalityRoot
        {
            get { return _personalityRoot; }
            set
            {
                _personalityRoot = value;
                if( _personalityRoot != null )
                {
                    UpdatePersonalityFiles();
                }
                else
                {
                    PersonalityFiles = new SedFile[0];
                }
            }
        }

        public IEnumerable<SedFile> PersonalityFiles { get; private set; }

        void UpdatePersonalityFiles()
        {
            var fileRoot = new FileSystemEnumerator(_personalityRoot.FullName, "*.sed");
            // Select is deferred, so SedFile objects are created anew each time PersonalityFiles
            // is enumerated, not once here.
            PersonalityFiles =
                fileRoot.Select( sedFile => new SedFile( sedFile.FullName ) );
        }

    }
}
