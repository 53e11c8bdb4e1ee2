/*
 * Exercises the configuration services that ConfigurationModule puts in a container, on a
 * temporary folder tree that TestSettingsPaths builds and Dispose removes after each test. The
 * settings manager is checked for creating, saving, reloading and replacing settings files. The
 * custom profile manager is checked for keeping profiles apart by reader, profile type and antenna
 * count. The preset manager is checked for finding presets only after an assembly is registered,
 * filtered by type, model number and antenna count.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.Configuration.Interfaces;
using Unity;
using Xunit;

namespace BrasaZa.Tests.Configuration
{
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// A Settings subclass with one extra property, so a round trip shows that values beyond
        /// the base class are saved and read back.
        /// </summary>
        public class ShowcaseSettings : Settings
        {
            public string Prefix { get; set; } = "none";
        }

        public class ProfileContent
        {
            public string Text { get; set; }
        }

        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;

        public ConfigurationTests()
        {
            _container = _paths.CreateContainer();
        }

        public void Dispose() => _paths.Dispose();

        [Fact]
        public async Task SettingsManagerCreatesDefaultsOnceAndLoadsSavedSettings()
        {
            var manager = _container.Resolve<ISettingsManager>();
            // A second resolve must give the same object, so one manager is shared for the life of
            // the container.
            Assert.Same(manager, _container.Resolve<ISettingsManager>());

            // No file exists yet, so the load creates one: IsNew is set and the version matches
            // the SettingsDefaultVersion of 1.2.0.
            var created = await manager.LoadSettings<ShowcaseSettings>("Inventory");
            Assert.True(created.IsNew);
            Assert.Equal("1.2.0", created.Version.ToString());
            // The file is the settings name plus SettingsExtension in SettingsLocation, and IsNew
            // exists on the object but is not written to the file.
            var file = Path.Combine(_paths.SettingsLocation, "Inventory.json");
            Assert.Contains("\"Version\": \"1.2.0\"", File.ReadAllText(file));
            Assert.DoesNotContain("IsNew", File.ReadAllText(file));

            created.Prefix = "dock";
            await manager.SaveSettings("Inventory", created);
            var loaded = await manager.LoadSettings<ShowcaseSettings>("Inventory");
            Assert.False(loaded.IsNew);
            Assert.Equal(("dock", "1.2.0"), (loaded.Prefix, loaded.Version.ToString()));

            // Settings that cannot be read are replaced by new defaults.
            File.WriteAllText(file, "{ not json");
            Assert.True((await manager.LoadSettings<ShowcaseSettings>("Inventory")).IsNew);
        }

        [Fact]
        public async Task CustomProfilesAreKeptPerReaderTypeAndAntennaCount()
        {
            var manager = _container.Resolve<ICustomProfileManager>();
            foreach (var name in new[] { "Default", "Dock door" })
            {
                // Both profiles go to one reader, type Inventory and antenna count 4, and the
                // loads below vary one of these keys at a time.
                await manager.SaveProfile("370-21-0001", "Inventory", new DataSourceConfig<ProfileContent> { Name = name, Content = new ProfileContent { Text = name + " text" }, IsModifiable = true }, 4);
            }

            var listed = await manager.LoadProfiles<ProfileContent>("370-21-0001", "Inventory", 4);
            Assert.Equal(new[] { "Default", "Dock door" }, listed.Select(p => p.Name).OrderBy(n => n));
            // The same reader and type with 32 antennas finds nothing, and another reader with 4
            // finds nothing, so each of the three keys separates stored profiles.
            Assert.Empty(await manager.LoadProfiles<ProfileContent>("370-21-0001", "Inventory", 32));
            Assert.Empty(await manager.LoadProfiles<ProfileContent>("370-21-0002", "Inventory", 4));

            var loaded = await manager.LoadProfile<ProfileContent>("370-21-0001", "Inventory", "Dock door", 4);
            Assert.Equal(("Dock door text", true), (loaded.Content.Text, loaded.IsModifiable));

            manager.DeleteProfile("370-21-0001", "Inventory", "Dock door", 4);
            Assert.Single(await manager.LoadProfiles<ProfileContent>("370-21-0001", "Inventory", 4));
            // Loading a profile that is not stored throws FileNotFoundException rather than
            // returning null, also for a type with no profiles and no antenna count given.
            await Assert.ThrowsAsync<FileNotFoundException>(() => manager.LoadProfile<ProfileContent>("370-21-0001", "Inventory", "Dock door", 4));
            await Assert.ThrowsAsync<FileNotFoundException>(() => manager.LoadProfile<ProfileContent>("370-21-0001", "Location", "Default"));
        }

        [Fact]
        public void DeletingWhatWasNeverSavedDoesNotThrow()
        {
            // The storage layer a tag list's deletion reaches (a list holds a WPF Color, so cannot be built
            // here): the reader's folder, like a data folder's Tois, does not exist yet.
            _container.Resolve<ICustomProfileManager>().DeleteProfile("370-21-0001", "Inventory", "Dock door", 4);
        }

        /// <summary>
        /// Each row gives the profile type, antenna count and the Text of the single preset
        /// expected for model 420, or null where there is none; no count and 4 get the same preset,
        /// while 32 gets its own.
        /// </summary>
        [Theory]
        [InlineData("Inventory", null, "any antenna count")]
        [InlineData("Inventory", 4u, "any antenna count")]
        [InlineData("Inventory", 32u, "32 antennas")]
        [InlineData("Location", null, null)]
        public async Task PresetsComeFromTheRegisteredAssemblyByTypeModelAndAntennaCount(string profileType, uint? antennaCount, string expected)
        {
            var manager = _container.Resolve<IPresetProfileManager>();
            Assert.Empty(await manager.GetAvailableConfigurations<ProfileContent>(profileType, 420, antennaCount));

            // Registering through a freshly resolved manager still changes what the first manager
            // returns, so the registration is kept in state shared between resolves.
            _container.Resolve<IPresetProfileManager>().RegisterConfigurationAssembly<ProfileContent>();

            var presets = await manager.GetAvailableConfigurations<ProfileContent>(profileType, 420, antennaCount);
            Assert.Equal(expected, presets.SingleOrDefault()?.Content.Text);
            // Asking by the name Default gives the same preset as the list, a name with no preset
            // gives null, and model 220 has no presets in any row.
            Assert.Equal(expected, (await manager.GetConfiguration<ProfileContent>(profileType, 420, "Default", antennaCount))?.Content.Text);
            Assert.Null(await manager.GetConfiguration<ProfileContent>(profileType, 420, "Fast", antennaCount));
            Assert.Empty(await manager.GetAvailableConfigurations<ProfileContent>(profileType, 220, antennaCount));
        }
    }
}
