/*
 * Host view model that drives a showcase session through aggregator events. The Start and Stop
 * commands only publish requests, and state changes only when approval, denial, finished or
 * exception events arrive. It follows the active showcase through ShowcaseActiveEvent and rewires
 * itself to that screen's data source manager to learn whether any sources are enabled, which
 * gates Start. IsRunning and the stopwatch change together. Every change that affects a command's
 * availability calls RaiseCommandExecuteChanged so that bound buttons refresh.
 */
using System;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.TagLogging.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using BrasaZa.Showcases.Events;
using BrasaZa.UI.Infrastructure.Events;
using System.Windows;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.Showcases.Wpf.ViewModels.Interfaces;
using BrasaZa.Showcases.Interfaces;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.Showcases.Wpf.Properties;

namespace BrasaZa.Showcases.Wpf.ViewModels
{
    public class ShowcaseHostViewModel : BindableBase, IShowcaseHostViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IShowcaseViewManager _showcaseViewManager;
        private readonly ITagLogManager _tagLogManager;
        private readonly ISettingsManager _settingsManager;

        private ITagLogger _tagLogger;
        private IDataSourceManager _dataSourceManager;
        private bool _hasDataSources;
        private bool _isRunning;
        private bool _showSettingsButton;
        private string _activeShowcase;
        /// <summary>
        /// Bound row height: zero while the window is maximized, automatic otherwise.
        /// </summary>
        private GridLength _menuRowHeight;

        public DelegateCommand StartCommand { get; set; }
        public DelegateCommand StopCommand { get; set; }
        public DelegateCommand ToConfigCommand { get; set; }

        public ISessionStopwatch SessionStopwatch { get; }

        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                SetProperty(ref _isRunning, value);
                // Every IsRunning change refreshes all three commands, since each of their
                // CanExecute checks reads it.
                RaiseCommandExecuteChanged();
            }
        }

        public bool ShowSettingsButton
        {
            get { return _showSettingsButton; }
            private set { SetProperty(ref _showSettingsButton, value); }
        }

        public string ActiveShowcase
        {
            get { return _activeShowcase; }
            set { SetProperty(ref _activeShowcase, value); }
        }

        public GridLength MenuRowHeight
        {
            get { return _menuRowHeight; }
            set { SetProperty(ref _menuRowHeight, value); }
        }

        public ShowcaseHostViewModel(IEventAggregator eventAggregator,
            IShowcaseViewManager showcaseViewManager,
            ISessionStopwatch sessionStopwatch,
            ITagLogManager tagLogManager,
            ISettingsManager settingsManager)
        {
            _eventAggregator = eventAggregator;
            _showcaseViewManager = showcaseViewManager;
            _tagLogManager = tagLogManager;
            _settingsManager = settingsManager;
            SessionStopwatch = sessionStopwatch;

            StartCommand = new DelegateCommand(Start, CanStart);
            StopCommand = new DelegateCommand(Stop, CanStop);
            ToConfigCommand = new DelegateCommand(Config, CanConfig);

            eventAggregator.GetEvent<ShowcaseActiveEvent>().Subscribe(ShowcaseActive);
            eventAggregator.GetEvent<EnabledReadersChangedEvent>().Subscribe(OnEnabledReadersChanged);
            eventAggregator.GetEvent<DataSourceExceptionEvent>().Subscribe(DataSourceExceptionThrown);
            eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Subscribe(() =>
            {
                // The guard makes a finished event while nothing runs a no-op, for example the one
                // published after a denied start.
                if (IsRunning)
                {
                    SessionStopwatch.Stop();
                    IsRunning = false;
                }
            });
            // Both this event and start approval set IsRunning and start the stopwatch. If both
            // arrive, the later one restarts the stopwatch's start time.
            eventAggregator.GetEvent<ShowcaseStartFinishedEvent>().Subscribe(() =>
            {
                IsRunning = true;
                SessionStopwatch.Start();
            });

            eventAggregator.GetEvent<MaximizeWindowEvent>().Subscribe((isWindowMaximized) =>
            {
                MenuRowHeight = isWindowMaximized
                    ? new GridLength(0)
                    : GridLength.Auto;
            });

            eventAggregator.GetEvent<ShowcaseStartApprovedEvent>().Subscribe(OnShowcaseStartApproved);
            eventAggregator.GetEvent<ShowcaseStartApprovedEventWithWarning>().Subscribe(OnShowcaseStartApprovedWithWarning);
            eventAggregator.GetEvent<ShowcaseStartDeniedEvent>().Subscribe(OnShowcaseStartDenied);
        }

        private void ShowcaseActive(ActiveShowcase activeShowcase)
        {
            // Detaches from the previous screen's manager first, so only the active manager
            // updates _hasDataSources.
            if (_dataSourceManager != null)
            {
                _dataSourceManager.DataSourcesChanged -= OnDataSourceManagerOnDataSourcesChanged;
            }
            _dataSourceManager = activeShowcase.DataSourceManager;
            _dataSourceManager.DataSourcesChanged += OnDataSourceManagerOnDataSourcesChanged;
            // Seeds the flag from the new manager. After this, DataSourcesChanged and
            // EnabledReadersChanged keep it current.
            _hasDataSources = _dataSourceManager.HasEnabledDataSources;
            ActiveShowcase = activeShowcase.ShowcaseName;
            ShowSettingsButton = _showcaseViewManager.ShowcaseHasSettingsView(ActiveShowcase);
            // Switching showcase zeroes the displayed session time.
            SessionStopwatch.Reset();

            RaiseCommandExecuteChanged();
        }

        private void Start()
        {
            _eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Publish();
        }

        private bool CanStart()
        {
            // Start also stays disabled when the active showcase's name equals the localized tag
            // memory access title.
            return !IsRunning && _hasDataSources && 
                ActiveShowcase != Resources.ShowcaseHostView_TagMemoryAccess;
        }

        private void Stop()
        {
            _eventAggregator.GetEvent<ShowcaseStopRequestedEvent>().Publish();
        }

        private bool CanStop()
        {
            return IsRunning;
        }

        private void Config()
        {
            _showcaseViewManager.NavigateToShowcaseSettingsView(ActiveShowcase);
        }

        private bool CanConfig()
        {
            return !IsRunning && _showcaseViewManager.ShowcaseHasSettingsView(ActiveShowcase);
        }

        private void OnEnabledReadersChanged()
        {
            // Null-safe because this event can arrive before any showcase is active. In that case
            // the flag becomes false and Start stays disabled.
            _hasDataSources = _dataSourceManager?.HasEnabledDataSources ?? false;
            RaiseCommandExecuteChanged();
        }

        private void DataSourceExceptionThrown(DataSourceException obj)
        {
            if (IsRunning)
            {
                // A data source failure while running goes through the same stop request as the
                // Stop button. When not running, for example after a failed start, only the
                // stopwatch display is zeroed.
                StopCommand.Execute();
            }
            else
            {
                SessionStopwatch.Reset();
            }
        }

        private void OnDataSourceManagerOnDataSourcesChanged(object sender, EventArgs args)
        {
            // No null check is needed, because this handler is attached only to a non-null manager
            // in ShowcaseActive.
            _hasDataSources = _dataSourceManager.HasEnabledDataSources;
            RaiseCommandExecuteChanged();
        }

        private void RaiseCommandExecuteChanged()
        {
            StartCommand.RaiseCanExecuteChanged();
            StopCommand.RaiseCanExecuteChanged();
            ToConfigCommand.RaiseCanExecuteChanged();
        }

        private void OnShowcaseStartApprovedWithWarning(string msg)
        {
            OnShowcaseStartApproved();
            // The session is marked running first. The modal message box then blocks the UI thread
            // until it is dismissed.
            MessageBox.Show(msg);
        }

        private void OnShowcaseStartApproved()
        {
            SessionStopwatch.Start();
            IsRunning = true;
        }

        private void OnShowcaseStartDenied(string reasonForDenial)
        {
            MessageBox.Show(reasonForDenial, "Error");
            // Announces that the denied start has ended. This class's own handler does nothing
            // then, because IsRunning is still false.
            _eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Publish();
        }
    }

    /// <summary>
    /// Design-time data context with the same members and no behavior. Every property keeps its
    /// default value.
    /// </summary>
    public class ShowcaseHostViewModelDesigner : IShowcaseHostViewModel
    {
        public DelegateCommand StartCommand { get; set; }
        public DelegateCommand StopCommand { get; set; }
        public DelegateCommand ToConfigCommand { get; set; }
        public bool ShowSettingsButton { get; }
        public bool IsRunning { get; }
        public string ActiveShowcase { get; set; }
        public ISessionStopwatch SessionStopwatch { get; }
    }

}
