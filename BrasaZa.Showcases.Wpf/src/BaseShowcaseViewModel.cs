/*
 * Base view model for a showcase screen that, while it is the screen navigated to, starts and
 * stops a data source manager in answer to aggregator events. It forwards the manager's tag
 * reports and reader events to the subclass and to the current tag logger. Navigating in sets
 * _isActiveShowcase and publishes a ShowcaseActiveEvent naming the screen and its manager.
 * Navigating away clears the flag, so start and stop events reaching inactive screens are ignored.
 * StartAsync attaches the two handlers before starting the manager, and StopAsync detaches them
 * after stopping it. Each start therefore needs a matching stop, or the handlers are attached
 * twice.
 */
using System;
using System.Threading.Tasks;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using BrasaZa.Showcases.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.Showcases.Wpf.Properties;

namespace BrasaZa.Showcases.Wpf
{
    public abstract class BaseShowcaseViewModel<TDataSourceManager, TDataSource, TTagReport>
        : BindableBase, INavigationAware
        where TDataSourceManager : IDataSourceManager<TDataSource, TTagReport>
        where TDataSource : IDataSource
        where TTagReport : TagReport
    {
        protected readonly TDataSourceManager DataSourceManager;
        protected readonly IEventAggregator EventAggregator;
        protected readonly IRegionManager RegionManager;
        private readonly IDispatcherWrapper _dispatcherWrapper;
        private readonly ITagLogManager _tagLogManager;

        /// <summary>
        /// Set by OnNavigatedTo and cleared by OnNavigatedFrom. Every live screen subscribes to the
        /// same aggregator events, so this flag decides which one reacts to start and stop.
        /// </summary>
        protected bool _isActiveShowcase;
        /// <summary>
        /// Reset to false at each start and set to true when the manager's StartAsync throws.
        /// </summary>
        protected bool _dataSourceErrorStatus;

        protected abstract string ShowcaseName { get; }
        public abstract bool IsNavigationTarget(NavigationContext navigationContext);
        protected abstract void TagReceivedReport(TTagReport tagReport);

        /// <summary>
        /// When true, which is the default, tag reports reach TagReceivedReport through the
        /// dispatcher. A subclass can set it to false to handle them on the thread that raised
        /// them. Reader events always go through the dispatcher.
        /// </summary>
        protected bool _invokeOnUIThread = true;

        protected BaseShowcaseViewModel(TDataSourceManager dataSourceManager,
                                        IEventAggregator eventAggregator,
                                        IRegionManager regionManager,
                                        IDispatcherWrapper dispatcherWrapper,
                                        ITagLogManager tagLogManager)
        {
            DataSourceManager = dataSourceManager;
            EventAggregator = eventAggregator;
            RegionManager = regionManager;
            _dispatcherWrapper = dispatcherWrapper;
            _tagLogManager = tagLogManager;

            // The warning text is ignored here, so both kinds of approval start the active screen.
            // Stop requests go straight to InternalStop.
            eventAggregator.GetEvent<ShowcaseStartApprovedEvent>().Subscribe(() => { InternalStartAsync(); });
            eventAggregator.GetEvent<ShowcaseStartApprovedEventWithWarning>().Subscribe((string warningMsg) => { InternalStartAsync(); });
            eventAggregator.GetEvent<ShowcaseStopRequestedEvent>().Subscribe(InternalStop);
        }

        /// <summary>
        /// It is async void because it serves as an aggregator callback that cannot be awaited by
        /// its caller.
        /// </summary>
        private async void InternalStartAsync()
        {
            if (_isActiveShowcase)
            {   
                await StartAsync();
            }
        }

        /// <summary>
        /// Starts the session log the screen has configured, then the readers with this screen's
        /// handlers attached. A failure is published and marked in _dataSourceErrorStatus; the
        /// host then stops the session.
        /// </summary>
        protected virtual async Task StartAsync()
        {
            _dataSourceErrorStatus = false;
            _tagLogManager.CurrentLogger?.StartLog();
            // The handlers are attached before the manager starts, so reports raised during
            // startup already reach this screen. They stay attached if the start fails and are
            // removed only by StopAsync.
            DataSourceManager.TagReport += DataSourceManagerOnTagReport;
            DataSourceManager.ReaderEvent += DataSourceManagerOnReaderEvent;
            try
            {
                await DataSourceManager.StartAsync();
            }
            catch (Exception e)
            {
                _dataSourceErrorStatus = true;
                // A DataSourceException is published unchanged. Any other exception is wrapped,
                // with the localized failure message put before its text and the original kept as
                // the inner exception, e.g. "<message> Port busy".
                EventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(e as DataSourceException ??
                    new DataSourceException($"{Resources.ShowcaseHostViewModel_FailedToStartShowcaseExceptionMessage} {e.Message}", e));
            }
        }

        /// <summary>
        /// The manager is stopped before the handlers are detached, so reports raised while it
        /// shuts down are still shown and logged. The session log is ended last.
        /// </summary>
        protected virtual async Task StopAsync()
        {
            await DataSourceManager.StopAsync();
            DataSourceManager.TagReport -= DataSourceManagerOnTagReport;
            DataSourceManager.ReaderEvent -= DataSourceManagerOnReaderEvent;
            _tagLogManager.CurrentLogger?.StopLog();
        }

        private async void InternalStop()
        {
            if (_isActiveShowcase)
            {
                await StopAsync();
            }
        }

        /// <summary>
        /// The tag logger is called on the raising thread right after the handler is queued or run.
        /// With dispatching on, the log entry can therefore come before the screen update.
        /// </summary>
        private void DataSourceManagerOnTagReport(object sender, TTagReport tagReport)
        {
            if (_invokeOnUIThread)
            {
                _dispatcherWrapper.BeginInvoke(() => { TagReceivedReport(tagReport); });
            }
            else
            {
                TagReceivedReport(tagReport);
            }
            _tagLogManager.CurrentLogger?.Log(tagReport);
        }

        /// <summary>
        /// Does nothing by default. Subclasses override it to react to reader events, and it is
        /// always called through the dispatcher.
        /// </summary>
        protected virtual void ReaderEventReceived(ReaderEvent readerEvent)
        {
        }

        private void DataSourceManagerOnReaderEvent(object sender, ReaderEvent e)
        {
            _dispatcherWrapper.BeginInvoke(() => { ReaderEventReceived(e); });
            _tagLogManager.CurrentLogger?.LogEvent(e);
        }

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            _isActiveShowcase = true;
            // TDataSourceManager must also implement the non-generic IDataSourceManager, or this
            // cast throws. The host view model uses this event to follow the active screen and its
            // manager.
            EventAggregator.GetEvent<ShowcaseActiveEvent>().Publish(new ActiveShowcase
            {
                ShowcaseName = ShowcaseName,
                DataSourceManager = (IDataSourceManager)DataSourceManager,
                DataSourceFeedType = typeof(TDataSource),
            });
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _isActiveShowcase = false;
        }
    }
}
