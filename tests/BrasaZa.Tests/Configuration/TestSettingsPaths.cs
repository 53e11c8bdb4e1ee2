/*
 * Supplies settings paths under a fresh temporary root and builds a Unity container wired with
 * those paths, an event aggregator, the configuration services and the data source services, so
 * tests can resolve real managers against throwaway folders, which Dispose deletes.
 */
using System;
using System.IO;
using BrasaZa.Configuration;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using Prism.Events;
using Semver;
using Unity;
using Unity.Lifetime;

namespace BrasaZa.Tests.Configuration
{
    /// <summary>
    /// The settings-path interfaces of the program's settings object, pointing at a temporary
    /// folder, and a container registered as the bootstrapper and the modules do.
    /// </summary>
    internal class TestSettingsPaths : ISettingsPathInfo, IPresetProfileSettings, IDataSourceStorageSettings, IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own root, so tests never share files even
        /// when run in parallel.
        /// </summary>
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "brasaza-tests-" + Guid.NewGuid().ToString("N"));
        public string SettingsLocation => Path.Combine(Root, "Showcases");
        public string SettingsExtension => ".json";
        public SemVersion SettingsDefaultVersion => new SemVersion(1, 2, 0);
        public string ProfileExtension => ".profile";
        public string DataSourceSettingsLocation => Path.Combine(Root, "ReaderProfiles");
        public string DataSourceSettingsFilename => "DataSource.settings";
        public SemVersion DataSourceSettingsDefaultVersion => new SemVersion(1, 0, 0);

        /// <summary>
        /// The settings object is registered under its three interfaces before ConfigurationModule
        /// is resolved and initialized, so anything the module resolves can find them; the data
        /// source managers are container-controlled, one instance per container.
        /// </summary>
        public IUnityContainer CreateContainer()
        {
            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IPresetProfileSettings>(this);
            container.RegisterInstance<IDataSourceStorageSettings>(this);
            container.RegisterInstance<ISettingsPathInfo>(this);
            container.Resolve<ConfigurationModule>().Initialize();
            // As DataSourcesModule registers the data source services.
            container
                .RegisterType<IDataSourceLifeTimeManager, DataSourceLifeTimeManager>(new ContainerControlledLifetimeManager())
                .RegisterType<ISdkRegistry, SdkRegistry>(new ContainerControlledLifetimeManager())
                .RegisterType<IDataSourceSettingsManager, DataSourceSettingsManager>(new ContainerControlledLifetimeManager());
            return container;
        }

        public void Dispose()
        {
            // A test that writes nothing leaves no root folder, so the delete is guarded, and the
            // true argument removes every subfolder and file.
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }
    }
}
