/*
 * Edits one reader inventory preset at a time: it lists the presets a connected data source
 * offers, loads the chosen one, lets the user change its antennas, shared tag filters and GPI
 * start/stop triggers, and uploads the result. Navigation supplies the data source; OnNavigatedTo
 * then loads the preset list and the JSON schema, whose antenna properties bound the antenna
 * count, sessions, power steps, search modes and RF modes. The schema must be loaded before a
 * preset is selected, because the SelectedPreset setter and the antenna commands read it. Copying,
 * resetting and deleting act on the reader and then reload the list or the selection. Save
 * rewrites the filters and triggers into the preset in memory, uploads it, stores it as the last
 * selection and asks the view to collapse.
 */
using BrasaZa.Atlas.Interfaces;
using BrasaZa.Atlas.Wpf.Properties;
using BrasaZa.Atlas.Wpf.ViewModels.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using Impinj.Atlas;
using Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace BrasaZa.Atlas.Wpf.ViewModels
{
    /// <summary>
    /// Prism view model with property-change validation. Every property change re-evaluates all
    /// command guards, so buttons follow the current selection, edit state and antenna count
    /// without manual calls.
    /// </summary>
    public class AtlasInventoryConfigurationViewModel : ValidatableBindableBase, IAtlasInventoryConfigurationViewModel, INavigationAware
    {
        #region Constants and Private Fields

        /// <summary>
        /// Key into ShowcaseSourceSettings under which the last selected inventory profile is
        /// stored.
        /// </summary>
        private const string ProfileType = "Inventory";
        /// <summary>
        /// Preset ids that count as built in: any other id, including a null one, makes
        /// IsCustomPreset true, and only custom presets can be deleted.
        /// </summary>
        private readonly string[] _defaultPresets = new[] { "default", "deep-scan", "dense-reader" };

        /// <summary>
        /// Id to fall back on when the selection is not in the preset list. It is set on navigation
        /// and at the start of each save, and restored if the reader rejects the save.
        /// </summary>
        private string _originalPresetId;

        private readonly IEventAggregator _eventAggregator;
        private readonly IDataSourceSettingsManager _dataSourceSettingsManager;
        private readonly IDialogs _dialogs;

        /// <summary>
        /// Full display-name tables; PopulateListItems narrows them to the values the reader's
        /// schema lists, and those narrowed copies are what the view binds to.
        /// </summary>
        readonly Dictionary<InventorySearchMode, string> _searchModeToString;
        readonly Dictionary<RfMode, string> _rfModeToString;

        private IAtlasInventoryDataSource _selectedInventoryDataSource;
        private IInventoryDataSourceConfiguration _inventoryDataSourceConfiguration;
        private ObservableCollection<ResourceDescription> _presetDescriptionList;
        private Dictionary<InventorySearchMode, string> _searchModes;
        private List<GpiTriggerLevel> _gpiTriggerLevels;
        private List<int> _sessions;
        private List<double> _transmitPowersInDbm;
        private Dictionary<RfMode, string> _rfModes;

        /// <summary>
        /// Filter combination chosen in the view. It is deduced from a loaded filter configuration
        /// and turned back into filters by UpdateFilterConfiguration during save.
        /// </summary>
        private TagFilterMode _tagFilterMode;
        private bool _isCustomPreset;
        private InventoryRequest _selectedPreset;
        private InventoryFilterConfiguration _selectedFilterConfiguration;
        private ResourceDescription _selectedPresetDescription;
        private bool _isEditing;
        /// <summary>
        /// Reader schema plus presets. Its antenna properties supply every limit this view model
        /// reads through GetConfigurationProperty.
        /// </summary>
        private InventorySchemaAndPresetsResponse _inventoryRequestSchema;
        private string _newConfigurationName;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the commands before the PropertyChanged subscription, so the property assignments
        /// below already re-evaluate their guards.
        /// </summary>
        public AtlasInventoryConfigurationViewModel(IEventAggregator eventAggregator,
            IDataSourceSettingsManager dataSourceSettingsManager, IDialogs dialogs)
        {
            _eventAggregator = eventAggregator;
            _dataSourceSettingsManager = dataSourceSettingsManager;
            _dialogs = dialogs;

            LoadProfileCommand = new DelegateCommand(LoadProfile);
            SaveCommand = new DelegateCommand(Save, CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            CopyCommand = new DelegateCommand(Copy, CanCopy);
            FinishedCopyingCommand = new DelegateCommand<bool?>(FinishedCopying, CanFinishedCopying);
            ResetCommand = new DelegateCommand(Reset);
            DeleteCommand = new DelegateCommand(Delete, CanDelete);
            AddAntennaCommand = new DelegateCommand(AddAntenna, CanAddAntenna);
            RemoveAntennaCommand = new DelegateCommand<InventoryAntennaConfiguration>(RemoveAntenna, CanRemoveAntenna);

            PresetDescriptionList = new ObservableCollection<ResourceDescription>();

            // Runs RaiseCommandEvents on any property change, including each change of the
            // selection or of IsEditing.
            PropertyChanged += (sender, args) => RaiseCommandEvents();

            // Lookup tables from enum value to localized text; these fixed ones are not filtered
            // by the schema.
            TagFilterModes = new Dictionary<TagFilterMode, string>
            {
                { TagFilterMode.None, Resources.TagFilterMode_None },
                { TagFilterMode.OnlyFilter1, Resources.TagFilterMode_OnlyFilter1 },
                { TagFilterMode.OnlyFilter2, Resources.TagFilterMode_OnlyFilter2 },
                { TagFilterMode.Filter1AndFilter2, Resources.TagFilterMode_Filter1AndFilter2 },
                { TagFilterMode.Filter1OrFilter2, Resources.TagFilterMode_Filter1OrFilter2 }
            };

            MemoryBanks = new Dictionary<TagFilterTagMemoryBank, string>
            {
                { TagFilterTagMemoryBank.Epc, Resources.MemoryBank_Epc },
                { TagFilterTagMemoryBank.Tid, Resources.MemoryBank_Tid },
                { TagFilterTagMemoryBank.User, Resources.MemoryBank_User }
            };

            GpiTriggerLevels = new List<GpiTriggerLevel>
            {
                GpiTriggerLevel.Low,
                GpiTriggerLevel.High
            };

            FilterOptions = new Dictionary<TagFilterAction, string>
            {
                { TagFilterAction.Include, Resources.FilterOption_Include },
                { TagFilterAction.Exclude, Resources.FilterOption_Exclude }
            };

            // Search modes the client knows; only those that also appear in the schema's
            // inventorySearchMode enum reach SearchModes.
            _searchModeToString = new Dictionary<InventorySearchMode, string>
            {
                { InventorySearchMode.SingleTarget, Resources.SearchMode_SingleTarget },
                { InventorySearchMode.DualTarget, Resources.SearchMode_DualTarget },
                { InventorySearchMode.SingleTargetWithTagFocus, Resources.SearchMode_SingleTargetWithTagFocus },
                { InventorySearchMode.SingleTargetBtoA, Resources.SearchMode_SingleTargetBtoA },
                { InventorySearchMode.DualTargetSelectBtoA, Resources.SearchMode_DualTargetSelectBtoA }
            };

            // RF modes the client knows, filtered in the same way against the schema's rfMode
            // enum.
            _rfModeToString = new Dictionary<RfMode, string>
            {
                { RfMode.MaxThroughput, Resources.RfMode_MaxThroughput },
                { RfMode.Hybrid, Resources.RfMode_Hybrid },
                { RfMode.DenseReaderM4, Resources.RfMode_DenseReaderM4 },
                { RfMode.DenseReaderM8, Resources.RfMode_DenseReaderM8 },
                { RfMode.MaxMiller, Resources.RfMode_MaxMiller },
                { RfMode.DenseReaderM4Two, Resources.RfMode_DenseReaderM4Two },
                { RfMode.AutoSetDenseReader, Resources.RfMode_AutoSetDenseReader },
                { RfMode.AutoSetDenseReaderDeepScan, Resources.RfMode_AutoSetDenseReaderDeepScan },
                { RfMode.AutoSetStaticFast, Resources.RfMode_AutoSetStaticFast },
                { RfMode.AutoSetStaticDRM, Resources.RfMode_AutoSetStaticDRM }
            };
        }

        #endregion

        #region IAtlasInventoryConfigurationViewModel

        public string Title => Resources.InventoryConfiguration_Title;

        public IAtlasInventoryDataSource SelectedAtlasDataSource
        {
            get => _selectedInventoryDataSource;
            set => SetProperty(ref _selectedInventoryDataSource, value);
        }

        public IInventoryDataSourceConfiguration InventoryDataSourceConfiguration
        {
            get => _inventoryDataSourceConfiguration;
            set => SetProperty(ref _inventoryDataSourceConfiguration, value);
        }

        public ObservableCollection<ResourceDescription> PresetDescriptionList
        {
            get => _presetDescriptionList;
            set => SetProperty(ref _presetDescriptionList, value);
        }

        public Dictionary<InventorySearchMode, string> SearchModes
        {
            get => _searchModes;
            set => SetProperty(ref _searchModes, value);
        }

        public List<GpiTriggerLevel> GpiTriggerLevels
        {
            get => _gpiTriggerLevels;
            set => SetProperty(ref _gpiTriggerLevels, value);
        }

        public List<int> Sessions
        {
            get => _sessions;
            set => SetProperty(ref _sessions, value);
        }

        public List<double> TransmitPowersInDbm
        {
            get => _transmitPowersInDbm;
            set => SetProperty(ref _transmitPowersInDbm, value);
        }

        public Dictionary<RfMode, string> RfModes
        {
            get => _rfModes;
            set => SetProperty(ref _rfModes, value);
        }

        public TagFilterMode TagFilterMode
        {
            get => _tagFilterMode;
            set => SetProperty(ref _tagFilterMode, value);
        }

        public DelegateCommand AddAntennaCommand { get; }
        /// <summary>
        /// Adds an antenna modelled on the last one in the preset, so a preset must already hold at
        /// least one antenna.
        /// </summary>
        private void AddAntenna()
        {
            // We need to make a copy of the resetdefaults, that way we can control the default port
            // and the configured FilterConfiguration is properly deep copied, so changing the filters
            // does not change the filters on the other antennas
            // Currently, this uses Json.Net to make a deep copy, since a copy constructor was not available
            InventoryAntennaConfiguration newAntenna = JsonConvert.DeserializeObject<InventoryAntennaConfiguration>(
                SelectedPreset.AntennaConfigs.Last().ToJson());
            // Upper port bound from the schema's antennaPort maximum; ports are numbered from 1.
            int maxNumberAntennas =
                GetConfigurationProperty<int>(InventoryRequestSchema, "antennaPort", "maximum");
            // Picks the lowest free port: with a maximum of 4 and ports 1 and 3 in use, the range
            // 1..4 minus {1,3} leaves {2,4}, so port 2 is chosen. CanAddAntenna keeps the count
            // below the maximum, so with distinct in-range ports at least one port is free.
            newAntenna.AntennaPort = Enumerable.Range(1, maxNumberAntennas)
                .Except(SelectedPreset.AntennaConfigs.Select(a => a.AntennaPort)).Min();

            SelectedPreset.AntennaConfigs.Add(newAntenna);

            // Adding changes both limits, so both antenna commands must re-check whether they can
            // run.
            AddAntennaCommand.RaiseCanExecuteChanged();
            RemoveAntennaCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Allowed only once the schema and a preset are loaded, and while the antenna count is
        /// below the schema's antennaPort maximum.
        /// </summary>
        private bool CanAddAntenna()
        {
            return InventoryRequestSchema != null && SelectedPreset != null &&
                SelectedPreset.AntennaConfigs.Count <
                GetConfigurationProperty<int>(InventoryRequestSchema, "antennaPort", "maximum");
        }

        public DelegateCommand<InventoryAntennaConfiguration> RemoveAntennaCommand { get; }

        public bool IsCustomPreset
        {
            get => _isCustomPreset;
            set => SetProperty(ref _isCustomPreset, value);
        }

        /// <summary>
        /// Removes the given antenna from the preset in memory; nothing goes to the reader until
        /// Save.
        /// </summary>
        private void RemoveAntenna(InventoryAntennaConfiguration antenna)
        {
            SelectedPreset.AntennaConfigs.Remove(antenna);

            AddAntennaCommand.RaiseCanExecuteChanged();
            RemoveAntennaCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Allowed only while the count stays above the schema's antennaPort minimum, so removal
        /// can never go below it.
        /// </summary>
        private bool CanRemoveAntenna(InventoryAntennaConfiguration antenna)
        {
            return InventoryRequestSchema != null && SelectedPreset != null &&
                SelectedPreset.AntennaConfigs.Count >
                GetConfigurationProperty<int>(InventoryRequestSchema, "antennaPort", "minimum");
        }

        public InventoryRequest SelectedPreset
        {
            get => _selectedPreset;
            set
            {
                // SetProperty returns false for the same instance, so a reload only rebuilds the
                // derived state when a different preset object arrives.
                if (SetProperty(ref _selectedPreset, value))
                {
                    // Wraps the preset and schema in the configuration object whose
                    // GpiConfiguration is read back during save; it is rebuilt on each change of
                    // preset, so edits held in the previous one are discarded.
                    InventoryDataSourceConfiguration = new AtlasInventoryDataSourceConfiguration(_selectedPreset, InventoryRequestSchema);
                    // For example, id "deep-scan" yields false and "my-copy" yields true; this
                    // drives CanDelete.
                    IsCustomPreset = !_defaultPresets.Contains(_selectedPreset?.Id);
                }
            }
        }

        public Dictionary<TagFilterMode, string> TagFilterModes { get; set; }

        public Dictionary<TagFilterTagMemoryBank, string> MemoryBanks { get; set; }

        public Dictionary<TagFilterAction, string> FilterOptions { get; set; }

        public InventoryFilterConfiguration SelectedFilterConfiguration
        {
            get => _selectedFilterConfiguration;
            set => SetProperty(ref _selectedFilterConfiguration, value);
        }

        public ResourceDescription SelectedPresetDescription
        {
            get => _selectedPresetDescription;
            set
            {
                // Selecting a description also updates IsCustomPreset before its preset is loaded,
                // so Delete reflects the selected entry at once.
                if (SetProperty(ref _selectedPresetDescription, value))
                    IsCustomPreset = !_defaultPresets.Contains(_selectedPresetDescription?.Id);
            }
        }

        public bool IsEditing
        {
            get => _isEditing;
            // Set while a copy is being named; blocks Save and Copy until FinishedCopying ends it.
            internal set => SetProperty(ref _isEditing, value);
        }

        public InventorySchemaAndPresetsResponse InventoryRequestSchema
        {
            get => _inventoryRequestSchema;
            set => SetProperty(ref _inventoryRequestSchema, value);
        }

        public string NewConfigurationName
        {
            get => _newConfigurationName;
            // Trimmed on assignment, so "  new-preset " is stored and validated as "new-preset".
            set => SetProperty(ref _newConfigurationName, value?.Trim());
        }

        public DelegateCommand LoadProfileCommand { get; }
        /// <summary>
        /// Loads the selected description's preset from the reader, then sets the shared filter
        /// selection from the first antenna with filtering or, when none has any, from an empty
        /// configuration.
        /// </summary>
        private async void LoadProfile()
        {
            if (SelectedPresetDescription != null)
            {
                SelectedPreset = await LoadPresetConfiguration(SelectedPresetDescription.Id);
                // Filters are applied to all antennas at once, so one filtered antenna is taken as
                // the source for the whole preset.
                if (SelectedPreset.AntennaConfigs.Any(antConfig => antConfig.Filtering != null))
                {
                    SelectedFilterConfiguration = LoadFilterConfiguration();
                }
                else
                {
                    SelectedFilterConfiguration = InitializeFilterConfiguration();
                }
            }
        }

        /// <summary>
        /// Builds a blank configuration for presets with no filtering. The mode is deduced before
        /// the padding, so it reflects the configuration as constructed.
        /// </summary>
        private InventoryFilterConfiguration InitializeFilterConfiguration()
        {
            InventoryFilterConfiguration inventoryFilterConfiguration = new InventoryFilterConfiguration();

            TagFilterMode = DeduceTagFilterMode(inventoryFilterConfiguration);

            // Pads with empty filters (mask "" with length 0) until there are two, since the view
            // edits and Save copies two filter slots.
            while (inventoryFilterConfiguration.Filters.Count != 2)
            {
                inventoryFilterConfiguration.Filters.Add(new TagFilter
                {
                    MaskLength = 0,
                    Mask = "",
                });
            }

            return inventoryFilterConfiguration;
        }

        /// <summary>
        /// Returns the first filtered antenna's own configuration object, not a copy, so the
        /// padding below and later edits change that antenna's filtering in place.
        /// </summary>
        private InventoryFilterConfiguration LoadFilterConfiguration()
        {
            // First is safe here because LoadProfile calls this only when some antenna has
            // filtering.
            InventoryFilterConfiguration inventoryFilterConfiguration = SelectedPreset.AntennaConfigs
                .First(antConfig => antConfig.Filtering != null).Filtering;

            TagFilterMode = DeduceTagFilterMode(inventoryFilterConfiguration);

            while (inventoryFilterConfiguration.Filters.Count != 2)
            {
                inventoryFilterConfiguration.Filters.Add(new TagFilter
                {
                    MaskLength = 0,
                    Mask = "",
                });
            }

            return inventoryFilterConfiguration;
        }

        /// <summary>
        /// Maps filters and link to a view mode: 0 filters or a null list gives None, 1 gives
        /// OnlyFilter1, and 2 or more gives Or or And by the link. OnlyFilter2 is never deduced.
        /// </summary>
        private TagFilterMode DeduceTagFilterMode(InventoryFilterConfiguration filterConfiguration)
        {
            TagFilterMode tempTagFilterMode = TagFilterMode.None;
            if (filterConfiguration.Filters != null)
            {
                switch (filterConfiguration.Filters.Count)
                {
                    case 0:
                        tempTagFilterMode = TagFilterMode.None;
                        break;
                    case 1:
                        tempTagFilterMode = TagFilterMode.OnlyFilter1;
                        break;
                    // With two or more filters and a link that is neither Or nor And, the result
                    // stays None.
                    default:
                        if (filterConfiguration.FilterLink == InventoryFilterConfigurationFilterLink.Or)
                            tempTagFilterMode = TagFilterMode.Filter1OrFilter2;
                        else if (filterConfiguration.FilterLink == InventoryFilterConfigurationFilterLink.And)
                            tempTagFilterMode = TagFilterMode.Filter1AndFilter2;
                        break;
                }
            }

            return tempTagFilterMode;
        }

        public DelegateCommand SaveCommand { get; }
        /// <summary>
        /// Order matters: filters and GPI triggers are written into the preset before it is
        /// uploaded, and the settings, data source reload and view collapse only follow a save that
        /// is not rejected with an error response.
        /// </summary>
        private async void Save()
        {
            // store this so that, if it becomes null before we reset it,
            // we can use it to find the proper profile on reader
            string tempOriginalPresetId = _originalPresetId;

            // This snapshot of both filters and the link is taken before UpdateFilterConfiguration
            // can set the selection to null or remove a filter, and is put back after the call so
            // the screen and the next save again find two filters. This relies on the selection
            // holding at least two filters, which the load and initialize steps ensure.
            var newConfig = new InventoryFilterConfiguration
            {
                Filters = new ObservableCollection<TagFilter>()
                {
                    SelectedFilterConfiguration.Filters[0],
                    SelectedFilterConfiguration.Filters[1]
                },
                FilterLink = SelectedFilterConfiguration.FilterLink
            };

            try
            {
                // Records the preset being saved as the fallback for Reset before any call that
                // can fail.
                _originalPresetId = SelectedPreset.Id;

                // Runs before the upload because it can null out or shorten the shared filter
                // selection and assigns it to every antenna.
                UpdateFilterConfiguration();

                UpdateGpiConfiguration();

                // Sends the whole in-memory preset under its own id.
                await SelectedAtlasDataSource.UpdateInventoryPresetAsync(SelectedPreset.Id, SelectedPreset);
            }
            catch (AtlasException ex) when (ex.StatusCode == (int)System.Net.HttpStatusCode.Forbidden)
            {
            }
            catch (AtlasException<ErrorResponse> exErrorResponse)
            {
                // On an error response the previous fallback id and the two-filter snapshot are
                // restored, and the reader's message and invalid property id are shown before
                // leaving without touching settings.
                _originalPresetId = tempOriginalPresetId;
                SelectedFilterConfiguration = newConfig;
                _dialogs.ShowOkError(exErrorResponse.Result.Message + "\r\n" + exErrorResponse.Result.InvalidPropertyId);
                return;
            }

            // Puts back the two-filter snapshot so the view and a later save again find two slots.
            SelectedFilterConfiguration = newConfig;

            // The last selected profile is stored under the "Inventory" key of the showcase
            // settings; a missing entry is created with defaults.
            DataSourceSettings settings = await _dataSourceSettingsManager.LoadSettings(SelectedAtlasDataSource.UniqueId);
            settings.ShowcaseSourceSettings[ProfileType].LastSelectedProfile = SelectedPreset.Id;

            // The data source's preset id follows the selected description, and the data source
            // then reloads its inventory configuration before the settings are saved.
            SelectedAtlasDataSource.PresetId = SelectedPresetDescription.Id;
            await SelectedAtlasDataSource.LoadInventoryConfiguration();
            await _dataSourceSettingsManager.SaveSettings(SelectedAtlasDataSource.UniqueId, settings);

            // Collapses the inventory configuration view once the save has finished.
            _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.Inventory);
        }

        /// <summary>
        /// Rebuilds the preset's GPI triggers from the per-port controls; nothing changes when the
        /// reader does not support GPI.
        /// </summary>
        private void UpdateGpiConfiguration()
        {
            if (InventoryDataSourceConfiguration.GpiConfiguration.SupportsGpi)
            {
                var gpiControls = InventoryDataSourceConfiguration.GpiConfiguration.GpiControls;

                // A port can be enabled for start, stop or both, and each enabled role adds its
                // own triggers.
                var gpiStartControls = gpiControls.Where(r => r.StartIsEnabled);
                var gpiStopControls = gpiControls.Where(r => r.StopIsEnabled);

                var inventoryStartTriggers = new ObservableCollection<InventoryStartTrigger>();
                foreach (var x in gpiStartControls)
                {
                    AddStartTrigger(x, inventoryStartTriggers);
                }

                var inventoryStopTriggers = new ObservableCollection<InventoryStopTrigger>();
                foreach (var x in gpiStopControls)
                {
                    AddStopTrigger(x, inventoryStopTriggers);
                }

                // Both lists are cleared first, so an empty result is sent as null rather than as
                // an empty list. For example, start on port 2 with Both and port 3 with Low gives
                // start triggers (2, LowToHigh), (2, HighToLow) and (3, LowToHigh).
                SelectedPreset.StartTriggers = null;
                SelectedPreset.StopTriggers = null;
                if (inventoryStartTriggers.Count > 0)
                {
                    SelectedPreset.StartTriggers = inventoryStartTriggers;
                }

                if (inventoryStopTriggers.Count > 0)
                {
                    SelectedPreset.StopTriggers = inventoryStopTriggers;
                }
            }
        }

        /// <summary>
        /// Appends one start trigger for Low or High and two for Both on the control's port; any
        /// other level adds nothing.
        /// </summary>
        private void AddStartTrigger(IGpiControl x, ObservableCollection<InventoryStartTrigger> inventoryStartTriggers)
        {
            // Low maps to a LowToHigh transition and High to HighToLow; Both adds one of each.
            switch (x.StartTriggerLevel)
            {
                case GpiTriggerLevel.Low:
                    var lowStartTrigger = new InventoryStartTrigger
                    {
                        GpiTransitionEvent = new GpiTransitionEvent
                        {
                            Gpi = (int)x.Port,
                            Transition = GpiTransitionEventTransition.LowToHigh
                        }
                    };

                    inventoryStartTriggers.Add(lowStartTrigger);
                    break;
                case GpiTriggerLevel.High:
                    var highStartTrigger = new InventoryStartTrigger
                    {
                        GpiTransitionEvent = new GpiTransitionEvent
                        {
                            Gpi = (int)x.Port,
                            Transition = GpiTransitionEventTransition.HighToLow
                        }
                    };

                    inventoryStartTriggers.Add(highStartTrigger);
                    break;
                case GpiTriggerLevel.Both:
                    var startTriggerLowToHigh = new InventoryStartTrigger
                    {
                        GpiTransitionEvent = new GpiTransitionEvent
                        {
                            Gpi = (int)x.Port,
                            Transition = GpiTransitionEventTransition.LowToHigh
                        }
                    };
                    inventoryStartTriggers.Add(startTriggerLowToHigh);

                    var startTriggerHighToLow = new InventoryStartTrigger
                    {
                        GpiTransitionEvent = new GpiTransitionEvent
                        {
                            Gpi = (int)x.Port,
                            Transition = GpiTransitionEventTransition.HighToLow
                        }
                    };
                    inventoryStartTriggers.Add(startTriggerHighToLow);
                    break;
            }
        }

        /// <summary>
        /// Same level-to-transition mapping as AddStartTrigger, producing stop triggers instead.
        /// </summary>
        private void AddStopTrigger(IGpiControl x, ObservableCollection<InventoryStopTrigger> inventoryStopTriggers)
        {
            switch (x.StopTriggerLevel)
            {
                case GpiTriggerLevel.Low:
                    var lowStopTrigger = new InventoryStopTrigger
                    {
                        GpiTransitionEvent = new GpiTransitionEvent
                        {
                            Gpi = (int)x.Port,
                            Transition = GpiTransitionEventTransition.LowToHigh
                        }
                    };

                    inventoryStopTriggers.Add(lowStopTrigger);
                    break;
                case GpiTriggerLevel.High:
                    var highStopTrigger = new InventoryStopTrigger
                    {
                        GpiTransitionEvent = new GpiTransitionEvent
                        {
                            Gpi = (int)x.Port,
                            Transition = GpiTransitionEventTransition.HighToLow
                        }
                    };

                    inventoryStopTriggers.Add(highStopTrigger);
                    break;
                case GpiTriggerLevel.Both:
                    var lowStartTrigger = new InventoryStopTrigger
                    {
                        GpiTransitionEvent = new GpiTransitionEvent
                        {
                            Gpi = (int)x.Port,
                            Transition = GpiTransitionEventTransition.LowToHigh
                        }
                    };
                    inventoryStopTriggers.Add(lowStartTrigger);

                    var highStartTrigger = new InventoryStopTrigger
                    {
                        GpiTransitionEvent = new GpiTransitionEvent
                        {
                            Gpi = (int)x.Port,
                            Transition = GpiTransitionEventTransition.HighToLow
                        }
                    };
                    inventoryStopTriggers.Add(highStartTrigger);
                    break;
            }
        }

        /// <summary>
        /// Turns TagFilterMode into the shared filter configuration. It assumes the selection still
        /// holds two filters, which Save's snapshot restores after each run.
        /// </summary>
        private void UpdateFilterConfiguration()
        {
            // Delete (in memory) the filters list
            if (TagFilterMode == TagFilterMode.None)
            {
                SelectedFilterConfiguration = null;
            }
            else if (TagFilterMode == TagFilterMode.Filter1AndFilter2)
            {
                SelectedFilterConfiguration.FilterLink = InventoryFilterConfigurationFilterLink.And;
            }
            else if (TagFilterMode == TagFilterMode.Filter1OrFilter2)
            {
                SelectedFilterConfiguration.FilterLink = InventoryFilterConfigurationFilterLink.Or;
            }
            else if (TagFilterMode == TagFilterMode.OnlyFilter1)
            {
                // OnlyFilter1 drops the second slot and OnlyFilter2 drops the first, leaving one
                // filter.
                SelectedFilterConfiguration.Filters.RemoveAt(1);
            }
            else if (TagFilterMode == TagFilterMode.OnlyFilter2)
            {
                SelectedFilterConfiguration.Filters.RemoveAt(0);
            }

            // apply the filters to every antenna
            foreach (var antConfig in SelectedPreset.AntennaConfigs)
            {
                // Every antenna receives the same configuration instance, or null in None mode, so
                // filtering is identical across antennas.
                antConfig.Filtering = SelectedFilterConfiguration;
            }
        }

        /// <summary>
        /// Saving is blocked while a copy is being named.
        /// </summary>
        private bool CanSave()
        {
            return !IsEditing;
        }

        public DelegateCommand CancelCommand { get; }
        /// <summary>
        /// Abandons any pending copy and collapses the view without saving.
        /// </summary>
        private void Cancel()
        {
            // Called through Execute, so the reject path runs regardless of CanFinishedCopying.
            FinishedCopyingCommand.Execute(false);
            _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.Inventory);
        }

        public DelegateCommand CopyCommand { get; }
        /// <summary>
        /// Starts naming a copy with a name made from the selected id; the view shows the name
        /// editor while IsEditing is true.
        /// </summary>
        private void Copy()
        {
            NewConfigurationName = AtlasUniqueString();
            IsEditing = true;
        }
        private bool CanCopy()
        {
            return !IsEditing;
        }

        public DelegateCommand<bool?> FinishedCopyingCommand { get; }
        /// <summary>
        /// Builds a name from the selected id through Uniquify against the ids already in
        /// PresetDescriptionList, then lowercases it.
        /// </summary>
        private string AtlasUniqueString()
        {
            return SelectedPresetDescription.Id.Uniquify(PresetDescriptionList, config => config.Id).ToLower();
        }
        /// <summary>
        /// Accepting copies the reader's stored version of the selected preset under the new name,
        /// so unsaved edits in the view are not part of the copy. Rejecting only regenerates the
        /// proposed name.
        /// </summary>
        private async void FinishedCopying(bool? accept)
        {
            if (accept.GetValueOrDefault())
            {
                var currentPreset = await SelectedAtlasDataSource.GetReaderInventoryPresetAsync(SelectedPresetDescription.Id);
                // Renaming the fetched preset is what creates a new preset rather than overwriting
                // the original.
                currentPreset.Id = NewConfigurationName;

                try
                {
                    await SelectedAtlasDataSource.SaveInventoryPresetAsync(currentPreset);
                    await RefreshPresetDescriptionList();

                    // The list is refreshed before this lookup so that it contains the new id,
                    // which then becomes the selection and is loaded.
                    SelectedPresetDescription = PresetDescriptionList.First(p => p.Id == currentPreset.Id);
                    SelectedPreset = await LoadPresetConfiguration(SelectedPresetDescription.Id);
                }
                catch (Exception ex)
                {
                    _dialogs.ShowOkError(ex.Message);
                    return;
                }
            }
            else
            {
                NewConfigurationName = AtlasUniqueString();
            }

            // Reached only on reject or on a successful copy; after a failure IsEditing stays
            // true, so the user can try another name.
            IsEditing = false;
        }
        /// <summary>
        /// Rejecting is always allowed; accepting needs the view model to have no validation
        /// errors.
        /// </summary>
        private bool CanFinishedCopying(bool? accept)
        {
            return (!accept.GetValueOrDefault()) || (!HasErrors);
        }

        public DelegateCommand ResetCommand { get; }
        /// <summary>
        /// Reloads the preset from the reader, discarding in-memory edits. When the selected
        /// description is no longer in the list, the last saved or navigated id is loaded instead.
        /// </summary>
        private async void Reset()
        {
            var configToLoad = PresetDescriptionList.IndexOf(SelectedPresetDescription) == -1 ?
                _originalPresetId : SelectedPreset.Id;

            // Only the preset is replaced; the shared filter selection and TagFilterMode keep
            // their current values.
            SelectedPreset = await SelectedAtlasDataSource.GetReaderInventoryPresetAsync(configToLoad);
        }

        public DelegateCommand DeleteCommand { get; }
        /// <summary>
        /// Deletes the selected preset on the reader; a failure shows its message and leaves the
        /// list and selection unchanged.
        /// </summary>
        private async void Delete()
        {
            try
            {
                await SelectedAtlasDataSource.DeleteInventoryPresetAsync(SelectedPresetDescription.Id);
            }
            catch (Exception ex)
            {
                _dialogs.ShowOkError(ex.Message);
                return;
            }

            // Refresh the list of profiles, reset selectedprofile, and load default settings
            await RefreshPresetDescriptionList();
            // After a deletion the first entry of the refreshed list becomes the selection and is
            // loaded.
            SelectedPresetDescription = PresetDescriptionList.First();

            SelectedPreset = await LoadPresetConfiguration(SelectedPresetDescription.Id);
        }
        /// <summary>
        /// Only presets outside the built-in ids can be deleted.
        /// </summary>
        private bool CanDelete()
        {
            return IsCustomPreset;
        }

        /// <summary>
        /// Re-checks every command guard; subscribed to PropertyChanged so that any property change
        /// reaches all commands.
        /// </summary>
        private void RaiseCommandEvents()
        {
            SaveCommand?.RaiseCanExecuteChanged();
            ResetCommand?.RaiseCanExecuteChanged();
            DeleteCommand?.RaiseCanExecuteChanged();
            CancelCommand?.RaiseCanExecuteChanged();
            AddAntennaCommand?.RaiseCanExecuteChanged();
            RemoveAntennaCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Always fetches a fresh copy from the reader, so each call yields a new preset instance.
        /// </summary>
        private Task<InventoryRequest> LoadPresetConfiguration(string selectedPresetId)
        {
            return SelectedAtlasDataSource.GetReaderInventoryPresetAsync(selectedPresetId);
        }

        #endregion

        #region INavigationAware

        /// <summary>
        /// The order is required: the data source comes first, then the list, then the schema and
        /// its value lists, and only then a preset, whose setter needs the schema.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            SelectedAtlasDataSource = (IAtlasInventoryDataSource)navigationContext.Parameters["DataSource"];
            // The list is fetched before the schema so that a preset can be chosen once the schema
            // has loaded.
            await RefreshPresetDescriptionList();

            try
            {
                // A schema that fails to deserialize shows an out-of-sync message and collapses
                // the view, and no preset is selected.
                await PopulateListItems();
            }
            catch (JsonSerializationException)
            {
                _dialogs.ShowOkError(Resources.ReaderConfiguration_ClientLibraryOutOfSyncErrorMessage);
                _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.Inventory);
                return;
            }

            // Chooses the data source's current preset if it is listed, otherwise the first entry.
            SelectedPresetDescription = PresetDescriptionList.FirstOrDefault(p => p.Id == SelectedAtlasDataSource.PresetId) ??
                PresetDescriptionList.First();

            SelectedPreset = await LoadPresetConfiguration(SelectedPresetDescription.Id);
            // Records the loaded id as the starting fallback for Reset.
            _originalPresetId = SelectedPreset.Id;

            RaiseCommandEvents();
        }

        /// <summary>
        /// Replaces the collection instance rather than its contents, so bindings see a property
        /// change.
        /// </summary>
        private async Task RefreshPresetDescriptionList()
        {
            PresetDescriptionList = await SelectedAtlasDataSource.GetReaderInventoryPresetListAsync();
        }

        /// <summary>
        /// Reads the schema once and derives every option list the view binds to from its antenna
        /// properties.
        /// </summary>
        private async Task PopulateListItems()
        {
            InventoryRequestSchema = await SelectedAtlasDataSource.GetReaderInventorySchemaAsync();

            SetGpiTriggerLevels(SelectedAtlasDataSource.ProductModel);

            // The enum arrays in the schema are deserialized straight into enum lists; a mismatch
            // raises JsonSerializationException, which OnNavigatedTo handles.
            var searchModeList = GetConfigurationProperty<List<InventorySearchMode>>(InventoryRequestSchema,
                "inventorySearchMode", "enum");
            SearchModes = _searchModeToString.Where(kvp => searchModeList.Contains(kvp.Key))
                .ToDictionary(i => i.Key, i => i.Value);

            // Enumerable.Range takes a start and a count, so the list starts at the schema minimum
            // and holds maximum+1 entries; for minimum 0 and maximum 3 this gives 0, 1, 2, 3.
            Sessions = Enumerable.Range(GetConfigurationProperty<int>(InventoryRequestSchema, "inventorySession", "minimum"),
                GetConfigurationProperty<int>(InventoryRequestSchema, "inventorySession", "maximum") + 1).ToList();

            // Both power bounds are read from the schema's transmitPowerCdbm limits and converted
            // with ToDbm before stepping.
            TransmitPowersInDbm = GetTxPowersInDbmList(
                GetConfigurationProperty<int>(InventoryRequestSchema, "transmitPowerCdbm", "minimum").ToDbm(),
                GetConfigurationProperty<int>(InventoryRequestSchema, "transmitPowerCdbm", "maximum").ToDbm());

            // RF modes are limited in the same way to those the schema's rfMode enum allows.
            var rfModesList = GetConfigurationProperty<List<RfMode>>(InventoryRequestSchema, "rfMode", "enum");
            RfModes = _rfModeToString.Where(kvp => rfModesList.Contains(kvp.Key))
                .ToDictionary(i => i.Key, i => i.Value);
        }

        /// <summary>
        /// Only the "R700" product model adds the Both level; any other or empty model offers Low
        /// and High.
        /// </summary>
        private void SetGpiTriggerLevels(string productModel)
        {
            if (!string.IsNullOrEmpty(productModel) &&
                productModel.Equals("R700"))
            {
                GpiTriggerLevels = new List<GpiTriggerLevel>
                {
                    GpiTriggerLevel.Low,
                    GpiTriggerLevel.High,
                    GpiTriggerLevel.Both
                };
            }
            else
            {
                GpiTriggerLevels = new List<GpiTriggerLevel>
                {
                    GpiTriggerLevel.Low,
                    GpiTriggerLevel.High
                };
            }
        }

        /// <summary>
        /// Prism reuses this instance only when the navigation parameter is an inventory data
        /// source equal to the one already shown.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            var data = navigationContext.Parameters["DataSource"];
            // Uses the data source's own Equals; a different source leads Prism to use another
            // view instance.
            return data is IAtlasInventoryDataSource && SelectedAtlasDataSource.Equals(data);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Lists every power from the minimum upwards in steps of the data source's minimum step,
        /// including the maximum when a step lands on it: 10 to 12 in steps of 0.25 gives 9 values.
        /// </summary>
        private List<double> GetTxPowersInDbmList(double minTxPower, double maxTxPower)
        {
            var txPowersList = new List<double>();
            // The step is added on each pass, so the values are min, min+step, min+2·step and so
            // on up to the maximum.
            for (var txPower = minTxPower; txPower <= maxTxPower; txPower += SelectedAtlasDataSource.MinPowerStepDbm)
            {
                txPowersList.Add(txPower);
            }

            return txPowersList;
        }

        /// <summary>
        /// Reads a value from the antenna item properties by a key path: ("antennaPort", "maximum")
        /// reads properties.antennaConfigs.items.properties.antennaPort.maximum and converts it to
        /// T.
        /// </summary>
        private static T GetConfigurationProperty<T>(InventorySchemaAndPresetsResponse schema, params string[] path)
        {
            // get the (currently identical) definition for each port
            JToken current = SelectedPropertyForEachPort(schema);

            // step through the path elements to dig the property deeper into the schema
            current = path.Aggregate(current, (current1, index) => current1[index]);

            // ToObject converts the JSON value to T, for example an integer limit or a list of
            // enum values.
            return current.ToObject<T>();
        }

        /// <summary>
        /// Casts the raw schema to a JObject and walks down to the per-antenna property definitions
        /// that all limits in this class are read from.
        /// </summary>
        private static JToken SelectedPropertyForEachPort(InventorySchemaAndPresetsResponse schema)
        {
            return ((JObject)schema.Schema)["properties"]["antennaConfigs"]["items"]["properties"];
        }
        #endregion
    }
}
