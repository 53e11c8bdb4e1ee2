/*
 * Keeps the inventory readers in an observable list that changes through Prism add and delete
 * events, and runs them as a group. StartAsync records the enabled sources, hooks their events and
 * starts each one on the thread pool. StopAsync stops and detaches the same recorded sources.
 * While the sources run, their tag reports and reader events are re-raised from the manager. A
 * streaming error is published through the event aggregator and triggers a full stop. IsRunning
 * and the Start and Stop InventoryActionEvent messages bracket these runs.
 */
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory.Events;
using BrasaZa.Inventory.Interfaces;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BrasaZa.Infrastructure;

namespace BrasaZa.Inventory
{
    public class InventoryDataSourceManager : BindableBase, IInventoryDataSourceManager
    {
        private readonly IEventAggregator _eventAggregator;

        public ObservableCollection<IInventoryDataSource> DataSources { get; }

        /// <summary>
        /// Each read builds a new filtered list, so the set of sources can change between two
        /// reads.
        /// </summary>
        public List<IInventoryDataSource> EnabledDataSources => DataSources.Where(ds => ds.IsUserEnabled).ToList();
        public bool IsRunning { get; private set; } = false;

        /// <summary>
        /// Filled by StartAsync and read by StopAsync, so a stop affects exactly the sources the
        /// last start touched. Only StartAsync clears it, so calling StopAsync twice stops the same
        /// sources twice.
        /// </summary>
        private readonly List<IInventoryDataSource> _startedDataSources = new List<IInventoryDataSource>();

        public bool HasEnabledDataSources => this.DataSources.Any(ds => ds.IsUserEnabled);

        public InventoryDataSourceManager(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            DataSources = new ObservableCollection<IInventoryDataSource>();

            // Each add or remove in the collection raises DataSourcesChanged.
            DataSources.CollectionChanged += (sender, args) => OnDataSourcesCountChanged();

            // The filter lets only IInventoryDataSource payloads reach the handler. The handler
            // runs on the publisher's thread, and with keepSubscriberReferenceAlive set to false
            // Prism holds the manager only weakly.
            eventAggregator.GetEvent<AddDataSourceEvent>()
                .Subscribe(AddInventoryDataSource, ThreadOption.PublisherThread, false, ds => ds is IInventoryDataSource);

            // With the default subscription the handler runs on the publisher's thread and Prism
            // holds the manager only weakly. The type check inside the handler ignores sources of
            // other kinds.
            eventAggregator.GetEvent<DeleteDataSourceEvent>()
                .Subscribe(DeleteDataSource);
        }

        /// <summary>
        /// IsRunning is set and Start is published before any source has actually started.
        /// </summary>
        public async Task StartAsync()
        {
            this.IsRunning = true;
            this._eventAggregator.GetEvent<InventoryActionEvent>().Publish(DataSourceAction.Start);
            var taskList = new List<Task>(EnabledDataSources.Count);
            // Clearing the list here drops the sources recorded by any earlier start before the
            // new set is recorded.
            _startedDataSources.Clear();
            foreach (var dataSource in EnabledDataSources)
            {
                _startedDataSources.Add(dataSource);
                // Each source's handlers are attached inside its own task just before it starts,
                // so reports cannot arrive before the manager is listening.
                taskList.Add(Task.Run(async () =>
                {
                    dataSource.InventoryReport += DataSourceOnInventoryReport;
                    dataSource.StreamingError += DataSourceOnStreamingError;
                    dataSource.InventoryReaderEvent += DataSourceOnReaderEvent;
                    await dataSource.StartAsync();
                }));
            }

            // If any source's StartAsync throws, the exception surfaces here after all the tasks
            // have finished. IsRunning stays true in that case.
            await Task.WhenAll(taskList).ConfigureAwait(false);
        }

        /// <summary>
        /// Handles an error reported by any started source: the exception is published through the
        /// aggregator first, then every started source is stopped.
        /// </summary>
        private async void DataSourceOnStreamingError(object obj, DataSourceException e)
        {
            _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(e);
            await StopAsync();
        }

        public  event EventHandler<InventoryTagReport> TagReport;

        protected virtual void OnTagReport(InventoryTagReport e)
        {
            TagReport?.Invoke(this, e);
        }

        private void DataSourceOnInventoryReport(object sender, InventoryTagReport e)
        {
            OnTagReport(e);
        }

        /// <summary>
        /// Re-raises each source's InventoryReaderEvent under the base ReaderEvent type, with the
        /// manager as the sender.
        /// </summary>
        public event EventHandler<ReaderEvent> ReaderEvent;
        private void DataSourceOnReaderEvent(object sender, InventoryReaderEvent readerEvent)
        {
            ReaderEvent?.Invoke(this, readerEvent);
        }

        /// <summary>
        /// Sources are stopped one after another, each awaited in turn. IsRunning is cleared and
        /// Stop is published only after the last source has been detached.
        /// </summary>
        public async Task StopAsync()
        {
            // Sources started by the last StartAsync are stopped and detached, whether or not they
            // are still enabled. Handlers are removed after each stop completes.
            foreach (var dataSource in _startedDataSources.ToList())
            {
                await dataSource.StopAsync();
                dataSource.InventoryReport -= DataSourceOnInventoryReport;
                dataSource.StreamingError -= DataSourceOnStreamingError;
                dataSource.InventoryReaderEvent -= DataSourceOnReaderEvent;
            }
            this.IsRunning = false;
            _eventAggregator.GetEvent<InventoryActionEvent>().Publish(DataSourceAction.Stop);
        }

        private void AddInventoryDataSource(IDataSource dataSource)
        {
            // The subscription filter only lets inventory sources through, so the cast yields a
            // non-null reader.
            var inventoryReader = dataSource as IInventoryDataSource;
            this.DataSources.Add(inventoryReader);
        }

        private void DeleteDataSource(IDataSource dataSource)
        {
            if (dataSource is IInventoryDataSource inventoryReader)
            {
                // Remove does nothing when the reader is not in the collection, so a repeated
                // delete has no effect.
                this.DataSources.Remove(inventoryReader);
            }
        }

        public string GetFieldHeader()
        {
            // A fixed comment line naming the columns of each tag record, in the same order as the
            // fields of InventoryTagReport.
            return "// Timestamp, EPC, Antenna, RSSI, Frequency, Hostname, PhaseAngle, DopplerFrequency";
        }

        public string GetConfigurationHeader()
        {
            var result = new StringBuilder();
            foreach (var ds in this.EnabledDataSources)
            {
                result.AppendLine("// " +ds.GetCommaSeparatedInventoryConfigurationHeader());
            }
            // Removes the two-character line break AppendLine leaves after the last line. For
            // example, with CRLF line breaks and sources "a" and "b", the result is "// a\r\n//
            // b". With no enabled sources the result is an empty string.
            if (result.Length >= 2)
            {
                result.Remove(result.Length-2,2);
            }
            return result.ToString();
        }

        public event EventHandler<EventArgs> DataSourcesChanged;
        protected virtual void OnDataSourcesCountChanged()
        {
            DataSourcesChanged?.Invoke(this, new EventArgs());
        }
    }
}
