/*
 * Contract for a view model that exposes menu collections for showcases, settings, data sources
 * and tags of interest. It also exposes the commands that navigate, delete, import and toggle
 * among those menus, the running-showcase state and selection, and two interaction requests for
 * raising notifications.
 */
using System.Collections.ObjectModel;
using BrasaZa.Services;
using BrasaZa.Showcases;
using BrasaZa.Toi;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace BrasaZa.UI.Wpf.ViewModels.Interfaces
{
    interface IMainViewModel
    {
        /// <summary>
        /// Showcase and settings menus are read-only wrappers, so callers can watch them but not
        /// add or remove entries; the data source and tags-of-interest menus below are plain
        /// observable collections that callers can change.
        /// </summary>
        ReadOnlyObservableCollection<MenuNavigation> ShowcaseMenuNavigations { get; }
        ReadOnlyObservableCollection<MenuNavigation> SettingsMenuNavigations { get; }
        ObservableCollection<DataSourceMenuNavigation> DataSourceMenuNavigations { get; }
        ObservableCollection<TagsOfInterestMenuNavigation> TagsOfInterestMenuNavigations { get; }

        DelegateCommand NavigateToShowcaseCommand { get; }
        DelegateCommand NavigateToDataSourceCommand { get; }
        DelegateCommand NavigateToTagsOfInterestCommand { get; }
        DelegateCommand NavigateToSettingsCommand { get; }
        /// <summary>
        /// These generic commands take the menu entry or tags-of-interest item to act on as their
        /// parameter.
        /// </summary>
        DelegateCommand<MenuNavigation> DeleteDataSourceCommand { get; }
        DelegateCommand<MenuNavigation> DeleteTagsOfInterestCommand { get; }
        DelegateCommand<InternalTagsOfInterest> TagsOfInterestEnabledCommand { get; }
        DelegateCommand NavigateToAddDataSourceCommand { get; }
        DelegateCommand ImportTagsOfInterestFileCommand { get; }
        DelegateCommand UpdateEnabledDataSourcesCommand { get; }
        string ImpinjLogoPath { get; }
        bool ShowcaseIsRunning { get; set; }

        ActiveShowcase ActiveShowcase { get; set; }
        MenuNavigation SelectedNavigationItem { get; set; }

        InteractionRequest<INotification> UpdateAvailableNotification { get; }
        InteractionRequest<INotification> Notification { get; }

        DelegateCommand OpenFeedbackCommand { get; }
        DelegateCommand EnableEngineeringFeaturesCommand { get; }
    }
}
