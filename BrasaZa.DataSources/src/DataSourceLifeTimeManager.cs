/*
 * Keeps the application's list of live and unreachable data sources. Each source is created by the
 * registered factory whose DataSourceKind matches, and every addition and removal is announced
 * through Prism events. Sources are told apart by UniqueId, so a second source with an id already
 * in the list is never added. When a known reader fails to initialize, an unreachable source with
 * its id is listed instead, and RetryConnectionToUnreachableDataSource later swaps in the live
 * one. On ApplicationShutdownEvent, each source's per-showcase enabled flags are written back to
 * its stored settings and its showcase parts are stopped.
 */
namespace BrasaZa.DataSources
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    using BrasaZa.DataSources.Events;
    using BrasaZa.DataSources.Interfaces;
    using BrasaZa.Infrastructure;
    using BrasaZa.Infrastructure.Events;
    using BrasaZa.UI.Infrastructure.Events;

    using Prism.Events;

    public class DataSourceLifeTimeManager : IDataSourceLifeTimeManager
    {
        private readonly ObservableCollection<IDataSource> _dataSources;
        private readonly IDataSourceSettingsManager _dataSourceSettingsManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly List<string> _dataSourcesHostnames;
        /// <summary>
        /// Five-second span passed to TimeoutAfter around each reader initialization.
        /// </summary>
        private readonly TimeSpan READER_TIMEOUT = new TimeSpan(0, 0, 5);
        private readonly ISdkRegistry _sdkRegistry;

        public DataSourceLifeTimeManager(
            IEventAggregator eventAggregator,
            ISdkRegistry sdkRegistry,
            IDataSourceSettingsManager dataSourceSettingsManager)
        {
            _dataSourceSettingsManager = dataSourceSettingsManager;
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _sdkRegistry = sdkRegistry ?? throw new ArgumentNullException(nameof(sdkRegistry));

            _dataSources = new ObservableCollection<IDataSource>();
            // Read-only view over _dataSources, so consumers see every later Add and Remove but
            // cannot change the list themselves.
            DataSources = new ReadOnlyObservableCollection<IDataSource>(_dataSources);

            // _dataSources is still empty at this point, so this starts as an empty list;
            // AddDataSource and DeleteDataSource add and remove hostnames afterwards.
            _dataSourcesHostnames = _dataSources.Select(ds => ds.Hostname).ToList();
            DataSourceHostnames = _dataSourcesHostnames.AsReadOnly();

            // Hook the application shutdown system event
            _eventAggregator
                .GetEvent<ApplicationShutdownEvent>()
                .Subscribe(ApplicationShutdown);
        }

        public ReadOnlyObservableCollection<IDataSource> DataSources { get; }

        public ReadOnlyCollection<string> DataSourceHostnames { get; }

        public IReadOnlyList<IDataSourceFactory> DataSourceFactories => _sdkRegistry.DataSourceFactories;

        public async Task AddDataSource(string hostname, string nickname, string dataSourceKind, string uniqueId = null, bool useTLS = false)
        {
            IDataSource dataSource = null;
            try
            {
                // Single throws when no factory, or more than one, has the requested kind; that
                // throw, a failed initialization and a timeout all land in the catch below.
                dataSource = await DataSourceFactories.Single(f => f.DataSourceKind == dataSourceKind)
                                                   .InitializeDataSource(hostname, nickname, useTLS)
                                                   .TimeoutAfter(READER_TIMEOUT);
                // The duplicate throw below is caught by the same catch: without a uniqueId it
                // becomes a DataSourceException, and with one the unreachable path runs and then
                // adds nothing because the id is already present.
                if (_dataSources.Where(ds => ds.UniqueId.Equals(dataSource.UniqueId)).Count() == 0)
                {
                    _dataSources.Add(dataSource);
                    _dataSourcesHostnames.Add(dataSource.Hostname);
                    _eventAggregator
                        .GetEvent<AddDataSourceEvent>()
                        .Publish(dataSource);
                }
                else
                {
                    throw new Exception("A reader with the same serial number already exists.");
                }
            }
            catch (Exception e)
            {
                // Without a uniqueId there is nothing to list the reader under, so the failure
                // goes back to the caller wrapped with the hostname.
                if (string.IsNullOrEmpty(uniqueId))
                {
                    // New reader - i.e. unknown Unique Id
                    throw new DataSourceException(string.Format(Properties.Resources.DataSourceLifetimeManager_AddReaderError, hostname), e);
                }
                else
                {
                    // Asks the factory for an unreachable source carrying the known id, so the
                    // reader stays listed and can be retried later.
                    dataSource = await DataSourceFactories.Single(f => f.DataSourceKind == dataSourceKind)
                                                       .InitializeUnreachableDataSource(hostname, nickname, uniqueId);
                }

                if (_dataSources.Where(ds => ds.UniqueId.Equals(dataSource.UniqueId)).Count() == 0)
                {
                    _dataSources.Add(dataSource);
                    _dataSourcesHostnames.Add(dataSource.Hostname);
                    _eventAggregator
                        .GetEvent<AddDataSourceEvent>()
                        .Publish(dataSource);
                }
            }
        }

        public async Task RetryConnectionToUnreachableDataSource(IUnreachableDataSource unreachableDataSource)
        {
            IDataSource dataSource = null;
            var useTLS = false;
            try
            {
                // Kind and TLS choice come from stored settings because the unreachable source's
                // own DataSourceKind is a fixed resource string, not a factory kind.
                DataSourceSettings dataSourceSettings = _dataSourceSettingsManager.LoadSettings(unreachableDataSource.UniqueId).GetAwaiter().GetResult();
                // Captured before initialization so the catch can pick the TLS-specific message;
                // if loading settings throws, it stays false and the plain message is used.
                useTLS = dataSourceSettings.UseTLS;

                dataSource = await DataSourceFactories.Single(f => f.DataSourceKind == dataSourceSettings.DataSourceKind)
                                                             .InitializeDataSource(unreachableDataSource.Hostname, unreachableDataSource.Nickname, dataSourceSettings.UseTLS)
                                                             .TimeoutAfter(READER_TIMEOUT);

                // Exactly one existing entry with this UniqueId, normally the unreachable one
                // being retried, must be present; with none or several, nothing changes and no
                // error is raised.
                if (_dataSources.Where(ds => ds.UniqueId.Equals(dataSource.UniqueId)).Count() == 1)
                {
                    // Listeners are told to collapse the configuration view and to drop the old
                    // source before it leaves the list, and only then are told of the new one.
                    _eventAggregator
                        .GetEvent<ConfigurationViewCollapseEvent>()
                        .Publish(ShowcaseType.Inventory);

                    _eventAggregator
                        .GetEvent<DeleteDataSourceEvent>()
                        .Publish(unreachableDataSource);

                    // The entry found is the old unreachable object, so removing it leaves room
                    // for the live source with the same id.
                    var unreachableDataSourceToBeRemoved = _dataSources.Single(ds => ds.UniqueId.Equals(dataSource.UniqueId));
                    _dataSources.Remove(unreachableDataSourceToBeRemoved);

                    _dataSources.Add(dataSource);
                    _eventAggregator
                        .GetEvent<AddDataSourceEvent>()
                        .Publish(dataSource);
                }
            }
            catch (Exception e)
            {
                if (useTLS)
                {
                    throw new DataSourceException(string.Format(Properties.Resources.DataSourceLifetimeManager_AddTlsReaderError, unreachableDataSource.Hostname), e);
                }
                else
                {
                    throw new DataSourceException(string.Format(Properties.Resources.DataSourceLifetimeManager_AddReaderError, unreachableDataSource.Hostname), e);
                }
            }
        }

        public void DeleteDataSource(IDataSource dataSource)
        {
            // Published first, so subscribers still find the source in DataSources while handling
            // the deletion.
            _eventAggregator
                .GetEvent<DeleteDataSourceEvent>()
                .Publish(dataSource);

            _dataSourcesHostnames.Remove(dataSource.Hostname);
            _dataSources.Remove(dataSource);
            // Stored settings for this id are removed as well, so a later LoadSettings for it no
            // longer finds them.
            _dataSourceSettingsManager.DeleteSettings(dataSource.UniqueId);
        }

        public void ApplicationShutdown()
        {
            foreach (var dataSource in DataSources)
            {
                // DataSource settings might have altered while the app was running
                var dataSourceSettings = _dataSourceSettingsManager.LoadSettings(dataSource.UniqueId).GetAwaiter().GetResult();
                Type dataSourceType = dataSource.GetType();
                string[] showcaseKinds = { "Inventory", "Direction", "Location" };

                foreach (var showcaseKind in showcaseKinds)
                {
                    // Builds names such as IInventoryDataSource and looks them up on the runtime
                    // type, so only showcase interfaces the source actually implements are
                    // touched.
                    var showcaseSourceName = "I" + showcaseKind + "DataSource";
                    var showcaseSourceType = dataSourceType.GetInterface(showcaseSourceName);
                    if (showcaseSourceType != null)
                    {
                        // A showcase kind with no entry in the loaded settings gets a new default
                        // entry from the dictionary.
                        dataSourceSettings.ShowcaseSourceSettings[showcaseKind].IsUserEnabled =
                            (bool)showcaseSourceType.GetProperty("IsUserEnabled").GetValue(dataSource);
                        // StopAsync is invoked through reflection with no arguments for each
                        // implemented showcase.
                        showcaseSourceType.GetMethod("StopAsync").Invoke(dataSource, null);
                    }
                }

                // One save per source, after all of its showcase kinds are updated.
                _dataSourceSettingsManager.SaveSettings(dataSource.UniqueId, dataSourceSettings).GetAwaiter().GetResult();
            }
        }
    }
}
