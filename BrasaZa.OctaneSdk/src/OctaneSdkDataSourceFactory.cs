/*
 * Connects to an Octane reader once to learn its identity and capabilities, builds a Speedway,
 * xSpan or xArray data source around it, and wires up that source's parts. It then loads the
 * settings stored under the reader's unique id, applies a saved profile and an enabled flag to
 * each capability the source implements, and saves the settings back with the current connection
 * details. A separate path builds a placeholder source for a host that cannot be reached, without
 * connecting.
 */
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.OctaneSdk.Interfaces;
using System;
using System.IO;
using System.Threading.Tasks;
using resx = BrasaZa.OctaneSdk.Properties.Resources;

namespace BrasaZa.OctaneSdk
{
    public class OctaneSdkDataSourceFactory : IDataSourceFactory
    {
        /// <summary>
        /// Shared by every method here to load and save per-reader settings and to reload named
        /// configuration profiles.
        /// </summary>
        private readonly IOctaneConfigurationManager _octaneConfigurationManager;

        public OctaneSdkDataSourceFactory(IOctaneConfigurationManager octaneConfigurationManager)
        {
            // Rejects null at construction so later calls cannot fail partway with a null
            // reference.
            _octaneConfigurationManager = octaneConfigurationManager ?? throw new ArgumentNullException(nameof(octaneConfigurationManager));
        }

        public async Task<IDataSource> InitializeDataSource(string hostname, string nickname = "", bool useTLS = false)
        {
            // The connection is opened and closed right away; the code then reads IsXSpan,
            // IsXArray, ModelNumber, UniqueId and AntennaCount after Disconnect.
            var octaneReader = new OctaneReader(hostname, nickname, useTLS);
            await octaneReader.ConnectAsync();
            octaneReader.Disconnect();

            // Anything that is neither an xSpan nor an xArray is treated as a Speedway.
            IDataSource dataSource;
            // The xSpan test comes first, so this listed model number is built as an xSpan even
            // when IsXSpan is false; each branch gives its own component objects over the same
            // reader.
            if (octaneReader.IsXSpan || octaneReader.ModelNumber == 2001062u)
            {
                dataSource = new XSpanDataSource(octaneReader, new OctaneSdkInventory(octaneReader), new OctaneSdkDirection(octaneReader),
                        new OctaneSdkRegulatory(octaneReader, new OctaneRShellClient()), new OctaneSdkTagMemory(octaneReader));
            }
            else if (octaneReader.IsXArray)
            {
                dataSource = new XArrayDataSource(octaneReader, new OctaneSdkInventory(octaneReader), new OctaneSdkDirection(octaneReader),
                    new OctaneSdkLocation(octaneReader), new OctaneSdkRegulatory(octaneReader, new OctaneRShellClient()), new OctaneSdkTagMemory(octaneReader));
            }
            else
            {
                dataSource = new SpeedwayDataSource(octaneReader, new OctaneSdkInventory(octaneReader), new OctaneSdkGpoControl(octaneReader),
                        new OctaneSdkRegulatory(octaneReader, new OctaneRShellClient()), new OctaneSdkTagMemory(octaneReader));
            }

            //Load datasource settings for our unique id
            var settings = await _octaneConfigurationManager.LoadDataSourceSettings(octaneReader.UniqueId);


            //Load appropriate configuration based on requested configuration and datasource capabilities
            if (dataSource is Inventory.Interfaces.IInventoryDataSource<Impinj.OctaneSdk.Settings> inventoryDataSource)
            {
                // The indexer creates a default entry for a missing key, so settings saved before
                // a showcase kind existed still load.
                var inventoryShowcaseSourceSettings = settings.ShowcaseSourceSettings["Inventory"];

                // LoadConfiguration throws when the profile is missing, which ends initialization
                // before the settings are saved.
                inventoryDataSource.Configuration = await LoadConfiguration(octaneReader, "Inventory", inventoryShowcaseSourceSettings.LastSelectedProfile);

                inventoryDataSource.IsUserEnabled = inventoryShowcaseSourceSettings.IsUserEnabled;
            }

            if (dataSource is Direction.Interfaces.IDirectionDataSource<Impinj.OctaneSdk.Settings> directionDataSource)
            {
                var directionShowcaseSourceSettings = settings.ShowcaseSourceSettings["Direction"];

                directionDataSource.Configuration = await LoadConfiguration(octaneReader, "Direction", directionShowcaseSourceSettings.LastSelectedProfile);

                directionDataSource.IsUserEnabled = directionShowcaseSourceSettings.IsUserEnabled;
                // Sector names come from the configuration assigned just above, so this line must
                // stay after that assignment.
                directionDataSource.SectorNames = new DirectionSectorNames(directionDataSource.Configuration.Content.SpatialConfig.Direction.EnabledSectorIDs);
            }

            if (dataSource is Location.Interfaces.ILocationDataSource<Impinj.OctaneSdk.Settings> locationDataSource)
            {
                var locationShowcaseSourceSettings = settings.ShowcaseSourceSettings["Location"];

                locationDataSource.Configuration = await LoadConfiguration(octaneReader, "Location", locationShowcaseSourceSettings.LastSelectedProfile);
                locationDataSource.IsUserEnabled = locationShowcaseSourceSettings.IsUserEnabled;
            }


            // Tag memory loads no profile; only its enabled flag is restored, and it gets a
            // freshly built access configuration.
            if (dataSource is TagMemory.Interfaces.ITagMemoryDataSource tagMemoryDataSource)
            {
                var tagMemorySourceSettings = settings.ShowcaseSourceSettings["Tag Memory"];
                tagMemoryDataSource.IsUserEnabled = tagMemorySourceSettings.IsUserEnabled;
                tagMemoryDataSource.TagMemoryAccessConfiguration = new OctaneSdkTagMemoryDataSourceConfiguration();
            }

            // Update settings to new connection.
            settings.DataSourceKind = DataSourceKind;
            // These fields are written after every capability is configured, so a failed profile
            // load leaves the stored connection details unchanged.
            settings.Hostname = hostname;
            settings.Nickname = nickname;
            settings.UniqueId = octaneReader.UniqueId;
            settings.UseTLS = useTLS;

            // Settings are keyed by the reader's reported unique id, not by hostname, so renaming
            // a host keeps its saved profiles.
            await _octaneConfigurationManager.SaveDataSourceSettings(octaneReader.UniqueId, settings);

            return dataSource;
        }

        /// <summary>
        /// Never contacts the reader; settings are looked up by the caller's uniqueId, which
        /// defaults to an empty string.
        /// </summary>
        public async Task<IDataSource> InitializeUnreachableDataSource(string hostname, string nickname = "", string uniqueId = "")
        {
            IDataSource dataSource = new UnreachableDataSource(hostname, nickname, uniqueId);
            var settings = await _octaneConfigurationManager.LoadDataSourceSettings(uniqueId);

            // Update settings to new connection.
            settings.Hostname = dataSource.Hostname;
            // Only hostname and nickname are overwritten; the stored kind, unique id and TLS flag
            // stay as they were.
            settings.Nickname = dataSource.Nickname;
            
            await _octaneConfigurationManager.SaveDataSourceSettings(dataSource.UniqueId, settings);


            return dataSource;
        }

        private async Task<Configuration.DataSourceConfig<Impinj.OctaneSdk.Settings>> LoadConfiguration(IOctaneReader octaneReader, string profileType, string profileName)
        {
            // Model number and antenna count are passed along with the unique id and profile name
            // when the profile is reloaded.
            var configuration = await _octaneConfigurationManager.ReloadProfile(profileType, octaneReader.ModelNumber, octaneReader.UniqueId, profileName, octaneReader.AntennaCount);
            
            // A null result becomes an exception; for profileName "Default" the message reads
            // "Failed to load Default Configuration."
            if(configuration == null)
            {
                throw new FileNotFoundException("Failed to load " + profileName + " Configuration.");
            }

            return configuration;
        }

        /// <summary>
        /// Comes from the resource file and is written into the saved settings as the source kind
        /// on every successful connection.
        /// </summary>
        public string DataSourceKind => resx.SdkFriendlyName;
    }
}
