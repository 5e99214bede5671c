/*
 * Exercises the in-memory behaviour of Project. Setting PersonalityRoot scans the store for .sed
 * files, and Refresh rescans it. The tests also cover CSV import counts, validation of target
 * names, unsaved-change tracking seen through WindowTitle, and StartNew. TestStore writes the
 * personality files, each holding one computer name, so each test controls exactly which source
 * computers the project should find.
 */
using System;
using System.Globalization;
using System.Linq;
using Ixvelor.Migrate7.InjectionMapper.Properties;
using Ixvelor.Migrate7.InjectionMapper.ViewModel;
using Xunit;

namespace Ixvelor.Migrate7.InjectionMapper.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// One .sed file, so Mappings holds a single PC1 entry with no target.
        /// </summary>
        static Project ProjectWithOneMapping(TestStore store)
        {
            store.WriteSed("store/a.sed", "PC1");
            return new Project { PersonalityRoot = store.PathOf("store") };
        }

        [Fact]
        public void ChoosingAStoreListsEachComputerOnceAndRefreshAddsNewOnesKeepingTargets()
        {
            using (var store = new TestStore())
            {
                // PC1 appears in two files at different depths and notes.txt is not a .sed file.
                // The expected PC1 and PC2 show that subfolders are searched, each name is listed
                // once, and other files are ignored.
                store.WriteSed("store/a.sed", "PC1");
                store.WriteSed("store/deep/er/b.sed", "PC2");
                store.WriteSed("store/deep/c.sed", "PC1");
                store.WriteText("store/notes.txt", "not a personality");
                var project = new Project();

                project.PersonalityRoot = store.PathOf("store");

                Assert.Equal(new[] { "PC1", "PC2" }, project.Mappings.Select(m => m.SourceComputer).OrderBy(n => n));
                Assert.True(project.CanRefresh);
                project.Mappings.Single(m => m.SourceComputer == "PC1").TargetComputer = "NEW1";

                store.WriteSed("store/later/d.sed", "PC3");
                // The rescan picks up PC3 from a new subfolder, while the target already set on
                // PC1 survives.
                project.Refresh();

                Assert.Equal(new[] { "PC1", "PC2", "PC3" }, project.Mappings.Select(m => m.SourceComputer).OrderBy(n => n));
                Assert.Equal("NEW1", project.Mappings.Single(m => m.SourceComputer == "PC1").TargetComputer);
            }
        }

        [Fact]
        public void TypingAMissingStoreListsNothingAndCannotRefresh()
        {
            using (var store = new TestStore())
            {
                var project = new Project();

                // PathOf creates only the parent folder Root, so "missing" does not exist when it
                // is assigned.
                project.PersonalityRoot = store.PathOf("missing");

                Assert.Empty(project.Mappings);
                Assert.False(project.CanRefresh);
                Assert.Empty(project.PersonalityFiles);
            }
        }

        [Fact]
        public void ImportCsvCountsImportedAndFailedLinesAndSkipsMappedSources()
        {
            using (var store = new TestStore())
            {
                var project = ProjectWithOneMapping(store);
                // Of the six lines only "PC9,T9" is imported; it adds a mapping even though PC9
                // has no .sed file. "PC1,OTHER" is skipped because PC1 is already a source, so
                // PC1's target stays null. The expected counts, 1 and 4, fit the skip not counting
                // as a failure. The four failures are a line with no comma, three fields, an empty
                // source and a target containing a space.
                string csv = store.WriteText("map.csv", "PC1,OTHER\nPC9,T9\nno comma here\nA,B,C\n,T5\nPC7,bad name\n");

                Tuple<int, int> count = project.ImportCsv(csv);

                Assert.Equal(1, count.Item1);
                Assert.Equal(4, count.Item2);
                Assert.Null(project.Mappings.Single(m => m.SourceComputer == "PC1").TargetComputer);
                Assert.Equal("T9", project.Mappings.Single(m => m.SourceComputer == "PC9").TargetComputer);
                Assert.True(project.HasUnsavedChanges);
            }
        }

        [Fact]
        public void ImportResultMessagesFormatWithMainWindowArguments()
        {
            // Argument order per resource: NoneImported takes the file name; SomeImported takes
            // the imported count, the failed count and the file; AllImported takes the count and
            // the file.
            Assert.Equal("No personality files were imported from \"f.csv\".",
                string.Format(CultureInfo.CurrentUICulture, Resources.ImportResult_NoneImported, "f.csv"));
            Assert.Equal("Successfully imported 5 personality files from \"f.csv\". 2 file from the import file failed to import.",
                string.Format(CultureInfo.CurrentUICulture, Resources.ImportResult_SomeImported, 5, 2, "f.csv"));
            Assert.Equal("Successfully imported 5 personality from \"f.csv\".",
                string.Format(CultureInfo.CurrentUICulture, Resources.ImportResult_AllImported, 5, "f.csv"));
        }

        [Fact]
        public void EditingATargetNameIsValidatedAndMarksTheProjectUnsaved()
        {
            using (var store = new TestStore())
            {
                var project = ProjectWithOneMapping(store);
                var mapping = project.Mappings.Single();
                mapping.TargetComputer = "NEW-1";
                // Saving here makes the project clean, so the checks below can show that rejected
                // assignments do not mark it unsaved.
                project.Save(store.PathOf("lab.migrateimr"));

                // A rejected assignment throws ArgumentException carrying the matching resource
                // text and keeps the previous value "NEW-1". Sixteen characters is too long, and
                // the space in "a b" is invalid.
                var tooLong = Assert.Throws<ArgumentException>(() => mapping.TargetComputer = new string('a', 16));
                Assert.Equal(Resources.ComputerMapping_TargetNameTooLong, tooLong.Message);
                var invalid = Assert.Throws<ArgumentException>(() => mapping.TargetComputer = "a b");
                Assert.Equal(Resources.ComputerMapping_TargetNameInvalid, invalid.Message);
                Assert.Equal("NEW-1", mapping.TargetComputer);
                Assert.False(project.HasUnsavedChanges);

                // A name with a non-ASCII letter is accepted as it is, and the change marks the
                // project unsaved.
                mapping.TargetComputer = "büro";

                Assert.Equal("büro", mapping.TargetComputer);
                Assert.True(project.HasUnsavedChanges);
            }
        }

        [Fact]
        public void StartNewClearsTheProjectAndTheTitleFollowsTheFileAndItsState()
        {
            using (var store = new TestStore())
            {
                var project = ProjectWithOneMapping(store);
                project.Save(store.PathOf("Lab.migrateimr"));
                // The title uses the file name without its extension, adds "*" while changes are
                // unsaved, and shows "Unsaved" once there is no file.
                Assert.Equal("Lab - Injection Mapper", project.WindowTitle);
                project.Mappings.Single().TargetComputer = "NEW1";
                Assert.Equal("Lab* - Injection Mapper", project.WindowTitle);

                project.StartNew();

                Assert.Empty(project.Mappings);
                Assert.Null(project.PersonalityRoot);
                Assert.False(project.HasFilePath);
                Assert.False(project.HasUnsavedChanges);
                Assert.Equal("Unsaved - Injection Mapper", project.WindowTitle);
            }
        }
    }
}
