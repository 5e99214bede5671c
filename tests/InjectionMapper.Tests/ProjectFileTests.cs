/*
 * Exercises the Save and Open round trip of Project and the ways each can fail, writing
 * personality and mapping files under a TestStore temporary folder. Each test starts from the
 * project that ProjectWithTwoMappings builds. The failure tests check three things: the project
 * keeps its mappings, its store and its unsaved state, and the exception reaches the user through
 * SchemaErrorViewModel, XmlErrorViewModel or GenericFileSaveErrorViewModel.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Ixvelor.Migrate7.InjectionMapper.Properties;
using Ixvelor.Migrate7.InjectionMapper.ViewModel;
using Xunit;

namespace Ixvelor.Migrate7.InjectionMapper.Tests
{
    public class ProjectFileTests
    {
        /// <summary>
        /// Opens the root element in the mapping-file namespace and binds the prefix i to XML
        /// Schema instance, which the i:nil case below relies on; each test appends a body and the
        /// closing tag.
        /// </summary>
        const string Header = "<MappingFile xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://ixvelor.com/schemas/mappingfile/2011/5\">";

        /// <summary>
        /// Setting PersonalityRoot after the two .sed files exist is what fills Mappings with PC1
        /// and PC2. Only PC1 gets a target, so the expected strings read "PC1:NEW1" and "PC2:". The
        /// project is never saved, so it has no file path and has unsaved changes.
        /// </summary>
        static Project ProjectWithTwoMappings(TestStore store)
        {
            store.WriteSed("store/a.sed", "PC1");
            store.WriteSed("store/b.sed", "PC2");
            var project = new Project { PersonalityRoot = store.PathOf("store") };
            project.Mappings.Single(m => m.SourceComputer == "PC1").TargetComputer = "NEW1";
            return project;
        }

        [Fact]
        public void SaveThenOpenBringsBackMappingsTargetsAndStore()
        {
            using (var store = new TestStore())
            {
                string file = store.PathOf("lab.migrateimr");
                ProjectWithTwoMappings(store).Save(file);
                var opened = new Project();

                opened.Open(file);

                // The results are sorted before comparing, so the order of Mappings is not part of
                // the contract.
                Assert.Equal(new[] { "PC1:NEW1", "PC2:" },
                    opened.Mappings.Select(m => m.SourceComputer + ":" + m.TargetComputer).OrderBy(n => n));
                Assert.Equal(store.PathOf("store"), opened.PersonalityRoot);
                // Opening a file restores the store path and enables Refresh, and the opened
                // project counts as saved to that file.
                Assert.True(opened.CanRefresh);
                Assert.Equal(file, opened.FilePath);
                Assert.False(opened.HasUnsavedChanges);
            }
        }

        /// <summary>
        /// Each body is well-formed XML that the schema rejects: an unknown child inside a mapping,
        /// a mapping with only a target, and an unknown element after PersonalityRoot.
        /// </summary>
        [Theory]
        [InlineData("<Mappings><ComputerMapping><SourceComputer>PC5</SourceComputer><Extra /></ComputerMapping></Mappings>")]
        [InlineData("<Mappings><ComputerMapping><TargetComputer>T5</TargetComputer></ComputerMapping></Mappings>")]
        [InlineData("<Mappings /><PersonalityRoot i:nil=\"true\" /><Unknown />")]
        public void OpenOfAFileThatBreaksTheSchemaThrowsAndKeepsTheProject(string body)
        {
            using (var store = new TestStore())
            {
                var project = ProjectWithTwoMappings(store);
                string file = store.WriteText("bad.migrateimr", Header + body + "</MappingFile>");

                var error = Assert.Throws<XmlSchemaValidationException>(() => project.Open(file));

                // A failed Open must not touch the project: it keeps its mappings and store, it
                // gets no file path, and it stays unsaved.
                AssertUnchanged(project, store);
                var viewModel = new SchemaErrorViewModel(file, error);
                // The message quotes the bare file name and not the full path, followed by the
                // line and position that the exception reports.
                Assert.Contains("\"bad.migrateimr\"", viewModel.ErrorMessage);
                Assert.Contains(string.Format("line {0}, position {1}", error.LineNumber, error.LinePosition), viewModel.ErrorMessage);
                Assert.Equal(error.Message, viewModel.ErrorDetails);
            }
        }

        [Fact]
        public void OpenOfAMalformedFileThrowsXmlExceptionAndKeepsTheProject()
        {
            using (var store = new TestStore())
            {
                var project = ProjectWithTwoMappings(store);
                string file = store.WriteText("broken.migrateimr", Header + "\n<Mappings>\n</MappingFile>");

                var error = Assert.Throws<XmlException>(() => project.Open(file));

                AssertUnchanged(project, store);
                var viewModel = new XmlErrorViewModel(file, error);
                Assert.Equal(3, error.LineNumber);
                Assert.Contains("\"broken.migrateimr\"", viewModel.ErrorMessage);
                Assert.Contains(string.Format("line 3, position {0}", error.LinePosition), viewModel.ErrorMessage);
                Assert.Equal(Resources.MappingFileOpenErrorTitle, viewModel.ErrorTitle);
            }
        }

        [Fact]
        public void SaveFailureKeepsThePathAndTheUnsavedStateAndIsTitledAsASaveError()
        {
            using (var store = new TestStore())
            {
                var project = ProjectWithTwoMappings(store);
                // Built with Path.Combine instead of PathOf, so "no such folder" is never created
                // and the write throws DirectoryNotFoundException.
                string file = Path.Combine(store.Root, "no such folder", "lab.migrateimr");

                var error = Assert.Throws<DirectoryNotFoundException>(() => project.Save(file));

                // A failed Save does not adopt the new path and leaves the changes marked unsaved.
                Assert.False(project.HasFilePath);
                Assert.True(project.HasUnsavedChanges);
                Assert.Equal(Resources.MappingFileSaveErrorTitle, new GenericFileSaveErrorViewModel(file, error).ErrorTitle);
            }
        }

        /// <summary>
        /// Checks the state that ProjectWithTwoMappings leaves, used to show that a failed Open
        /// changed nothing.
        /// </summary>
        static void AssertUnchanged(Project project, TestStore store)
        {
            Assert.Equal(new[] { "PC1:NEW1", "PC2:" },
                project.Mappings.Select(m => m.SourceComputer + ":" + m.TargetComputer).OrderBy(n => n));
            Assert.Equal(store.PathOf("store"), project.PersonalityRoot);
            Assert.False(project.HasFilePath);
            Assert.True(project.HasUnsavedChanges);
        }
    }
}
