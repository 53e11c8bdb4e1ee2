/*
 * Keeps a collection of direction data sources, filled and emptied through AddDataSourceEvent and
 * DeleteDataSourceEvent, lets at most one of them be user-enabled at a time, and runs the enabled
 * one. StartAsync picks the enabled source, remembers it and forwards its direction reports
 * through TagReport. StopAsync stops that remembered source and detaches its handlers. A streaming
 * error from the running source is republished as DataSourceExceptionEvent and ends the run. Start
 * and stop are announced on DirectionActionEvent, and EnabledDataSource is recomputed whenever a
 * source's property changes or a source is deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Direction.Events;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Infrastructure;
using Prism.Events;
using Prism.Mvvm;

namespace BrasaZa.Direction
{
    /// <summary>
    ///     Direction manager for <see cref="IDirectionDataSource" /> instances
    /// </summary>
    public class DirectionDataSourceManager : BindableBase, IDirectionDataSourceManager
    {
        #region Private Fields

        /// <summary>
        /// Only a change of this property makes the change handler disable the other sources.
        /// </summary>
        private const string IsEnabledPropertyName = nameof(IDirectionDataSource.IsUserEnabled);
        private readonly IEventAggregator _eventAggregator;
        private IDirectionDataSource _enabledDataSource;
        /// <summary>
        /// Set only by StartAsync; StopAsync reads it to stop and detach that source.
        /// </summary>
        private IDirectionDataSource _startedDataSource;
        private bool _isRunning;

        #endregion

        #region Construction

        public DirectionDataSourceManager(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            DataSources = new ObservableCollection<IDirectionDataSource>();
            // Any add, remove or reset of the collection raises DataSourcesChanged, not only a
            // change in count.
            DataSources.CollectionChanged += (sender, args) => OnDataSourcesCountChanged();
            // The filter admits only IDirectionDataSource instances, so AddDirectionDataSource
            // casts without checking; the false argument keeps only a weak reference to the
            // subscriber.
            eventAggregator.GetEvent<AddDataSourceEvent>().Subscribe(AddDirectionDataSource,
                ThreadOption.PublisherThread, false,
                ds => ds is IDirectionDataSource);
            // Delete events carry any IDataSource, so DeleteDataSource checks the type itself.
            eventAggregator.GetEvent<DeleteDataSourceEvent>().Subscribe(DeleteDataSource);
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Starts the enabled <see cref="IDirectionDataSource" />
        /// </summary>
        public async Task StartAsync()
        {
            // IsRunning and the Start announcement come before the source starts, so they are
            // already set if starting throws.
            IsRunning = true;
            _eventAggregator.GetEvent<DirectionActionEvent>().Publish(DataSourceAction.Start);
            try
            {
                // Because sources are kept to one enabled at a time, this is the single enabled
                // source.
                var dataSource = DataSources.FirstOrDefault(d => d.IsUserEnabled);
                _startedDataSource = dataSource;
                // Handlers are attached before the source starts, so reports raised while starting
                // reach TagReport.
                dataSource.DirectionReport += DataSourceOnDirectionReport;
                dataSource.StreamingError += DataSourceOnStreamingError;
                await dataSource.StartAsync();
            }
            catch (DataSourceException e)
            {
                _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(e);
            }
        }

        /// <summary>
        /// Declared async void because it handles an event; the error is published before stopping,
        /// so listeners see the cause before the Stop announcement.
        /// </summary>
        private async void DataSourceOnStreamingError(object obj, DataSourceException e)
        {
            _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(e);
            await StopAsync();
        }

        /// <summary>
        ///     Stops the enabled <see cref="IDirectionDataSource" />
        /// </summary>
        public async Task StopAsync()
        {
            // The source StartAsync attached to is stopped, whether or not it is still enabled.
            var dataSource = _startedDataSource;
            await dataSource.StopAsync();
            // Detaching after the await lets reports raised while the source shuts down still
            // reach TagReport.
            dataSource.DirectionReport -= DataSourceOnDirectionReport;
            dataSource.StreamingError -= DataSourceOnStreamingError;
            // IsRunning is cleared only once the source has finished stopping.
            IsRunning = false;
            _eventAggregator.GetEvent<DirectionActionEvent>().Publish(DataSourceAction.Stop);
        }

        private void DataSourceOnDirectionReport(object sender, DirectionTagReport e)
        {
            OnTagReport(e);
        }

        #endregion

        #region IDataSourceManager

        /// <inheritdoc />
        public ObservableCollection<IDirectionDataSource> DataSources { get; }

        /// <inheritdoc />
        public List<IDirectionDataSource> EnabledDataSources =>
            DataSources.Where(ds => ds.IsUserEnabled).ToList();

        /// <inheritdoc />
        public IDirectionDataSource EnabledDataSource
        {
            get => _enabledDataSource;
            // SetProperty raises PropertyChanged only when the reference actually changes.
            set => SetProperty(ref _enabledDataSource, value);
        }

        /// <inheritdoc />
        public bool IsRunning
        {
            get => _isRunning;
            set => SetProperty(ref _isRunning, value);
        }

        /// <inheritdoc />
        public event EventHandler<ReaderEvent> ReaderEvent;

        protected virtual void OnReaderEvent(ReaderEvent e)
        {
            ReaderEvent?.Invoke(this, e);
        }

        /// <inheritdoc />
        public event EventHandler<DirectionTagReport> TagReport;

        protected virtual void OnTagReport(DirectionTagReport e)
        {
            TagReport?.Invoke(this, e);
        }

        public event EventHandler<EventArgs> DataSourcesChanged;

        /// <summary>
        /// Queries the collection on every read instead of relying on EnabledDataSource.
        /// </summary>
        public bool HasEnabledDataSources => DataSources.Any(ds => ds.IsUserEnabled);

        protected virtual void OnDataSourcesCountChanged()
        {
            DataSourcesChanged?.Invoke(this, new EventArgs());
        }

        private void DeleteDataSource(IDataSource dataSource)
        {
            // Sources of other kinds are ignored.
            if (!(dataSource is IDirectionDataSource directionDataSource))
                return;

            DataSources.Remove(directionDataSource);
            // Recomputed, so removing another source keeps the enabled one selected.
            EnabledDataSource = DataSources.FirstOrDefault(x => x.IsUserEnabled);
            // Unsubscribing keeps later changes of the removed source from affecting the
            // selection.
            dataSource.PropertyChanged -= DataSourceOnPropertyChanged;
        }

        /// <summary>
        /// Subscribes first, then applies the one-enabled rule before the source joins the
        /// collection: an enabled newcomer is disabled if another source is already enabled,
        /// otherwise it becomes EnabledDataSource. Example: with A enabled, adding an enabled B
        /// leaves B disabled and A selected.
        /// </summary>
        private void AddDirectionDataSource(IDataSource dataSource)
        {
            var directionDataSource = dataSource as IDirectionDataSource;
            directionDataSource.PropertyChanged += DataSourceOnPropertyChanged;

            if (directionDataSource.IsUserEnabled)
            {
                if (DataSources.Any(d => d.IsUserEnabled))
                {
                    directionDataSource.IsUserEnabled = false;
                }
                else
                {
                    directionDataSource.IsUserEnabled = true;
                    EnabledDataSource = directionDataSource;
                }
            }

            // Added last, so DataSourcesChanged fires after the enabled state is settled.
            DataSources.Add(dataSource as IDirectionDataSource);
        }

        private void DataSourceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == IsEnabledPropertyName)
            {
                // Example: A is enabled and the user enables B; A is disabled here, and the line
                // below selects B.
                if (sender is IDirectionDataSource directionDataSource && directionDataSource.IsUserEnabled)
                    //If a data source is enabled, disable all others
                    foreach (var dds in DataSources.Where(dds => dds != directionDataSource && dds.IsUserEnabled))
                        dds.IsUserEnabled = false;
            }

            // Runs for every property change, not only IsUserEnabled, so EnabledDataSource always
            // follows the first enabled source.
            EnabledDataSource = DataSources.FirstOrDefault(x => x.IsUserEnabled);
        }

        #endregion

        #region Remote Reader Management

        /// <summary>
        /// Fixed comma-separated column list with a "// " prefix; the middle columns match
        /// DirectionTagReport's properties.
        /// </summary>
        public string GetFieldHeader()
        {
            return
                "// HostTimestamp, EPC, ReportType, FirstSeenSector, FirstSeenTimestamp, LastSeenSector, LastSeenTimestamp, Hostname";
        }

        public string GetConfigurationHeader()
        {
            // Needs EnabledDataSource to be set; the source supplies the column text.
            return "// " + EnabledDataSource.GetCommaSeparatedDirectionConfigurationHeader();
        }

        #endregion
    }
}
