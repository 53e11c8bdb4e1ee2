/*
 * Tests the tags-of-interest manager's conversion of legacy lists and its refusal of unreadable
 * imports. The test class is its own storage settings, list settings and dialogs, so the container
 * builds the manager over a temporary folder and the UI manager reports through this class. Schema
 * loads the JSON schema embedded in the Impinj.Toi.Schemas assembly to validate converted lists.
 * ShowOkError completes _error, and OpenAndGetFilePaths records the filter it was given, so a test
 * can await the message the UI shows and check the dialog's filter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BrasaZa.Toi;
using BrasaZa.Toi.Interfaces;
using BrasaZa.Toi.Wpf;
using BrasaZa.UI.Infrastructure.Interfaces;
using MahApps.Metro.Controls.Dialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Prism.Events;
using Semver;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace BrasaZa.Tests.Toi
{
    /// <summary>
    /// The parts of the tags-of-interest jobs that touch no WPF Color: reading a list into a
    /// TagsOfInterest needs one, and so does the lookup of enabled lists; WPF does not load on Linux.
    /// </summary>
    public class ToiTests : IToiStorageSettings, IToiSettings, IDialogs, IDisposable
    {
        /// <summary>
        /// A new folder under the temp path for each test instance; the constructor creates it and
        /// Dispose deletes it with everything inside.
        /// </summary>
        public string ToiStorageLocation { get; } = Path.Combine(Path.GetTempPath(), "brasaza-toi-" + Guid.NewGuid().ToString("N"));
        public string ToiFileExtension => ".toi";
        public SemVersion ToiStorageDefaultVersion => new SemVersion(1, 0, 0);
        public SemVersion ToiExportDefaultVersion => new SemVersion(1, 0, 0);

        private readonly ITagsOfInterestManager _manager;
        /// <summary>
        /// Continuations run asynchronously so that awaiting the message does not resume inside
        /// ShowOkError; TrySetResult keeps only the first message.
        /// </summary>
        private readonly TaskCompletionSource<string> _error = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        private string _filter;

        public ToiTests()
        {
            Directory.CreateDirectory(ToiStorageLocation);
            // As the bootstrapper registers the settings and ToiModule the managers.
            var container = new UnityContainer().RegisterInstance<IEventAggregator>(new EventAggregator())
                .RegisterInstance<IToiStorageSettings>(this).RegisterInstance<IToiSettings>(this);
            // The manager is a singleton, so _manager is the instance ToiUIManager is given; the
            // storage manager is made new on each resolve.
            container.RegisterType<ITagsOfInterestManager, TagsOfInterestManager>(new ContainerControlledLifetimeManager())
                .RegisterType<IToiStorageManager, ToiStorageManager>();
            _manager = container.Resolve<ITagsOfInterestManager>();
        }

        public void Dispose() => Directory.Delete(ToiStorageLocation, true);

        private static JSchema Schema(string version)
        {
            // Single throws unless exactly one embedded resource name ends with
            // toi.schema.{version}.json.
            var assembly = Assembly.Load(new AssemblyName("Impinj.Toi.Schemas"));
            using (var reader = new JsonTextReader(new StreamReader(assembly.GetManifestResourceStream(
                assembly.GetManifestResourceNames().Single(n => n.EndsWith($"toi.schema.{version}.json"))))))
            {
                return JSchema.Load(reader);
            }
        }

        [Theory]
        [InlineData("E2801160600002054C5A1B1F", 1)]
        [InlineData("E2801160600002054C5A1B1F,Color=#FFFF0000\r\n3000abcd\r\n", 2)]
        public void LegacyListsBecomeJsonTheSchemaAccepts(string legacy, int count)
        {
            var obj = TagOfInterestUtilities.ConvertOldFormatToJsonObject("Dock", legacy);
            // The schema errors are joined into the assertion message, so a failure shows why the
            // object is invalid.
            Assert.True(obj.IsValid(Schema("1.0.0"), out IList<string> errors), string.Join("; ", errors));
            Assert.Equal(("Dock", "1.0.0", count), ((string)obj["Name"], (string)obj["Version"], obj["Tags"].Count()));
            // Only the last line lacks a Color in both cases: the first case has one uncoloured
            // line, and in the second the explicit #FFFF0000 stays on the first tag while the
            // second tag gets #00A19B.
            Assert.Equal("#00A19B", (string)obj["Tags"].Last()["Color"]);
        }

        [Theory]
        [InlineData(null, "TagsOfInterestManager_FailedToLoadToiFile")]
        [InlineData("{\"Name\":\"Dock\",\"Tags\":[]}", "TagsOfInterestManager_FileVersionMustBeDeclared")]
        [InlineData("{\"Name\":\"Dock\",\"Tags\":[],\"Version\":\"2.0.0\"}", "TagsOfInterestManager_UnknownToiFormatVersion")]
        [InlineData("{\"TagsOfInterest\":{\"Name\":\"Dock\",\"Tags\":[]},\"IsEnabled\":true,\"Version\":\"1.0.0\"}", "TagsOfInterestManager_InvalidToiFormat")]
        [InlineData("E2801160600002054C5A1B1F\r\nnot an epc", "TagsOfInterestManager_InvalidToiFormat")]
        public async Task ImportRefusesFilesItCannotRead(string content, string message)
        {
            // The fourth is a stored list (list, enabled flag and version): import reads bare lists.
            var path = Path.Combine(ToiStorageLocation, "Dock.toi");
            // With null content no file is written, so the import meets a missing file and fails
            // to load it.
            if (content != null)
            {
                File.WriteAllText(path, content);
            }
            var e = await Assert.ThrowsAsync<TagsOfInterestLoadException>(() => _manager.AddToiFile(path));
            // StartsWith is used because the exception message may carry more text after the
            // resource string.
            Assert.StartsWith(BrasaZa.Toi.Properties.Resources.ResourceManager.GetString(message), e.Message);
            // A refused import must leave the manager's collection empty.
            Assert.Empty(_manager.TagsOfInterestCollection);
        }

        [Fact]
        public async Task AnImportFromTheMainWindowThatFailsShowsWhyAndAddsNothing()
        {
            // The lookup of enabled lists is not reached when the import fails.
            IEnabledTagOfInterestManager enabled = null;
            var toi = new ToiUIManager(this, _manager, this, enabled, this);
            File.WriteAllText(Path.Combine(ToiStorageLocation, "Dock.toi"), "{\"Name\":\"Dock\",\"Tags\":[]}");

            // Import asks OpenAndGetFilePaths for files, gets Dock.toi, and fails because the file
            // declares no Version.
            toi.Import();
            Assert.Equal(BrasaZa.Toi.Properties.Resources.TagsOfInterestManager_FileVersionMustBeDeclared,
                await _error.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.Equal("Tags of Interest (*.toi)|*.toi", _filter);
            Assert.Empty(_manager.TagsOfInterestCollection);
        }

        /// <summary>
        /// Dialog members these tests do not use throw, so an unexpected call fails the test.
        /// </summary>
        public string OpenAndGetFilePath(string filter) => throw new NotSupportedException();

        public IEnumerable<string> OpenAndGetFilePaths(string filter)
        {
            _filter = filter;
            // Always the same path, so Import reads the file the test has just written.
            return new[] { Path.Combine(ToiStorageLocation, "Dock.toi") };
        }

        public string OpenDialogAndGetSavePath(string defaultFileName, string filter) => throw new NotSupportedException();

        public string SelectFolder(string initialPath) => throw new NotSupportedException();

        public void ShowOkError(string message) => _error.TrySetResult(message);

        public Task<MessageDialogResult> ShowMetroDialogAffirmativeAndNegativeAsync(object context, string title, string message,
            string affirmativeText, string negativeText) => throw new NotSupportedException();
    }
}
