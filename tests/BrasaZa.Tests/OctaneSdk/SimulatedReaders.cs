using System;
using System.IO;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Direction;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Location;
using BrasaZa.Location.Interfaces;
using BrasaZa.OctaneSdk;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.TagMemory;
using BrasaZa.TagMemory.Interfaces;
using BrasaZa.Tests.Configuration;
using Unity;
using Unity.Lifetime;

namespace BrasaZa.Tests.OctaneSdk
{
    /// <summary>
    /// Reader descriptions in one folder for the whole test run (the folder variable is process-wide), each under an
    /// address of its own, and a container registered as the Octane, inventory, tag memory, location and direction modules do.
    /// </summary>
    internal static class SimulatedReaders
    {
        public const string Kind = "Octane SDK";

        private static readonly string Folder = CreateFolder();

        private static string CreateFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "brasaza-readers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("BRASAZA_SIM_READERS", folder);
            return folder;
        }

        /// <summary>Writes a reader description (under a new address unless one is given) and returns the reader's address.</summary>
        public static string Describe(string json, string address = null)
        {
            address ??= "sim-" + Guid.NewGuid().ToString("N");
            File.WriteAllText(Path.Combine(Folder, address + ".json"), json);
            return address;
        }

        /// <summary>The GPO levels the reader was set to, port 1 first.</summary>
        public static string Gpos(string address) => File.ReadAllText(Path.Combine(Folder, address + ".gpos"));

        public static void Remove(string address) => File.Delete(Path.Combine(Folder, address + ".json"));

        public static IUnityContainer CreateContainer(TestSettingsPaths paths)
        {
            var container = paths.CreateContainer();
            // As OctaneSdkModule registers its plain parts; profile import and export (file dialogs) are not used here.
            container.RegisterInstance<IImportExportManager>(new NoImportExport());
            container.RegisterType<IOctaneConfigurationManager, OctaneConfigurationManager>();
            container.Resolve<ISdkRegistry>().RegisterSdkFactory<OctaneSdkDataSourceFactory>();
            container.Resolve<IPresetProfileManager>().RegisterConfigurationAssembly<OctaneConfigurationString>();
            // As InventoryModule, TagMemoryModule, LocationModule and DirectionModule register their managers.
            container.RegisterType<IInventoryDataSourceManager, InventoryDataSourceManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITagMemoryDataSourceManager, TagMemoryDataSourceManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocationDataSourceManager, LocationDataSourceManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDirectionDataSourceManager, DirectionDataSourceManager>(new ContainerControlledLifetimeManager());
            return container;
        }

        private class NoImportExport : IImportExportManager
        {
            public Task<DataSourceConfig<T>> ImportProfile<T>() => Task.FromResult<DataSourceConfig<T>>(null);

            public void ExportProfile<T>(DataSourceConfig<T> profile)
            {
            }
        }
    }
}
