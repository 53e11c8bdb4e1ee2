/*
 * Keeps a collection of location data sources fed by aggregator add and delete events, starts and
 * stops the user-enabled ones as a group, and re-raises their tag and diagnostics events as
 * manager events. StartAsync records the sources it starts and subscribes to them; StopAsync stops
 * and unsubscribes exactly that record. A streaming error from any started source is published on
 * the aggregator and then stops the whole group.
 */
using BrasaZa.Location.Events;
using BrasaZa.Location.Interfaces;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Location
{
    public class LocationDataSourceManager : BindableBase, ILocationDataSourceManager
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Filled by StartAsync; StopAsync works from this list, not from the current enabled set.
        /// </summary>
        private readonly List<ILocationDataSource> _startedDataSources = new List<ILocationDataSource>();

        #endregion

        #region Properties

        public ObservableCollection<ILocationDataSource> DataSources { get; }
        public bool IsRunning { get; private set; }

        public List<ILocationDataSource> EnabledDataSources => DataSources.Where(ds => ds.IsUserEnabled).ToList();

        public bool HasEnabledDataSources => DataSources.Any(ds => ds.IsUserEnabled);

        #endregion

        public LocationDataSourceManager(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            DataSources = new ObservableCollection<ILocationDataSource>();
            // Any add or remove raises DataSourcesChanged.
            DataSources.CollectionChanged += (sender, args) => { OnDataSourcesCountChanged(); };

            //Subscribe the LocationDataSourceManager to the data source additions and deletions 
            eventAggregator
                .GetEvent<AddDataSourceEvent>()
                .Subscribe(AddLocationDataSource, ThreadOption.PublisherThread, false, ds => ds is ILocationDataSource);

            eventAggregator
                .GetEvent<DeleteDataSourceEvent>()
                .Subscribe(DeleteDataSource);
        }

        private void AddLocationDataSource(IDataSource dataSource)
        {
            // The subscription filter admits only ILocationDataSource instances, so the cast does
            // not yield null; a repeated add stores the source twice.
            DataSources.Add(dataSource as ILocationDataSource);
        }

        private void DeleteDataSource(IDataSource dataSource)
        {
            if (dataSource is ILocationDataSource locationDataSource)
            {
                DataSources.Remove(locationDataSource);
            }
        }

        public async Task StartAsync()
        {
            IsRunning = true;
            _eventAggregator.GetEvent<LocationActionEvent>().Publish(Infrastructure.DataSourceAction.Start);
            //Call StartAsync on all data sources
            var startTasks = new List<Task>(EnabledDataSources.Count);
            _startedDataSources.Clear();
            foreach (var dataSource in EnabledDataSources)
            {
                _startedDataSources.Add(dataSource);
                // Handlers are attached before the source starts, so reports raised during startup
                // are forwarded; the sources start in parallel on pool threads.
                startTasks.Add(Task.Run(async () =>
                {
                    dataSource.LocationReport += DataSourceOnLocationReport;
                    dataSource.LocationDiagnosticsReport += DataSourceOnLocationDiagnosticsReport;
                    dataSource.StreamingError += DataSourceOnStreamingError;
                    await dataSource.StartAsync();
                }));
            }

            // If any start fails, WhenAll rethrows once all tasks finish, leaving IsRunning true.
            await Task.WhenAll(startTasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Readers are stopped one after another. Only the readers started by the last StartAsync
        /// are stopped and unsubscribed, whether or not they are still enabled.
        /// </summary>
        public async Task StopAsync()
        {
            // Iterates a copy so a concurrent StartAsync clearing the list cannot break the loop;
            // each source is stopped before its handlers are removed, so reports sent while
            // stopping are still forwarded.
            foreach (var dataSource in _startedDataSources.ToList())
            {
                await dataSource.StopAsync();
                dataSource.LocationReport -= DataSourceOnLocationReport;
                dataSource.LocationDiagnosticsReport -= DataSourceOnLocationDiagnosticsReport;
                dataSource.StreamingError -= DataSourceOnStreamingError;
            }

            // The list is kept, so a repeated StopAsync stops the same sources again.
            IsRunning = false;
            _eventAggregator.GetEvent<LocationActionEvent>().Publish(Infrastructure.DataSourceAction.Stop);
        }

        public event EventHandler<LocationTagReport> TagReport;


        protected virtual void OnTagReport(LocationTagReport e)
        {
            // The sender becomes the manager; the origin is the data source given to the report's
            // TagReport base.
            TagReport?.Invoke(this, e);
        }

        private void DataSourceOnLocationDiagnosticsReport(object sender, LocationDiagnosticsReport e)
        {
            DiagnosticsReport?.Invoke(sender, e);
        }

        public event EventHandler<LocationDiagnosticsReport> DiagnosticsReport;


        private void DataSourceOnLocationReport(object sender, LocationTagReport e)
        {
            OnTagReport(e);
        }


        public event EventHandler<DataSources.ReaderEvent> ReaderEvent;

        protected void OnReaderEvent(DataSources.ReaderEvent e)
        {
            ReaderEvent?.Invoke(this, e);
        }

        private void DataSourceOnReaderEvent(object sender, DataSources.ReaderEvent e)
        {
            OnReaderEvent(e);
        }


        public event EventHandler<EventArgs> DataSourcesChanged;


        protected virtual void OnDataSourcesCountChanged()
        {
            DataSourcesChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Runs as async void on the failing source's thread; the error is published first, then
        /// every started source is stopped.
        /// </summary>
        private async void DataSourceOnStreamingError(object obj, DataSources.DataSourceException e)
        {
            //Pass the error to main view model via event aggregator
            _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(e);
            //Stop the data source manager since one of the reader streams has failed
            await StopAsync();
        }

        public string GetFieldHeader()
        {
            // Ten fixed column names, prefixed with "// " like the configuration lines.
            return "// Hostname, Timestamp, HostTimestamp, ReportType, Epc," +
                    "LocationXCentimeter, LocationYCentimeter, ReadCount, Data, PeakRssiInDbm";
        }

        public string GetConfigurationHeader()
        {
            var sb = new StringBuilder();
            // AppendLine ends each line with Environment.NewLine and the last two characters are
            // then cut: sources A and B on Windows give "// A\r\n// B\r\n", trimmed to "// A\r\n//
            // B"; with no enabled sources the result is an empty string.
            foreach (ILocationDataSource ds in EnabledDataSources)
            {
                //Add each ds configuration too the header
                sb.AppendLine("// " + ds.GetCommaSeparatedLocationConfigurationHeader());
            }

            //Remove last new line
            if (sb.Length >= 2)
                sb.Remove(sb.Length - 2, 2);

            return sb.ToString();
        }
    }
}
