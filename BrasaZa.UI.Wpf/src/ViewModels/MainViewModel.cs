/*
 * Drives the main window. It builds four menus (showcases, settings, readers and tags-of-interest
 * lists) and turns menu choices into Prism navigation of the content region. It also shows errors
 * and update news through interaction requests. The reader and tags-of-interest menus are copies
 * made at construction, then kept in step by add and delete events from the event aggregator.
 * Showcase start, stop and activation events only update bound state. The showcase, reader,
 * tag-list and settings navigate commands read SelectedNavigationItem, so the view must set it to
 * the matching kind of menu item first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using AccountSignIn;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Events;
using BrasaZa.Services;
using BrasaZa.Services.Interfaces;
using BrasaZa.Showcases;
using BrasaZa.Showcases.Events;
using BrasaZa.Showcases.Wpf;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.Toi;
using BrasaZa.Toi.Events;
using BrasaZa.Toi.Interfaces;
using BrasaZa.Toi.Wpf;
using BrasaZa.Toi.Wpf.Interfaces;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Wpf.Events;
using BrasaZa.UI.Wpf.Properties;
using BrasaZa.UI.Wpf.ViewModels.Interfaces;
using BrasaZa.Wpf.Update.Events;
using BrasaZa.Wpf.Update.Models;
using MahApps.Metro.Controls.Dialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using Prism.Regions;

namespace BrasaZa.UI.Wpf.ViewModels
{
    /// <summary>
    /// The main window: the showcase, settings, reader and tag list menus, which navigate the
    /// content region, and the messages of the whole program.
    /// </summary>
    public class MainViewModel : BindableBase, IMainViewModel
    {
        /// <summary>
        /// The single region that every menu choice navigates; the collapse handler also goes back
        /// through this region's journal.
        /// </summary>
        private const string ContentRegion = "ContentRegion";
        /// <summary>
        /// View name given to every reader menu item and used for every reader configuration
        /// navigation, with the reader passed under the DataSource key.
        /// </summary>
        private const string DataSourceConfigurationView = "DataSourceConfigurationHostView";
        /// <summary>
        /// Navigation target used when a tag memory access is requested for a particular tag.
        /// </summary>
        private const string TagMemoryShowcaseView = "TagMemoryAccessView";

        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDataSourceLifeTimeManager _dataSourceLifeTimeManager;
        private readonly IToiUIManager _toiUIManager;
        private readonly IEngineeringModeSettings _engineeringModeSettings;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly SignInService _signInService;
        /// <summary>
        /// Set by the start and stop finished events, which are subscribed without a thread option
        /// and so arrive on the publisher's thread.
        /// </summary>
        private bool _showcaseIsRunning;
        private ActiveShowcase _activeShowcase;
        private MenuNavigation _selectedNavigationItem;

        public MainViewModel(IRegionManager regionManager, IEventAggregator eventAggregator,
            IShowcaseViewManager showcaseViewManager, ISettingsViewManager settingsViewManager,
            IDataSourceLifeTimeManager dataSourceLifeTimeManager, ITagsOfInterestManager tagsOfInterestManager,
            IToiUIManager toiUIManager, IEngineeringModeSettings engineeringModeSettings,
            IDialogCoordinator dialogCoordinator, SignInService signInService)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _dataSourceLifeTimeManager = dataSourceLifeTimeManager;
            _toiUIManager = toiUIManager;
            _engineeringModeSettings = engineeringModeSettings;
            _dialogCoordinator = dialogCoordinator;
            _signInService = signInService;

            // The showcase and settings menus are the managers' read-only collections, used as
            // they are. The reader and tag-list menus are new collections built from the current
            // lists, and after that they change only through this class's event handlers.
            ShowcaseMenuNavigations = showcaseViewManager.ShowcaseViews;
            SettingsMenuNavigations = settingsViewManager.SettingsViews;
            DataSourceMenuNavigations = new ObservableCollection<DataSourceMenuNavigation>(
                dataSourceLifeTimeManager.DataSources.Select(ds => new DataSourceMenuNavigation(ds, DataSourceConfigurationView)));
            TagsOfInterestMenuNavigations = new ObservableCollection<TagsOfInterestMenuNavigation>(
                tagsOfInterestManager.TagsOfInterestCollection.Select(t => new TagsOfInterestMenuNavigation(t, ToiViewNames.ToiDetailsView)));

            // Requires a selected menu item; its NavigationTarget is the view that is shown.
            NavigateToShowcaseCommand = new DelegateCommand(() => _regionManager.NavigateToShowcase(SelectedNavigationItem.NavigationTarget));
            // The cast requires the selection to be a reader menu item. Passing no showcase name
            // leaves the Showcase navigation parameter out.
            NavigateToDataSourceCommand = new DelegateCommand(() => NavigateToDataSource(((DataSourceMenuNavigation)SelectedNavigationItem).DataSource, null));
            // The tags-of-interest view receives the selected list under the
            // SelectedTagsOfInterest key, alongside the navigation.
            NavigateToTagsOfInterestCommand = new DelegateCommand(() => _regionManager.RequestNavigate(ContentRegion, SelectedNavigationItem.NavigationTarget,
                new NavigationParameters { { ToiNavigationKeys.SelectedTagsOfInterest, ((TagsOfInterestMenuNavigation)SelectedNavigationItem).InternalTagsOfInterest } }));
            NavigateToSettingsCommand = new DelegateCommand(() => _regionManager.RequestNavigate(ContentRegion, SelectedNavigationItem.NavigationTarget));
            // The add-reader view name comes from the resources rather than from a menu item, so
            // this command works with nothing selected.
            NavigateToAddDataSourceCommand = new DelegateCommand(() => _regionManager.RequestNavigate(ContentRegion, Resources.AddDataSource_ViewName));
            // The delete commands take the menu item as their command parameter instead of the
            // selection, so an entry can be deleted without first being selected.
            DeleteDataSourceCommand = new DelegateCommand<MenuNavigation>(DeleteDataSource);
            // The menu is not touched here; the entry is removed only when OnTagsOfInterestDeleted
            // runs.
            DeleteTagsOfInterestCommand = new DelegateCommand<MenuNavigation>(m => _toiUIManager.Delete(((TagsOfInterestMenuNavigation)m).InternalTagsOfInterest));
            TagsOfInterestEnabledCommand = new DelegateCommand<InternalTagsOfInterest>(t => _toiUIManager.TagsOfInterestEnabled(t));
            ImportTagsOfInterestFileCommand = new DelegateCommand(() => _toiUIManager.Import());
            // The reader's switch has already set IsUserEnabled on the active showcase's reader
            // interface; the showcases re-read their enabled readers.
            UpdateEnabledDataSourcesCommand = new DelegateCommand(() => _eventAggregator.GetEvent<EnabledReadersChangedEvent>().Publish());
            EnableEngineeringFeaturesCommand = new DelegateCommand(EnableEngineeringFeatures);
            // The first request carries a ReleaseInfo for the update dialog; the second carries
            // plain title-and-message notifications.
            UpdateAvailableNotification = new InteractionRequest<INotification>();
            Notification = new InteractionRequest<INotification>();

            // Readers are added and deleted from other threads; the menus follow on the UI thread.
            eventAggregator.GetEvent<AddDataSourceEvent>().Subscribe(OnDataSourceAdded, ThreadOption.UIThread);
            eventAggregator.GetEvent<DeleteDataSourceEvent>().Subscribe(OnDataSourceDeleted, ThreadOption.UIThread);
            eventAggregator.GetEvent<AddTagsOfInterestEvent>().Subscribe(OnTagsOfInterestAdded, ThreadOption.UIThread);
            eventAggregator.GetEvent<DeleteTagsOfInterestEvent>().Subscribe(OnTagsOfInterestDeleted, ThreadOption.UIThread);
            // Each error event shows only the exception's message, under a title that tells which
            // part of the program failed.
            eventAggregator.GetEvent<DataSourceExceptionEvent>().Subscribe(e => ShowError(Resources.DataSourceExceptionErrorNotification_Title, e), ThreadOption.UIThread);
            eventAggregator.GetEvent<LaunchProcessExceptionEvent>().Subscribe(e => ShowError(Resources.LaunchProcessExceptionEvent_Title, e), ThreadOption.UIThread);
            eventAggregator.GetEvent<UpdateExceptionEvent>().Subscribe(e => ShowError(Resources.MainView_UpdateException_Title, e), ThreadOption.UIThread);
            eventAggregator.GetEvent<UpdateNotificationEvent>().Subscribe(OnUpdateNotification, ThreadOption.UIThread);
            // These three subscriptions have no thread option, so the bound properties change on
            // whatever thread published the event.
            eventAggregator.GetEvent<ShowcaseActiveEvent>().Subscribe(showcase => ActiveShowcase = showcase);
            eventAggregator.GetEvent<ShowcaseStartFinishedEvent>().Subscribe(() => ShowcaseIsRunning = true);
            eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Subscribe(() => ShowcaseIsRunning = false);
            // A saved or retried configuration page is closed by going back to the page before.
            eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Subscribe(showcaseType => _regionManager.Regions[ContentRegion].NavigationService.Journal.GoBack(), ThreadOption.UIThread);
            // A showcase that asks to show its reader's configuration also passes its own name,
            // which NavigateToDataSource adds as the Showcase parameter.
            eventAggregator.GetEvent<DisplayShowcaseDataSourceConfigEvent>().Subscribe(info => NavigateToDataSource(info.DataSource, info.ShowcaseName), ThreadOption.UIThread);
            eventAggregator.GetEvent<TagMemoryAccessRequestedEvent>().Subscribe(tag => _regionManager.NavigateToShowcaseWithTagInformation(TagMemoryShowcaseView, tag), ThreadOption.UIThread);
        }

        public ReadOnlyObservableCollection<MenuNavigation> ShowcaseMenuNavigations { get; }
        public ReadOnlyObservableCollection<MenuNavigation> SettingsMenuNavigations { get; }
        public ObservableCollection<DataSourceMenuNavigation> DataSourceMenuNavigations { get; }
        public ObservableCollection<TagsOfInterestMenuNavigation> TagsOfInterestMenuNavigations { get; }

        public DelegateCommand NavigateToShowcaseCommand { get; }
        public DelegateCommand NavigateToDataSourceCommand { get; }
        public DelegateCommand NavigateToTagsOfInterestCommand { get; }
        public DelegateCommand NavigateToSettingsCommand { get; }
        public DelegateCommand<MenuNavigation> DeleteDataSourceCommand { get; }
        public DelegateCommand<MenuNavigation> DeleteTagsOfInterestCommand { get; }
        public DelegateCommand<InternalTagsOfInterest> TagsOfInterestEnabledCommand { get; }
        public DelegateCommand NavigateToAddDataSourceCommand { get; }
        public DelegateCommand ImportTagsOfInterestFileCommand { get; }
        public DelegateCommand UpdateEnabledDataSourcesCommand { get; }
        public DelegateCommand OpenFeedbackCommand { get; }
        public DelegateCommand EnableEngineeringFeaturesCommand { get; }

        public string ImpinjLogoPath => "../Assets/impinj_logo_150px.png";

        public bool ShowcaseIsRunning
        {
            get { return _showcaseIsRunning; }
            set { SetProperty(ref _showcaseIsRunning, value); }
        }

        public ActiveShowcase ActiveShowcase
        {
            get { return _activeShowcase; }
            set { SetProperty(ref _activeShowcase, value); }
        }

        /// <summary>
        /// Bound to the menus' selection. The navigate commands cast it to the menu item kind they
        /// expect, so a mismatched kind throws InvalidCastException.
        /// </summary>
        public MenuNavigation SelectedNavigationItem
        {
            get { return _selectedNavigationItem; }
            set { SetProperty(ref _selectedNavigationItem, value); }
        }

        public InteractionRequest<INotification> UpdateAvailableNotification { get; }
        public InteractionRequest<INotification> Notification { get; }

        private void NavigateToDataSource(IDataSource dataSource, string showcaseName)
        {
            // The reader always goes under the DataSource key. The Showcase key is added only when
            // a showcase asks, e.g. through DisplayShowcaseDataSourceConfigEvent, and is absent
            // for a plain menu click.
            var parameters = new NavigationParameters { { "DataSource", dataSource } };
            if (showcaseName != null)
            {
                parameters.Add("Showcase", showcaseName);
            }
            _regionManager.RequestNavigate(ContentRegion, DataSourceConfigurationView, parameters);
        }

        /// <summary>
        /// Pending configuration changes of the reader are dropped first, so its pages do not ask
        /// to save them.
        /// </summary>
        private void DeleteDataSource(MenuNavigation menuNavigation)
        {
            var dataSource = ((DataSourceMenuNavigation)menuNavigation).DataSource;
            _eventAggregator.GetEvent<CancelPendingChangesEvent>().Publish(dataSource.Hostname);
            // The menu entry is not removed here; it goes when DeleteDataSourceEvent reaches
            // OnDataSourceDeleted.
            _dataSourceLifeTimeManager.DeleteDataSource(dataSource);
        }

        private void OnDataSourceAdded(IDataSource dataSource)
        {
            // Each added reader gets a new entry at the end of the menu, aimed at the same
            // configuration host view as the others.
            DataSourceMenuNavigations.Add(new DataSourceMenuNavigation(dataSource, DataSourceConfigurationView));
        }

        private void OnDataSourceDeleted(IDataSource dataSource)
        {
            // The match is by reference, because == on the interface type compares references.
            // First throws InvalidOperationException when no entry holds the reader.
            DataSourceMenuNavigations.Remove(DataSourceMenuNavigations.First(m => m.DataSource == dataSource));
        }

        private void OnTagsOfInterestAdded(InternalTagsOfInterest tagsOfInterest)
        {
            TagsOfInterestMenuNavigations.Add(new TagsOfInterestMenuNavigation(tagsOfInterest, ToiViewNames.ToiDetailsView));
        }

        private void OnTagsOfInterestDeleted(InternalTagsOfInterest tagsOfInterest)
        {
            // First throws InvalidOperationException when no menu entry holds the deleted list.
            TagsOfInterestMenuNavigations.Remove(TagsOfInterestMenuNavigations.First(m => m.InternalTagsOfInterest == tagsOfInterest));
        }

        private void ShowError(string title, Exception exception)
        {
            // Only the message is shown; inner exceptions and the stack trace do not reach the
            // user.
            Notification.Raise(new Notification { Title = title, Content = exception.Message });
        }

        /// <summary>
        /// No release means the check found nothing newer.
        /// </summary>
        private void OnUpdateNotification(ReleaseInfo releaseInfo)
        {
            // Both cases use the same title. Only a found release goes through
            // UpdateAvailableNotification, whose content is the ReleaseInfo object itself rather
            // than text.
            if (releaseInfo == null)
            {
                Notification.Raise(new Notification { Title = Resources.MainView_UpdateNotification_Title, Content = Resources.MainView_UpdateNotification_HaveLatestVersion });
            }
            else
            {
                UpdateAvailableNotification.Raise(new Notification { Title = Resources.MainView_UpdateNotification_Title, Content = releaseInfo });
            }
        }

        /// <summary>
        /// The account goes to the sign-in service; engineering mode is turned on, for the next
        /// start, only when the service accepts it.
        /// </summary>
        private async void EnableEngineeringFeatures()
        {
            // ShowLoginAsync returns null when the user cancels. The dialog is tied to this view
            // model as its context, so the main view must be registered with the dialog
            // coordinator.
            var login = await _dialogCoordinator.ShowLoginAsync(this, Resources.MainView_EngineeringMode_DialogTitle,
                Resources.MainView_EngineeringMode_Description, new LoginDialogSettings
                {
                    UsernameWatermark = Resources.MainView_EngineeringMode_Username,
                    PasswordWatermark = Resources.MainView_EngineeringMode_Password,
                    AffirmativeButtonText = "Login"
                });
            // The && means sign-in runs only for a non-null login. A refused sign-in leaves the
            // setting unchanged and shows nothing to the user.
            if (login != null && await _signInService.SignInAsync(login.Username, login.Password))
            {
                // Only the stored setting changes here; no EngineeringOnlyFeaturesEnabledEvent is
                // published by this method.
                _engineeringModeSettings.EngineeringModeEnabled = true;
            }
        }
    }
}
