/*
 * Supplies an IMainViewModel filled with fixed sample menus: two showcase and two settings entries
 * in read-only collections, three mock data sources and two tags-of-interest entries. Everything
 * is built once in the constructor. No command, notification request or selection is ever
 * assigned, so those members stay null or default. DataSourceMock takes its display name from its
 * hostname and leaves the remaining IDataSource members at their defaults.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Services;
using BrasaZa.Showcases;
using BrasaZa.Toi;
using BrasaZa.UI.Wpf.ViewModels.Interfaces;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Semver;

namespace BrasaZa.UI.Wpf.ViewModels
{
    public class MainViewModelDesigner : IMainViewModel
    {
        public MainViewModelDesigner()
        {
            // Each wrapped collection is built from a local list that nothing else holds, so the
            // read-only menus keep exactly these two entries.
            var showCaseNavigationItems = new ObservableCollection<MenuNavigation>
            {
                new MenuNavigation("First Showcase", "Something", NavigationType.Showcase),
                new MenuNavigation("Second Showcase", "Something", NavigationType.Showcase)
            };
            ShowcaseMenuNavigations = new ReadOnlyObservableCollection<MenuNavigation>(showCaseNavigationItems);

            var settingsNavigationItems = new ObservableCollection<MenuNavigation>
            {
                new MenuNavigation("First Settings", "Something", NavigationType.Settings),
                new MenuNavigation("Second Settings", "Something", NavigationType.Settings)
            };
            SettingsMenuNavigations = new ReadOnlyObservableCollection<MenuNavigation>(settingsNavigationItems);

            // The hostnames appear as names because DataSourceMock.DisplayName returns the
            // hostname; every entry passes the same second argument.
            DataSourceMenuNavigations = new ObservableCollection<DataSourceMenuNavigation>
            {
                new DataSourceMenuNavigation(new DataSourceMock("My Speedway"), "MockConfig"),
                new DataSourceMenuNavigation(new DataSourceMock("My xArray"), "MockConfig"),
                new DataSourceMenuNavigation(new DataSourceMock("My xSpan"), "MockConfig"),
            };

            // Each tags-of-interest set is wrapped with Semver version 1.0.0 before it becomes a
            // menu entry.
            TagsOfInterestMenuNavigations = new ObservableCollection<TagsOfInterestMenuNavigation>
            {
                new TagsOfInterestMenuNavigation(new InternalTagsOfInterest(new TagsOfInterest("Shoes"), new SemVersion(1, 0, 0)), "MockToi"),
                new TagsOfInterestMenuNavigation(new InternalTagsOfInterest(new TagsOfInterest("Hats"), new SemVersion(1, 0, 0)), "MockToi"),
            };
        }

        public ReadOnlyObservableCollection<MenuNavigation> ShowcaseMenuNavigations { get; }
        public ReadOnlyObservableCollection<MenuNavigation> SettingsMenuNavigations { get; }

        /// <summary>
        /// None of the commands here is assigned, so each one reads as null.
        /// </summary>
        public DelegateCommand NavigateToShowcaseCommand { get; }
        public DelegateCommand NavigateToDataSourceCommand { get; }
        public DelegateCommand NavigateToTagsOfInterestCommand { get; }
        public DelegateCommand NavigateToSettingsCommand { get; }
        public DelegateCommand NavigateToAddDataSourceCommand { get; }
        public DelegateCommand ImportTagsOfInterestFileCommand { get; }

        public MenuNavigation SelectedNavigationItem { get; set; }
        public string ImpinjLogoPath => "../Assets/impinj_logo_150px.png";
        public bool ShowcaseIsRunning { get; set; }
        /// <summary>
        /// Both interaction requests are left null as well.
        /// </summary>
        public InteractionRequest<INotification> UpdateAvailableNotification { get; }
        public InteractionRequest<INotification> Notification { get; }

        public DelegateCommand OpenFeedbackCommand { get; }
        public ObservableCollection<DataSourceMenuNavigation> DataSourceMenuNavigations { get; }
        public ObservableCollection<TagsOfInterestMenuNavigation> TagsOfInterestMenuNavigations { get; }
        public ActiveShowcase ActiveShowcase { get; set; }
        public DelegateCommand<InternalTagsOfInterest> TagsOfInterestEnabledCommand { get; }
        public DelegateCommand UpdateEnabledDataSourcesCommand { get; }
        public DelegateCommand EnableEngineeringFeaturesCommand { get; }
        /// <summary>
        /// Explicit interface implementations: these two commands are reachable only through an
        /// IMainViewModel reference and are never assigned either.
        /// </summary>
        DelegateCommand<MenuNavigation> IMainViewModel.DeleteDataSourceCommand { get; }
        DelegateCommand<MenuNavigation> IMainViewModel.DeleteTagsOfInterestCommand { get; }
    }

    /// <summary>
    /// Minimal IDataSource that knows only its hostname; the other reader details keep their
    /// default values.
    /// </summary>
    public class DataSourceMock : IDataSource
    {
        public DataSourceMock(string hostname)
        {
            Hostname = hostname;
        }
        public string Hostname { get; }
        public string Nickname
        {
            // Nickname always reads as empty; setting it drops the value but still raises
            // PropertyChanged, so a bound view re-reads it and gets the empty string again.
            get => "";
            set => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Nickname)));
        }
        public string DisplayName => Hostname;
        public string DataSourceKind => "Mock";
        /// <summary>
        /// Never assigned: UniqueId and TxPowersInDbm read as null, ModelNumber as 0, and the two
        /// enum members as their zero value.
        /// </summary>
        public string UniqueId { get; }
        public uint ModelNumber { get; }
        public List<double> TxPowersInDbm { get; }
        public SkuRegion SkuRegion { get; }
        public ReaderDimensionType ReaderDimensionType { get; }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
