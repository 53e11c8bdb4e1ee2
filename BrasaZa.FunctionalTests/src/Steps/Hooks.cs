/*
 * SpecFlow lifecycle hooks that give each scenario a fresh app process and clean working folders,
 * and hand reader fixtures back to the shared pool. Before a scenario, the app object and the
 * derived paths go into the scenario context under the keys other steps read; after it, the app is
 * closed, the folders are removed and a connected reader is disconnected. Atlas-tagged scenarios
 * also delete the inventory presets on Atlas-enabled readers, and the pool releases Atlas readers
 * after each such feature and all fixtures at the end of the run.
 */
using System;
using System.IO;
using System.Linq;
using BrasaZa.FunctionalTests.Support;
using Impinj.LabManager;
using Impinj.OctaneSdk;
using NUnit.Framework;
using TechTalk.SpecFlow;
using System.Collections.Generic;
using System.Threading.Tasks;
using Impinj.Atlas;
using TestStack.White.WindowsAPI;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.UIItems;
using Newtonsoft.Json;
using System.Net;

namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class Hooks
    {
        /// <summary>
        /// One pool lives for the whole test run; scenarios, features and the final run hook all
        /// share it.
        /// </summary>
        private static readonly LlamaFixturePool FixturePool = new LlamaFixturePool(new Uri("http://llama.example/api/v1"), "Automated Testing - BrasaZa 2.2");

        [BeforeScenario]
        public void BeforeScenario()
        {
            // Test Info Setup
            Console.WriteLine("Feature: " + FeatureContext.Current.FeatureInfo.Title);
            Console.WriteLine(FeatureContext.Current.FeatureInfo.Description);
            Console.WriteLine("\r\nScenario: " + ScenarioContext.Current.ScenarioInfo.Title + "\n");

            // Start the app and initialize variables
            BrasaZaApp.KillRunningApplication();
            var app = new BrasaZaApp();
            // This entry must be stored before CleanDirectories runs, because that method reads it
            // and "WorkingDirectory" back from the context.
            ScenarioContext.Current.Set(app, "Application");

            var workingDirectory = Path.Combine(app.ApplicationPath, "OlympiaTestDirectory");
            ScenarioContext.Current.Set(workingDirectory, "WorkingDirectory");

            var tagLogsPath = Path.Combine(workingDirectory, "TagLogging");
            ScenarioContext.Current.Set(tagLogsPath, "TagLogsPath");

            // A path nested under the tag log folder that is never created here, such as
            // TagLogging\My\Nonexistent\Dir.
            var invalidTagLogsPath = Path.Combine(tagLogsPath, "My", "Nonexistent", "Dir");
            ScenarioContext.Current.Set(invalidTagLogsPath, "InvalidTagLogsPath");

            var diagnosticsPath = Path.Combine(workingDirectory, "Diagnostics");
            ScenarioContext.Current.Set(diagnosticsPath, "DiagnosticsPath");

            // Prepare Environment
            CleanDirectories();
            // Folders are recreated after the cleanup so every scenario starts with empty ones,
            // and the app is started only once they exist.
            Directory.CreateDirectory(workingDirectory);
            Directory.CreateDirectory(tagLogsPath);
            Directory.CreateDirectory(diagnosticsPath);
            app.Start();

            // Set general scenario context
            ScenarioContext.Current.Set(FixturePool, "FixturePool");
            // Each scenario gets its own empty list, which the data source steps later trim.
            ScenarioContext.Current.Set(new List<ILlamaFixture>(), "AddedDataSources");
        }

        [AfterScenario]
        public void AfterScenario()
        {
            // A normal close comes first; the kill afterwards removes the process if the close
            // left it running.
            ScenarioContext.Current.Get<BrasaZaApp>("Application").Close();

            BrasaZaApp.KillRunningApplication();
            CleanDirectories();

            // Stop tracking any fixtures handed out to the scenario.
            FixturePool.ClearActiveFixtures();

            // The OctaneSDK doesn't currently provide a properly functioning 'Using' pattern, verify that the 'using' has been exited.
            if (ScenarioContext.Current.TryGetValue<ImpinjReader>("ImpinjReader", out var reader) && reader.IsConnected)
            {
                reader.Disconnect();
            }
        }

        [AfterScenario("atlas")]
        public async Task AfterAtlasScenario()
        {
            // Only fixtures whose reader has Atlas enabled are visited; ToList takes a snapshot
            // before the awaits below.
            var atlasFixtures = FixturePool.Fixtures.Where(r => r.Reader.AtlasEnabled);

            foreach (var fixture in atlasFixtures.ToList())
            {
                var atlasClient = HelperMethods.GetAtlasClient(fixture.Reader, 0);
                foreach (var profile in await atlasClient.ProfilesInventoryPresetsGetAsync())
                {
                    try
                    {
                        await atlasClient.ProfilesInventoryPresetsDeleteAsync(profile.Id);
                    }
                    catch (AtlasException ae) when (ae.StatusCode == (short)HttpStatusCode.Forbidden)
                    {
                        // The default profile can not be deleted.
                    }
                    catch (AtlasException ae)
                    {
                        // Any other Atlas failure aborts the hook, and the message keeps the id of
                        // the preset that failed.
                        throw new Exception($"Failed to delete profile \"{profile.Id}\" for next scenario.", ae);
                    }
                }
            }
        }

        [AfterFeature("atlas")]
        public static async Task AfterAtlasFeatures()
        {
            // Runs once after each atlas-tagged feature and releases the pool's Atlas readers.
            await FixturePool.ReleaseAllAtlasReadersAsync(true).ConfigureAwait(false);
        }

        private static void CleanDirectories()
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            CleanDirectory(app.DataPath);
            CleanDirectory(ScenarioContext.Current.Get<string>("WorkingDirectory"));
        }

        /// <summary>
        /// Deletes the folder and everything inside it; a missing folder is skipped.
        /// </summary>
        private static void CleanDirectory(String path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        [AfterTestRun]
        public static async Task AfterTestRun()
        {
            // Prints every fixture the pool holds before they are all released.
            Console.WriteLine("Readers Used: " + string.Join(", ", FixturePool.Fixtures));
            await FixturePool.ReleaseAllFixturesAsync(false).ConfigureAwait(false);
        }
    }
}
