/*
 * Collects tag-memory data sources as they are announced or deleted through the event aggregator,
 * and keeps only one of them user-enabled, exposed as EnabledDataSource. StartAsync subscribes to
 * that source's result and error events, then launches a read or a write according to its
 * configuration. Results are re-raised as TagReport, and a streaming error is published and then
 * followed by StopAsync. StopAsync must come after a StartAsync that found an enabled source,
 * because it works on the source recorded there.
 */
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Interfaces;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace BrasaZa.TagMemory
{
    public class TagMemoryDataSourceManager : BindableBase, ITagMemoryDataSourceManager, IDataSourceManager<ITagMemoryDataSource, TagOperationResult>
    {
        /// <summary>
        /// Used both to subscribe to add and delete events and to publish DataSourceExceptionEvent.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Null when no source is user-enabled; recomputed after each data source property change
        /// and each deletion.
        /// </summary>
        private ITagMemoryDataSource _enabledDataSource;
        /// <summary>
        /// Set only when StartAsync finds an enabled source; StopAsync dereferences it, so it needs
        /// that start first.
        /// </summary>
        private ITagMemoryDataSource _startedDataSource;
        private bool _isRunning;

        public TagMemoryDataSourceManager(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            // Initialize data sources collection.
            DataSources = new ObservableCollection<ITagMemoryDataSource>();

            // Event handler for handling adding and removing data sources.
            DataSources.CollectionChanged += (sender, args) => { OnDataSourcesCountChanged(); };

            // The filter passes only ITagMemoryDataSource instances, so the cast in
            // AddTagMemoryDataSource holds; false keeps only a weak reference to this subscriber,
            // and the handler runs on the publishing thread.
            eventAggregator.GetEvent<AddDataSourceEvent>().Subscribe(AddTagMemoryDataSource, ThreadOption.PublisherThread,
                false, ds => ds is ITagMemoryDataSource);
            // Unfiltered, so DeleteDataSource checks the type itself.
            eventAggregator.GetEvent<DeleteDataSourceEvent>().Subscribe(DeleteDataSource);
        }

        /// <summary>
        /// Compared with PropertyChangedEventArgs.PropertyName, so it must equal the data source
        /// property name exactly.
        /// </summary>
        private const string IsEnabledPropertyName = "IsUserEnabled";

        public ObservableCollection<ITagMemoryDataSource> DataSources { get; }

        public List<ITagMemoryDataSource> EnabledDataSources => DataSources.Where(ds => ds.IsUserEnabled).ToList();

        public ITagMemoryDataSource EnabledDataSource
        {
            get { return _enabledDataSource; }
            set { SetProperty(ref _enabledDataSource, value); }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetProperty(ref _isRunning, value); }
        }

        public bool HasEnabledDataSources => DataSources.Any(ds => ds.IsUserEnabled);

        public async Task StartAsync()
        {
            // Set before anything else and not cleared here, so it stays true when no source is
            // enabled or a DataSourceException is caught; only StopAsync resets it.
            IsRunning = true;

            try
            {
                if (EnabledDataSource != null)
                {
                    // Recorded before subscribing so StopAsync detaches from this same source even
                    // if another one is enabled in the meantime.
                    _startedDataSource = EnabledDataSource;
                    // Associate the operation result handler with the enabled data source.
                    EnabledDataSource.TagOperationResult += DataSourceOnTagOperationResult;
                    EnabledDataSource.StreamingError += DataSourceOnStreamingError;

                    // Start operation according to configuration of enabled data source specified by the user.
                    if (EnabledDataSource.TagMemoryAccessConfiguration.OperationType.Equals(TagOperationType.Read))
                    {
                        await EnabledDataSource.StartReadOperationAsync();
                    }
                    else if (EnabledDataSource.TagMemoryAccessConfiguration.OperationType.Equals(
                        TagOperationType.Write))
                    {
                        await EnabledDataSource.StartWriteOperationAsync();
                    }
                }
            }
            catch (DataSourceException exception)
            {
                // Only DataSourceException is caught and published instead of thrown; the handlers
                // attached above stay attached.
                _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(exception);
            }
        }

        public async Task StopAsync()
        {
            // The source StartAsync attached to is stopped, whether or not it is still enabled.
            var dataSource = _startedDataSource;
            // Awaited before unsubscribing, so results or errors raised while stopping still reach
            // the handlers.
            await dataSource.StopAsync();
            dataSource.TagOperationResult -= DataSourceOnTagOperationResult;
            dataSource.StreamingError -= DataSourceOnStreamingError;
            IsRunning = false;
        }

        private void AddTagMemoryDataSource(IDataSource dataSource)
        {
            var tagMemoryDataSource = (ITagMemoryDataSource) dataSource;

            // Subscribe to handle the property change event of a data source.
            tagMemoryDataSource.PropertyChanged += DataSourceOnPropertyChanged;

            // Ensure there is only one and only enabled data source.
            if (tagMemoryDataSource.IsUserEnabled)
            {
                // Checked before the Add below, so the incoming source does not count itself; with
                // A enabled, adding an enabled B turns B off and A stays selected.
                if (DataSources.Any(d => d.IsUserEnabled))
                {
                    tagMemoryDataSource.IsUserEnabled = false;
                }
                else
                {
                    tagMemoryDataSource.IsUserEnabled = true;
                    // A source added disabled leaves EnabledDataSource unchanged.
                    EnabledDataSource = tagMemoryDataSource;
                }
            }

            DataSources.Add(tagMemoryDataSource);
        }

        private void DeleteDataSource(IDataSource dataSource)
        {
            if (!(dataSource is ITagMemoryDataSource tagMemoryDataSource)) return;
            DataSources.Remove(tagMemoryDataSource);

            // Recomputed, so removing another source keeps the enabled one selected.
            EnabledDataSource = DataSources.FirstOrDefault(x => x.IsUserEnabled);

            // Unhooked after removal so the deleted source no longer drives the selection.
            tagMemoryDataSource.PropertyChanged -= DataSourceOnPropertyChanged;
        }

        public string GetFieldHeader()
        {
            return null;
        }

        public string GetConfigurationHeader()
        {
            return null;
        }

        public event EventHandler<TagOperationResult> TagReport;

        protected virtual void OnTagReport(TagOperationResult e)
        {
            var handler = TagReport;
            handler?.Invoke(this, e);
        }

        private void DataSourceOnTagOperationResult(object sender, TagOperationResult e)
        {
            OnTagReport(e);
        }

        public event EventHandler<ReaderEvent> ReaderEvent;

        protected virtual void OnTagEvent(ReaderEvent e)
        {
            var handler = ReaderEvent;
            handler?.Invoke(this, e);
        }

        public event EventHandler<EventArgs> DataSourcesChanged;

        /// <summary>
        /// Called for every CollectionChanged action, not only adds and removes, and always with
        /// empty EventArgs.
        /// </summary>
        protected virtual void OnDataSourcesCountChanged()
        {
            var handler = DataSourcesChanged;
            handler?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// When B reports IsUserEnabled true while A is also enabled, A is set false and
        /// EnabledDataSource becomes B; any other property change only recomputes the selection.
        /// </summary>
        private void DataSourceOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == IsEnabledPropertyName)
            {
                if (sender is ITagMemoryDataSource tagMemoryDataSource && tagMemoryDataSource.IsUserEnabled)
                    foreach (var dds in DataSources.Where(dds => !ReferenceEquals(dds, tagMemoryDataSource) && dds.IsUserEnabled))
                    {
                        dds.IsUserEnabled = false;
                    }
            }

            // The first enabled source in collection order, or null if none.
            EnabledDataSource = DataSources.FirstOrDefault(x => x.IsUserEnabled);
        }

        /// <summary>
        /// Being async void, a failure in StopAsync cannot reach the source that raised the error;
        /// the error is published before stopping, and the source stopped is the one StartAsync
        /// recorded.
        /// </summary>
        private async void DataSourceOnStreamingError(object sender, DataSourceException e)
        {
            _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(e);
            await StopAsync();
        }
    }
}
