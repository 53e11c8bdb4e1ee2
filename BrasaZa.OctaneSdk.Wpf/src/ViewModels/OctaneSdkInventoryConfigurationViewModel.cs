/*
 * Edits the inventory settings profiles of one reader data source. On navigation it loads the
 * stored profiles, selects the one the source is running (or the one named "Default"), and
 * projects that profile into bindable properties whose setters write straight back into the
 * selected profile's Content. Copy, delete, import and reset change the in-memory list; new copies
 * wait in AddedConfigs and removals in ToDelete until Save applies the selected profile to the
 * reader, records it as last selected, writes every modifiable profile and deletes the queued
 * ones. Each raised property change reruns validation, and its errors gate Save and the copy
 * confirmation. Cancel reloads the profiles from storage and drops both pending lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using BrasaZa.Configuration;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Wpf.Properties;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using MahApps.Metro.Controls.Dialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using Org.LLRP.LTK.LLRPV1.Impinj;
using BrasaZa.OctaneSdk.Regulatory;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    public partial class OctaneSdkInventoryConfigurationViewModel : ValidatableBindableBase,
        IOctaneSdkInventoryConfigurationViewModel,
        IConfirmNavigationRequest

    {
        /// <summary>
        /// Used to publish apply failures and the view-collapse event; the constructor subscribes
        /// to CancelPendingChangesEvent through its parameter.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Profile type key passed to every configuration manager call and used to index
        /// ShowcaseSourceSettings when the last selected profile is stored.
        /// </summary>
        private const string ProfileType = "Inventory";
        /// <summary>
        /// The profile last applied to the reader, set on navigation, Save and Import. CanSave
        /// compares its name with the selection, a failed apply reverts the data source to it, and
        /// Cancel reselects by its name.
        /// </summary>
        private DataSourceConfig<Settings> _originalConfiguration;
        /// <summary>
        /// Clone taken when a copy is finished or before an import; Reset falls back to it when the
        /// selected profile is not found in ConfigurationList.
        /// </summary>
        private DataSourceConfig<Settings> _originalSelectedConfiguration;
        private readonly IOctaneConfigurationManager _configurationManager;
        private readonly IDialogs _dialogs;
        /// <summary>
        /// Dirty flag set through SettingPropertyChangedCommand and cleared after a successful
        /// apply or a fresh navigation; it is one of the conditions that enable Save.
        /// </summary>
        private bool _settingPropertyChanged;

        /// <summary>
        /// One checkbox row per frequency the source offers, rebuilt on each selection; a checked
        /// row means the frequency is listed in ReducedPowerFrequenciesInMhz in a hopping region,
        /// and in TxFrequenciesInMhz otherwise.
        /// </summary>
        public ObservableCollection<FrequencyConfiguration> FrequencyConfigurations { get; set; } =
            new ObservableCollection<FrequencyConfiguration>();

        private bool _frequencySettingsVisible;
        /// <summary>
        /// Set by Cancel so that ConfirmNavigationRequest skips the save prompt; cleared again in
        /// OnNavigatedTo.
        /// </summary>
        private bool _isCancelled;
        /// <summary>
        /// Set when a CancelPendingChangesEvent names this source's hostname; it also suppresses
        /// the save prompt and is cleared in OnNavigatedTo.
        /// </summary>
        private bool _cancelSaveChanges;

        /// <summary>
        /// Display text for known RF mode numbers, keyed by uint? to match the values in the
        /// source's RfModes; RfModes labels any mode missing here with the number itself.
        /// </summary>
        private readonly Dictionary<uint?, string> _rfModeToString = new Dictionary<uint?, string>
        {
            { 0, Resources.RfMode_MaxThroughput },
            { 1, Resources.RfMode_Hybrid },
            { 2, Resources.RfMode_DenseReaderM4 },
            { 3, Resources.RfMode_DenseReaderM8 },
            { 4, Resources.RfMode_MaxMiller },
            { 5, Resources.RfMode_DenseReaderM4Two },
            { 1000, Resources.RfMode_AutoSetDenseReader },
            { 1002, Resources.RfMode_AutoSetDenseReaderDeepScan },
            { 1003, Resources.RfMode_AutoSetStaticFast },
            { 1004, Resources.RfMode_AutoSetStaticDRM },
            { 1005, Resources.RfMode_AutoSetCustom}
        };

        /// <summary>
        /// Profiles removed from the list that also exist in storage; Save deletes them, and a
        /// non-empty list counts as a pending change in CanSave.
        /// </summary>
        internal readonly List<DataSourceConfig<Settings>> ToDelete =
            new List<DataSourceConfig<Settings>>();

        /// <summary>
        /// Copies created in this session; CanReset excludes them, and those not also in ToDelete
        /// count as pending changes in CanSave.
        /// </summary>
        internal readonly List<DataSourceConfig<Settings>> AddedConfigs =
            new List<DataSourceConfig<Settings>>();

        /// <summary>
        /// Checks the three dependencies for null, builds the commands with their CanExecute
        /// predicates and the label tables the view binds its choice lists to, and wires
        /// PropertyChanged to Validate.
        /// </summary>
        public OctaneSdkInventoryConfigurationViewModel(IOctaneConfigurationManager configurationManager,
            IEventAggregator eventAggregator, IDialogs dialogs)
        {
            _configurationManager =
                configurationManager ?? throw new ArgumentNullException(nameof(configurationManager));
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _dialogs = dialogs ?? throw new ArgumentNullException(nameof(dialogs));

            SaveCommand = new DelegateCommand(Save, CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            ImportCommand = new DelegateCommand(Import);
            ExportCommand = new DelegateCommand(Export);
            CopyCommand = new DelegateCommand(Copy, CanCopy);
            FinishCopyingCommand = new DelegateCommand<bool?>(FinishCopying, CanFinishCopying);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            DeleteCommand = new DelegateCommand(Delete, CanDelete);

            // The flag set here makes the next navigation away leave without asking to save; other
            // hostnames are ignored.
            eventAggregator.GetEvent<CancelPendingChangesEvent>().Subscribe(dataSourceHostName =>
            {
                if (dataSourceHostName.Equals(SelectedOctaneSdkDataSource.Hostname))
                    _cancelSaveChanges = true;
            });

            // Enum-to-label tables; the view shows the values and binds to the keys.
            SearchModes = new Dictionary<SearchMode, string>
            {
                { SearchMode.ReaderSelected, Resources.SearchMode_ReaderSelected },
                { SearchMode.SingleTarget, Resources.SearchMode_SingleTarget },
                { SearchMode.DualTarget, Resources.SearchMode_DualTarget },
                { SearchMode.TagFocus, Resources.SearchMode_TagFocus },
                { SearchMode.SingleTargetReset, Resources.SearchMode_SingleTargetReset },
                { SearchMode.DualTargetBtoASelect, Resources.SearchMode_DualTargetSelectBtoA }
            };

            TagFilterOptions = new Dictionary<TagFilterOp, string>
            {
                { TagFilterOp.Match, Resources.TagFilterOption_Match },
                { TagFilterOp.NotMatch, Resources.TagFilterOption_NotMatch }
            };

            TagFilterModes = new Dictionary<TagFilterMode, string>
            {
                { TagFilterMode.None, Resources.TagFilterMode_None },
                { TagFilterMode.OnlyFilter1, Resources.TagFilterMode_OnlyFilter1 },
                { TagFilterMode.OnlyFilter2, Resources.TagFilterMode_OnlyFilter2 },
                { TagFilterMode.Filter1AndFilter2, Resources.TagFilterMode_Fitler1ANDFilter2 },
                { TagFilterMode.Filter1OrFilter2, Resources.TagFilterMode_Filter1ORFilter2 }
            };

            MemoryBanks = new Dictionary<MemoryBank, string>
            {
                { MemoryBank.Reserved, Resources.MemoryBank_Reserved },
                { MemoryBank.Epc, Resources.MemoryBank_Epc },
                { MemoryBank.Tid, Resources.MemoryBank_Tid },
                { MemoryBank.User, Resources.MemoryBank_User }
            };

            GpiTriggerLevels = new List<GpiTriggerLevel> { GpiTriggerLevel.Low, GpiTriggerLevel.High };

            // Range(0, 4) yields 0, 1, 2 and 3, cast to ushort for the session choice list.
            Sessions = Enumerable.Range(0, 4).Select(i => (ushort)i).ToList();

            SelectAllAntennaListCommand = new DelegateCommand(SelectAllAntennaList);
            ClearAntennaListCommand = new DelegateCommand(ClearAntennaList);
            OptimizeAntennaListCommand = new DelegateCommand(OptimizeAntennaList);
            SelectAntennasCommand = new DelegateCommand(SelectAntennas);

            SettingPropertyChangedCommand = new DelegateCommand(SettingPropertyChanged);
            HandleMaxSensitivityCommand = new DelegateCommand(HandleMaxSensitivity);
            SelectAntennasRequest = new InteractionRequest<IConfirmation>();

            // Every raised property change triggers a full validation pass, so error state and
            // command enablement follow each edit.
            PropertyChanged += (sender, args) =>
            {
                Validate();
            };
        }

        public DelegateCommand SettingPropertyChangedCommand { get; set; }

        /// <summary>
        /// Raised by SelectAntennas; a view-side trigger shows the picker and invokes the callback
        /// with the user's answer.
        /// </summary>
        public InteractionRequest<IConfirmation> SelectAntennasRequest { get; set; }
        public DelegateCommand SelectAntennasCommand { get; }
        public DelegateCommand HandleMaxSensitivityCommand { get; }

        /// <summary>
        /// Hands the picker a clone so that a dismissed dialog leaves the selected profile
        /// untouched.
        /// </summary>
        private void SelectAntennas()
        {
            var antennaPickerParameters = new AntennaPickerParameters
            {
                DataSource = SelectedOctaneSdkDataSource,
                DataSourceConfig = SelectedConfiguration.Clone()
            };

            SelectAntennasRequest.Raise(new Confirmation
                                        {
                                            Content = antennaPickerParameters,
                                            Title = Resources
                                                        .InventoryConfiguration_AntennaPicker_PopUp_Title
                                        },
                                        confirmation =>
                                        {
                                            // On confirmation the edited clone replaces the old
                                            // entry at the same index and is selected, which
                                            // reprojects every bound property from it.
                                            if (confirmation.Confirmed)
                                            {
                                                var index = ConfigurationList.IndexOf(SelectedConfiguration);
                                                ConfigurationList[index] =
                                                    antennaPickerParameters.DataSourceConfig;
                                                SelectedConfiguration =
                                                    antennaPickerParameters.DataSourceConfig;
                                            }
                                        });
        }

        public Dictionary<TagFilterOp, string> TagFilterOptions { get; set; }
        public Dictionary<TagFilterMode, string> TagFilterModes { get; set; }
        public Dictionary<MemoryBank, string> MemoryBanks { get; set; }
        public List<GpiTriggerLevel> GpiTriggerLevels { get; }

        public string Title => Resources.InventoryConfiguration_Title;

        private ObservableCollection<DataSourceConfig<Settings>> _configurationList;

        public ObservableCollection<DataSourceConfig<Settings>> ConfigurationList
        {
            get => _configurationList;
            set => SetProperty(ref _configurationList, value);
        }

        private DataSourceConfig<Settings> _selectedConfiguration;

        /// <summary>
        /// The setter has no equality check, so assigning the same object again still rebuilds
        /// every derived value. A null value skips the projection but still raises the change and
        /// refreshes the commands.
        /// </summary>
        public DataSourceConfig<Settings> SelectedConfiguration
        {
            get => _selectedConfiguration;
            set
            {
                _selectedConfiguration = value;
                if (value != null)
                {
                    // A new wrapper is built around the selected Content on every selection; the
                    // GPI controls and GPI validation read from it.
                    InventoryDataSourceConfiguration =
                        new OctaneSdkInventoryDataSourceConfiguration(_selectedConfiguration.Content);

                    SetTxPower();
                    SetRxSensitivity();
                    SetFrequencyConfigurations();
                    // Lists enabled ports in their current order, e.g. ports 1 and 3 enabled gives
                    // "1, 3". Its setter reparses the text and writes IsEnabled back from the same
                    // ports, so the enabled set stays as it was.
                    AntennaListString = string.Join(", ",
                                                    SelectedConfiguration.Content.Antennas.AntennaConfigs
                                                        .Where(a => a.IsEnabled).Select(a => a.PortNumber));

                    ReportDoppler = _selectedConfiguration.Content.Report.IncludeDopplerFrequency;

                    GpiControls = InventoryDataSourceConfiguration.GpiConfiguration.GpiControls;

                    // The tag filter getters read through SelectedConfiguration and have no
                    // backing fields, so the view only refreshes them when these changes are
                    // raised.
                    RaisePropertyChanged(nameof(TagFilterMode));
                    RaisePropertyChanged(nameof(TagFilter1Mask));
                    RaisePropertyChanged(nameof(TagFilter1BitCount));
                    RaisePropertyChanged(nameof(TagFilter1BitPointer));
                    RaisePropertyChanged(nameof(TagFilter2Mask));
                    RaisePropertyChanged(nameof(TagFilter2BitCount));
                    RaisePropertyChanged(nameof(TagFilter2BitPointer));
                    RaisePropertyChanged(nameof(RfModes));
                    
                    // Runs after SetRxSensitivity so the checkbox reflects the antenna values just
                    // projected.
                    CheckIfMaxNeedsToBeUnchecked();
                }

                RaisePropertyChanged(nameof(SelectedConfiguration));
                RaiseCommandEvents();
            }
        }

        private IInventoryDataSourceConfiguration _inventoryDataSourceConfiguration;

        public IInventoryDataSourceConfiguration InventoryDataSourceConfiguration
        {
            get => _inventoryDataSourceConfiguration;
            set => SetProperty(ref _inventoryDataSourceConfiguration, value);
        }

        /// <summary>
        /// When every antenna has MaxTxPower set, the field shows the source's highest available
        /// power. Otherwise it shows the first antenna's power if all antennas agree within 0.001
        /// dBm, and null if they differ: 30.0, 30.0 and 25.5 give null, so the field stays blank
        /// and the setter leaves the per-antenna values alone. First requires at least one antenna
        /// config.
        /// </summary>
        private void SetTxPower()
        {
            var antConfigs = SelectedConfiguration.Content.Antennas.AntennaConfigs;

            if (antConfigs.All(a => a.MaxTxPower))
                TxPowerInDbm = SelectedOctaneSdkDataSource.TxPowersInDbm.Max();
            else
            {
                var txPower = antConfigs.First().TxPowerInDbm;
                TxPowerInDbm = antConfigs.All(a => Math.Abs(a.TxPowerInDbm - txPower) < 0.001) ? txPower : (double?)null;
            }
        }

        /// <summary>
        /// Invoked by the view when a setting changes; it marks the profile dirty and refreshes the
        /// frequency summary text and command states.
        /// </summary>
        private void SettingPropertyChanged()
        {
            _settingPropertyChanged = true;
            RaisePropertyChanged(nameof(CustomFrequencyConfigurationState));
            RaiseCommandEvents();
        }

        /// <summary>
        /// Only a checked box acts; unchecking leaves the current sensitivity value in place.
        /// </summary>
        private void HandleMaxSensitivity()
        {
            if (MaxSensitivityAll)
            {
                SetAllSensitivitiesToMax();
            }
        }

        /// <summary>
        /// The lowest value in the source's RxSensitivities is treated as maximum sensitivity; the
        /// RxSensitivityInDbm setter writes it to the antennas.
        /// </summary>
        private void SetAllSensitivitiesToMax()
        {
            RxSensitivityInDbm = SelectedOctaneSdkDataSource.RxSensitivities.Min();
        }

        /// <summary>
        /// True when every antenna is flagged MaxRxSensitivity or every antenna already holds the
        /// lowest available value; a mix of the two, or no selection, gives false.
        /// </summary>
        private bool AreAllSensitivitiesAtMax()
        {
            if (SelectedConfiguration == null)
                return false;

            var antConfigs = SelectedConfiguration.Content.Antennas.AntennaConfigs;

            return antConfigs.All(a => a.MaxRxSensitivity) ||
                antConfigs.All(a => a.RxSensitivityInDbm == SelectedOctaneSdkDataSource.RxSensitivities.Min());
        }

        private void CheckIfMaxNeedsToBeUnchecked()
        {
            MaxSensitivityAll = AreAllSensitivitiesAtMax();
        }

        /// <summary>
        /// Same agreement rule as SetTxPower: values equal within 0.001 dBm are shown, differing
        /// values show null and leave the antennas untouched.
        /// </summary>
        private void SetRxSensitivity()
        {
            if (AreAllSensitivitiesAtMax())
            {
                SetAllSensitivitiesToMax();
                return;
            }

            var antConfigs = SelectedConfiguration.Content.Antennas.AntennaConfigs;
            var rxSensitivity = antConfigs.First().RxSensitivityInDbm;
            RxSensitivityInDbm = antConfigs.All(a => Math.Abs(a.RxSensitivityInDbm - rxSensitivity) < 0.001) ? rxSensitivity : (double?)null;
        }

        private bool _maxSens;
        public bool MaxSensitivityAll
        {
            get => _maxSens;
            set => SetProperty(ref _maxSens, value);
        }

        /// <summary>
        /// Visibility is set true first and turned off only when the source cannot configure
        /// frequencies or has no regulatory region set. Hopping regions other than Multiserver mark
        /// rows from ReducedPowerFrequenciesInMhz, and all others from TxFrequenciesInMhz;
        /// SaveTxFrequencies uses the same test, so the checkboxes go back into the list they came
        /// from.
        /// </summary>
        private void SetFrequencyConfigurations()
        {
            FrequencyConfigurations.Clear();

            FrequencySettingsVisible = true;

            if (SelectedOctaneSdkDataSource.IsFrequencyConfigurationCapable &&
                SelectedOctaneSdkDataSource.RegulatoryRegion != ENUM_ImpinjRegulatoryRegion.NotConfigured)
            {
                if (SelectedOctaneSdkDataSource.IsHoppingRegion && SelectedOctaneSdkDataSource.RegulatoryRegion != ENUM_ImpinjRegulatoryRegion.Multiserver)
                {
                    foreach (var freq in SelectedOctaneSdkDataSource.TxFrequencies)
                    {
                        FrequencyConfigurations.Add(new FrequencyConfiguration(freq,
                            SelectedConfiguration.Content.ReducedPowerFrequenciesInMhz.Contains(freq)));
                    }
                }
                else
                {
                    foreach (var freq in SelectedOctaneSdkDataSource.TxFrequencies)
                    {
                        FrequencyConfigurations.Add(new FrequencyConfiguration(freq,
                            SelectedConfiguration.Content.TxFrequenciesInMhz.Contains(freq)));
                    }
                }

                RaisePropertyChanged(nameof(CustomFrequencyConfigurationState));
            }
            else
            {
                FrequencySettingsVisible = false;
            }
        }

        private IOctaneInventoryDataSource _selectedInventoryDataSource;

        public IOctaneInventoryDataSource SelectedOctaneSdkDataSource
        {
            get => _selectedInventoryDataSource;
            set => SetProperty(ref _selectedInventoryDataSource, value);
        }

        /// <summary>
        /// Loads the profiles for the "DataSource" navigation parameter. The running profile's name
        /// is tried first and then "Default", and one of them must be present because
        /// SelectedConfiguration.Name is read right after. Uniquify proposes a copy name that is
        /// not used in the list. The flags are cleared last so the session starts with nothing
        /// pending.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            SelectedOctaneSdkDataSource =
                (IOctaneInventoryDataSource)navigationContext.Parameters["DataSource"];

            var profiles = await _configurationManager.GetProfiles(ProfileType,
                                                                   SelectedOctaneSdkDataSource.ModelNumber,
                                                                   SelectedOctaneSdkDataSource.UniqueId,
                                                                   SelectedOctaneSdkDataSource.AntennaCount);

            ConfigurationList = new ObservableCollection<DataSourceConfig<Settings>>(profiles);

            _originalConfiguration = ConfigurationList.FirstOrDefault(c =>
                                                                          c.Name == SelectedOctaneSdkDataSource
                                                                              .Configuration.Name);
            if (_originalConfiguration == null)
                _originalConfiguration = ConfigurationList.FirstOrDefault(c => c.Name == "Default");

            SelectedConfiguration = _originalConfiguration;
            NewConfigurationName =
                SelectedConfiguration.Name.Uniquify(ConfigurationList, config => config.Name, " ");
            _settingPropertyChanged = false;
            _isCancelled = false;
            _cancelSaveChanges = false;
        }

        /// <summary>
        /// This instance is reused only when navigation targets the same data source it already
        /// shows.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            var instance = navigationContext.Parameters["DataSource"];
            return instance is IOctaneInventoryDataSource && SelectedOctaneSdkDataSource.Equals(instance);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Asks to save only when something is pending and neither Cancel nor a
        /// CancelPendingChangesEvent intervened. Save is async void, so Execute returns at its
        /// first await and navigation continues without waiting for the apply to finish. Navigation
        /// is allowed whether or not the user saves.
        /// </summary>
        public async void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            if (CanSave() && !_isCancelled && !_cancelSaveChanges)
            {
                var messageResult = await _dialogs.ShowMetroDialogAffirmativeAndNegativeAsync(this,
                    Resources.Configuration_SaveChangesDialogTitle,
                    Resources.Configuration_SaveChangesDialogMessage,
                    Resources.Configuration_SaveChangesDialogAffirmativeButtonText,
                    Resources.Configuration_SaveChangesDialogNegativeButtonText);

                if (messageResult == MessageDialogResult.Affirmative)
                    SaveCommand.Execute();
            }

            continuationCallback(true);
        }

        private bool _isEditing;

        /// <summary>
        /// True while the copy-name entry is open; CanCopy and CanFinishCopying read it.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            internal set => SetProperty(ref _isEditing, value);
        }

        private string _newConfigurationName;

        /// <summary>
        /// Trims on assignment; null stays null.
        /// </summary>
        public string NewConfigurationName
        {
            get => _newConfigurationName;
            set => SetProperty(ref _newConfigurationName, value?.Trim());
        }

        public DelegateCommand CopyCommand { get; }

        private void Copy()
        {
            IsEditing = true;
        }

        private bool CanCopy()
        {
            return !IsEditing;
        }

        public DelegateCommand<bool?> FinishCopyingCommand { get; }

        /// <summary>
        /// Leaves copy mode first. For null, !accept is null and ?? gives true, and false gives
        /// true as well, so both return without copying; only true proceeds. The clone gets the new
        /// name, is made modifiable, is recorded in AddedConfigs and snapshotted for Reset, then is
        /// selected and appended to the list.
        /// </summary>
        private void FinishCopying(bool? accept)
        {
            IsEditing = false;
            
            if (!accept ?? true)
                return;

            var copiedConfig = SelectedConfiguration.Clone();
            copiedConfig.Name = NewConfigurationName.Trim();
            copiedConfig.IsModifiable = true;
            AddedConfigs.Add(copiedConfig);
            _originalSelectedConfiguration = copiedConfig.Clone();
            SelectedConfiguration = copiedConfig;
            ConfigurationList.Add(copiedConfig);
        }

        /// <summary>
        /// Both accept and decline need copy mode and a valid unused name. The non-short-circuit |
        /// then lets decline through whatever the errors are, while accept also needs HasErrors to
        /// be false.
        /// </summary>
        private bool CanFinishCopying(bool? accept)
        {
            if (!IsEditing)
                return false;

            if (!ValidateCopiedNameIsValid())
            {
                RaiseCommandEvents();
                return false;
            }

            return accept != true | !HasErrors;
        }

        public DelegateCommand ImportCommand { get; }

        /// <summary>
        /// The whole body sits in one try, so a failure from the configuration manager shows an
        /// error dialog. A name clash asks before overwriting. The profile is then selected and
        /// applied like Save. On apply failure the previous selection and applied profile are
        /// restored, the error is published and nothing is added. On success the profile is stored
        /// as last selected, added and saved, and the older entry with the same name is removed.
        /// </summary>
        private async void Import()
        {
            DataSourceConfig<Settings> importedProfile;
            try
            {
                importedProfile = await _configurationManager.ImportProfile();

                if (importedProfile == null)
                    return;

                // Captured before the imported profile is added, so the Remove further down
                // targets the existing entry rather than the new one; it is null when there is no
                // clash.
                var prevProfile = ConfigurationList.FirstOrDefault(config => config.Name.Equals(importedProfile.Name));
                var importedProfileIsDuplicate =
                    ConfigurationList.Any(config => config.Name.Equals(importedProfile.Name));

                if (importedProfileIsDuplicate)
                {
                    var result = await _dialogs.ShowMetroDialogAffirmativeAndNegativeAsync(this, string.Format(Resources.Configuration_OverwriteChangesDialogTitle, importedProfile.Name),
                                                                                           Resources.Configuration_OverwriteChangesDialogMessage,
                                                                                           Resources.Configuration_OverwriteDialogAffirmativeButtonText,
                                                                                           Resources.Configuration_OverwriteDialogNegativeButtonText);

                    if (result != MessageDialogResult.Affirmative)
                    {
                        return;
                    }
                }

                importedProfile.IsModifiable = true;
                // Snapshot of the outgoing selection, the fallback Reset uses.
                _originalSelectedConfiguration = SelectedConfiguration.Clone();
                var previousSelectedConfiguration = SelectedConfiguration;
                SelectedConfiguration = importedProfile;

                // The selection setter has just rebuilt the checkboxes from the imported profile,
                // so this writes the imported frequency lists back unchanged before they are
                // applied.
                SaveTxFrequencies();

                SelectedOctaneSdkDataSource.Configuration = SelectedConfiguration;

                try
                {
                    await SelectedOctaneSdkDataSource
                        .ApplyCurrentConfiguration();
                }
                catch (Exception exc)
                {
                    SelectedConfiguration = previousSelectedConfiguration;
                    SelectedOctaneSdkDataSource.Configuration = _originalConfiguration;
                    _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(new DataSourceException(Resources.ApplyConfiguration_ExceptionMessage, exc));
                    _settingPropertyChanged = false;
                    return;
                }

                _settingPropertyChanged = false;
                _originalConfiguration = SelectedConfiguration;

                var dataSourceSettings = await _configurationManager.LoadDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId);
                dataSourceSettings.ShowcaseSourceSettings[ProfileType].LastSelectedProfile = SelectedConfiguration.Name;

                await _configurationManager.SaveDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId,
                                                                   dataSourceSettings);

                ConfigurationList.Add(importedProfile);

                await _configurationManager.SaveProfile(SelectedOctaneSdkDataSource.UniqueId, ProfileType,
                                                        importedProfile,
                                                        SelectedOctaneSdkDataSource.AntennaCount);

                if (importedProfileIsDuplicate)
                {
                    ConfigurationList.Remove(prevProfile);
                }

                RaiseCommandEvents();
            }
            catch (Exception exc)
            {
                _dialogs.ShowOkError(exc.Message);
            }
        }

        public DelegateCommand ExportCommand { get; }

        /// <summary>
        /// Errors thrown by the export call are shown in an OK dialog.
        /// </summary>
        private void Export()
        {
            try
            {
                _configurationManager.ExportProfile(SelectedConfiguration);
            }
            catch (Exception exc)
            {
                _dialogs.ShowOkError(exc.Message);
            }
        }

        public DelegateCommand ResetCommand { get; }

        /// <summary>
        /// A profile found in the list is reloaded from storage by name. One not in the list falls
        /// back to the snapshot in _originalSelectedConfiguration. The result replaces the list
        /// entry at that index and becomes the selection, so every bound property is reprojected.
        /// </summary>
        private async void Reset()
        {
            var index = ConfigurationList.IndexOf(SelectedConfiguration);

            var resetConfig = index != -1
                ? await _configurationManager.ReloadProfile(ProfileType, SelectedOctaneSdkDataSource.ModelNumber,
                                                            SelectedOctaneSdkDataSource.UniqueId,
                                                            SelectedConfiguration.Name,
                                                            SelectedOctaneSdkDataSource.AntennaCount)
                : _originalSelectedConfiguration;

            ConfigurationList[index] = resetConfig;
            SelectedConfiguration = resetConfig;
        }

        private bool CanReset()
        {
            // We are allowed to reset anything that has been modified and saved before that isn't new
            return SelectedConfiguration != null && SelectedConfiguration.IsModifiable &&
                ConfigurationList.Except(AddedConfigs).Contains(SelectedConfiguration);
        }

        public DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// Only profiles that storage already holds under this name are queued in ToDelete; an
        /// unsaved copy is simply dropped from the list. Afterwards the previous entry is selected:
        /// deleting index 3 selects index 2, and deleting index 0 selects the entry that moves into
        /// index 0.
        /// </summary>
        private async void Delete()
        {
            if ((await _configurationManager.GetProfiles(ProfileType,
                                                         SelectedOctaneSdkDataSource.ModelNumber,
                                                         SelectedOctaneSdkDataSource.UniqueId,
                                                         SelectedOctaneSdkDataSource.AntennaCount))
                .Any(c => c.Name == SelectedConfiguration.Name))
            {
                ToDelete.Add(SelectedConfiguration);
            }

            var index = ConfigurationList.IndexOf(SelectedConfiguration);

            index = index >= 1 ? index - 1 : 0;

            ConfigurationList.Remove(SelectedConfiguration);

            SelectedConfiguration = ConfigurationList[index];
            RaiseCommandEvents();
        }

        /// <summary>
        /// Non-modifiable profiles and the one named "Default", which OnNavigatedTo falls back to,
        /// cannot be deleted.
        /// </summary>
        private bool CanDelete()
        {
            return SelectedConfiguration != null && SelectedConfiguration.IsModifiable &&
                SelectedConfiguration.Name != "Default";
        }

        public DelegateCommand SaveCommand { get; }

        /// <summary>
        /// Writes the checkbox state into the profile, then assigns and applies it to the reader.
        /// If the apply throws, the data source is pointed back at the last applied profile and the
        /// error is published; the pending lists and dirty flag are kept so the user can retry. On
        /// success it persists the last selected name, writes and deletes profiles, clears
        /// AddedConfigs and collapses the view.
        /// </summary>
        private async void Save()
        {
            SaveTxFrequencies();

            SelectedOctaneSdkDataSource.Configuration = SelectedConfiguration;

            try
            {
                await SelectedOctaneSdkDataSource.ApplyCurrentConfiguration();
            }
            catch (Exception exc)
            {
                SelectedOctaneSdkDataSource.Configuration = _originalConfiguration;
                _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(new DataSourceException(Resources.ApplyConfiguration_ExceptionMessage, exc));
                return;
            }

            _settingPropertyChanged = false;
            _originalConfiguration = SelectedConfiguration;

            var dataSourceSettings = await _configurationManager.LoadDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId);
            dataSourceSettings.ShowcaseSourceSettings[ProfileType].LastSelectedProfile = SelectedConfiguration.Name;

            await _configurationManager.SaveDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId,
                                                               dataSourceSettings);

            // Profiles queued for deletion are skipped, and non-modifiable ones are never written.
            foreach (var config in ConfigurationList.Except(ToDelete))
            {
                if (config.IsModifiable)
                {
                    await _configurationManager.SaveProfile(SelectedOctaneSdkDataSource.UniqueId, ProfileType, config,
                                                            SelectedOctaneSdkDataSource.AntennaCount);
                }
            }

            // Iterates over a copy because each entry is removed from ToDelete inside the loop.
            foreach (var config in ToDelete.ToList())
            {
                _configurationManager.DeleteProfile(SelectedOctaneSdkDataSource.UniqueId, ProfileType, config,
                    SelectedOctaneSdkDataSource.AntennaCount);
                ToDelete.Remove(config);
            }

            AddedConfigs.Clear();
            RaiseCommandEvents();
            _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.InventoryConfiguration);
        }

        /// <summary>
        /// Replaces the target list's contents with the checked frequencies: two checked rows leave
        /// exactly those two frequencies in the list, whatever it held before.
        /// </summary>
        private void SaveTxFrequencies()
        {
            if (SelectedOctaneSdkDataSource.IsHoppingRegion && SelectedOctaneSdkDataSource.RegulatoryRegion != ENUM_ImpinjRegulatoryRegion.Multiserver)
            {
                SelectedConfiguration.Content.ReducedPowerFrequenciesInMhz.Clear();
                SelectedConfiguration.Content.ReducedPowerFrequenciesInMhz.AddRange(
                    FrequencyConfigurations
                        .Where(fc => fc.IsSelected)
                        .Select(fc => fc.Frequency));
            }
            else
            {
                SelectedConfiguration.Content.TxFrequenciesInMhz.Clear();
                SelectedConfiguration.Content.TxFrequenciesInMhz.AddRange(
                    FrequencyConfigurations
                        .Where(fc => fc.IsSelected)
                        .Select(fc => fc.Frequency));
            }
        }

        /// <summary>
        /// Pending means the selection differs by name from the applied profile, deletions are
        /// queued, copies are still unsaved, or a setting changed; any validation error blocks
        /// Save. The ?. operators keep a null selection from throwing.
        /// </summary>
        private bool CanSave()
        {
            return (_originalConfiguration?.Name != SelectedConfiguration?.Name ||
                    ToDelete.Any() || AddedConfigs.Except(ToDelete).Any() || _settingPropertyChanged) &&
                   !HasErrors;
        }

        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Sets the flag before any await so a navigation confirmation arriving during the reload
        /// does not prompt. The name is captured first because the list is then rebuilt from
        /// storage, which discards every in-memory edit, and the profile is reselected by that
        /// name.
        /// </summary>
        private async void Cancel()
        {
            _isCancelled = true;

            var originalConfigurationName = _originalConfiguration.Name;

            var configs = await _configurationManager.GetProfiles(ProfileType,
                                                                  SelectedOctaneSdkDataSource.ModelNumber,
                                                                  SelectedOctaneSdkDataSource.UniqueId,
                                                                  SelectedOctaneSdkDataSource.AntennaCount);

            ConfigurationList = new ObservableCollection<DataSourceConfig<Settings>>(configs);

            SelectedConfiguration =
                ConfigurationList.FirstOrDefault(c => c.Name == originalConfigurationName);

            ToDelete.Clear();
            AddedConfigs.Clear();

            // Passes false so copy mode ends without creating a copy.
            FinishCopyingCommand.Execute(false);

            _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.InventoryConfiguration);
        }

        /// <summary>
        /// Refreshes CanExecute for the five commands whose predicates depend on selection, pending
        /// lists or errors.
        /// </summary>
        private void RaiseCommandEvents()
        {
            SaveCommand.RaiseCanExecuteChanged();
            ResetCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            CancelCommand.RaiseCanExecuteChanged();
            CopyCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A new dictionary is built on each read. Before a source is set it returns the whole
        /// label table; afterwards only the modes the source reports, each labelled from the table
        /// or, if absent, with its number as text.
        /// </summary>
        public Dictionary<uint?, string> RfModes
        {
            get
            {
                if (SelectedOctaneSdkDataSource == null)
                    return _rfModeToString;

                return SelectedOctaneSdkDataSource.RfModes.ToDictionary(rfMode => rfMode,
                    rfMode => _rfModeToString.ContainsKey(rfMode)
                        ? _rfModeToString[rfMode]
                        : rfMode.ToString());
            }
        }

        public Dictionary<SearchMode, string> SearchModes { get; set; }

        public List<ushort> Sessions { get; set; }

        private double? _txPowerInDbm;

        /// <summary>
        /// Writes to Antennas.TxPowerInDbm only when the value changed and is not null, so the
        /// blank shown for mixed powers never overwrites the individual antennas.
        /// </summary>
        public double? TxPowerInDbm
        {
            get => _txPowerInDbm;
            set
            {
                if (SetProperty(ref _txPowerInDbm, value) && _txPowerInDbm != null)
                    SelectedConfiguration.Content.Antennas.TxPowerInDbm = (double)_txPowerInDbm;
            }
        }

        private string _antennaListString;

        /// <summary>
        /// Splits on spaces and commas, so "3, 1" gives ports 3 and 1. Each antenna is enabled only
        /// if its port is listed, and AntennaConfigs is then sorted with a comparer built from that
        /// list. Raising the change at the end triggers Validate.
        /// </summary>
        public string AntennaListString
        {
            get => _antennaListString;
            set
            {
                if (_antennaListString == value)
                    return;

                _antennaListString = value;
                List<int> antennaList;
                try
                {
                    antennaList = _antennaListString.Split(new[] { " ", "," }, StringSplitOptions.RemoveEmptyEntries)
                                                    .Select(int.Parse).ToList();
                }
                catch (Exception)
                {
                    // A non-numeric token keeps the typed text but leaves the antennas untouched;
                    // ValidateAntennaList reports the problem.
                    RaisePropertyChanged(nameof(AntennaListString));
                    return;
                }

                var antConfigs = SelectedConfiguration.Content.Antennas;
                foreach (var a in antConfigs)
                    a.IsEnabled = antennaList.Contains(a.PortNumber);

                antConfigs.AntennaConfigs.Sort(new AntennaComparer(antennaList));

                RaisePropertyChanged(nameof(AntennaListString));
            }
        }

        public DelegateCommand SelectAllAntennaListCommand { get; }

        /// <summary>
        /// Lists every port in ascending order: a source with ports 1 to 4 gives "1, 2, 3, 4".
        /// </summary>
        private void SelectAllAntennaList()
        {
            AntennaListString = string.Join(", ", SelectedConfiguration.Content.Antennas.AntennaConfigs
                                                                       .Select(a => a.PortNumber)
                                                                       .OrderBy(p => p));
        }

        public DelegateCommand ClearAntennaListCommand { get; }

        private void ClearAntennaList()
        {
            AntennaListString = string.Empty;
        }

        public DelegateCommand OptimizeAntennaListCommand { get; }

        private void OptimizeAntennaList()
        {
            // Uses the source's optimized port order as given.
            AntennaListString = string.Join(", ", SelectedOctaneSdkDataSource.OptimizedAntennaList);
        }

        /// <summary>
        /// The getter is null-safe, but the setter needs a selection. Setting a mask also sets the
        /// bit count at four bits per character, e.g. a four-character mask gives 16 and null gives
        /// 0.
        /// </summary>
        public string TagFilter1Mask
        {
            get => SelectedConfiguration?.Content.Filters.TagFilter1.TagMask;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter1.TagMask = value;
                TagFilter1BitCount = value != null ? value.Length * 4 : 0;
                RaisePropertyChanged(nameof(TagFilter1Mask));
            }
        }

        /// <summary>
        /// Can be set on its own after the mask, which overwrites it whenever the mask changes.
        /// </summary>
        public int TagFilter1BitCount
        {
            get => SelectedConfiguration?.Content.Filters.TagFilter1.BitCount ?? 0;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter1.BitCount = value;
                RaisePropertyChanged(nameof(TagFilter1BitCount));
            }
        }

        public ushort TagFilter1BitPointer
        {
            get => SelectedConfiguration?.Content.Filters.TagFilter1.BitPointer ?? 0;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter1.BitPointer = value;
                RaisePropertyChanged(nameof(TagFilter1BitPointer));
            }
        }

        /// <summary>
        /// Mirrors filter 1, including the four-bits-per-character count.
        /// </summary>
        public string TagFilter2Mask
        {
            get => SelectedConfiguration?.Content.Filters.TagFilter2.TagMask;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter2.TagMask = value;
                TagFilter2BitCount = value != null ? value.Length * 4 : 0;
                RaisePropertyChanged(nameof(TagFilter2Mask));
            }
        }

        public int TagFilter2BitCount
        {
            get => SelectedConfiguration?.Content.Filters.TagFilter2.BitCount ?? 0;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter2.BitCount = value;
                RaisePropertyChanged(nameof(TagFilter2BitCount));
            }
        }

        public ushort TagFilter2BitPointer
        {
            get => SelectedConfiguration?.Content.Filters.TagFilter2.BitPointer ?? 0;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter2.BitPointer = value;
                RaisePropertyChanged(nameof(TagFilter2BitPointer));
            }
        }

        /// <summary>
        /// Selects which of the two filters take part; with no selection the getter reports None.
        /// </summary>
        public TagFilterMode TagFilterMode
        {
            get => SelectedConfiguration?.Content.Filters.Mode ?? TagFilterMode.None;
            set
            {
                SelectedConfiguration.Content.Filters.Mode = value;
                RaisePropertyChanged(nameof(TagFilterMode));
            }
        }

        /// <summary>
        /// Raises the change on every assignment, even when the value is the same.
        /// </summary>
        public bool FrequencySettingsVisible
        {
            get => _frequencySettingsVisible;
            set
            {
                _frequencySettingsVisible = value;
                RaisePropertyChanged(nameof(FrequencySettingsVisible));
            }
        }

        /// <summary>
        /// Computed on each read; SettingPropertyChanged and SetFrequencyConfigurations raise it
        /// because the rows do not notify through this property.
        /// </summary>
        public string CustomFrequencyConfigurationState =>
            FrequencyConfigurations.Any(fc => fc.IsSelected) ? Resources.FrequencyOption_Enabled : Resources.FrequencyOption_Disabled;

        private double? _rxSensitivityInDbm;

        /// <summary>
        /// Writes to every antenna only when the value changed and is not null. It then rechecks
        /// the max box against the antenna values, so choosing the lowest available sensitivity
        /// checks it and any other uniform value unchecks it.
        /// </summary>
        public double? RxSensitivityInDbm
        {
            get => _rxSensitivityInDbm;
            set
            {
                if (SetProperty(ref _rxSensitivityInDbm, value) && _rxSensitivityInDbm != null)
                    SelectedConfiguration.Content.Antennas.RxSensitivityInDbm = (double)_rxSensitivityInDbm;

                CheckIfMaxNeedsToBeUnchecked();
            }
        }
        
        /// <summary>
        /// The name check runs even without a selection; the other checks read the selected
        /// profile. Commands are refreshed last because errors feed CanSave and CanFinishCopying.
        /// </summary>
        private void Validate()
        {
            ValidateNewConfigurationName();
            if (SelectedConfiguration != null)
            {
                ValidateAntennaList();
                ValidateTagFilters();
                ValidateFrequencies();
                ValidateGPIs();
                ValidateMiller8IfDopplerWanted();
            }

            RaiseCommandEvents();
        }

        private ObservableCollection<IGpiControl> _backingGPIControls;
        /// <summary>
        /// Holds the collection from InventoryDataSourceConfiguration, so edits made through these
        /// controls land in that wrapper.
        /// </summary>
        public ObservableCollection<IGpiControl> GpiControls
        {
            get => _backingGPIControls;
            set
            {
                SetProperty(ref _backingGPIControls, value);
            }
        }

        /// <summary>
        /// Doppler reporting requires RF mode 3, as the inline note says. The error is attached to
        /// ReportDoppler, and an empty array clears it.
        /// </summary>
        private void ValidateMiller8IfDopplerWanted()
        {
            var errors = new List<string>();

            if (ReportDoppler)
            {
                if (SelectedConfiguration.Content.RfMode != 3) // Miller 8
                {
                    errors.Add(Resources.InventoryConfig_DopplerRFModeError);
                }
            }

            SetErrors(() => ReportDoppler, errors.ToArray());
        }

        private bool _reportDoppler;
        /// <summary>
        /// The profile is written before SetProperty raises the change, so the Validate pass that
        /// follows sees the new value.
        /// </summary>
        public bool ReportDoppler
        {
            get => _reportDoppler;
            set
            {
                SelectedConfiguration.Content.Report.IncludeDopplerFrequency = value;
                SetProperty(ref _reportDoppler, value);
            }
        }

        /// <summary>
        /// A GPI with both start and stop enabled on the same trigger level is an error, with one
        /// message per offending control. Errors are cleared only when no conflict is found;
        /// without GPI support or controls, existing GpiControls errors are left as they are.
        /// </summary>
        private void ValidateGPIs()
        {
            var errors = new List<string>();

            if (GpiControls != null && InventoryDataSourceConfiguration.GpiConfiguration.SupportsGpi)
            {
                foreach (var gpiControl in GpiControls)
                {
                    if (gpiControl.StartIsEnabled && gpiControl.StopIsEnabled &&
                    gpiControl.StartTriggerLevel == gpiControl.StopTriggerLevel)
                    {
                        errors.Add("Same GPI cannot have identical levels for Start & Stop");
                        SetErrors(() => GpiControls, errors.ToArray());
                    }
                }
                if (errors.Count < 1)
                    SetErrors(() => GpiControls, errors.ToArray());
            }
        }

        /// <summary>
        /// Used by CanFinishCopying. It rejects blank names and any existing name, including the
        /// selected profile's own; Equals compares ordinally and case-sensitively. With no list
        /// loaded it returns false without setting an error.
        /// </summary>
        private bool ValidateCopiedNameIsValid()
        {
            if (ConfigurationList == null)
                return false;

            if (string.IsNullOrWhiteSpace(NewConfigurationName))
            {
                SetErrors(() => NewConfigurationName, Resources.InventoryConfiguration_NewConfigNameNullOrWhiteSpace);
                return false;
            }

            if (ConfigurationList.FirstOrDefault(c => c.Name.Equals(NewConfigurationName)) != null)
            {
                SetErrors(() => NewConfigurationName, Resources.InventoryConfiguration_ValidateAlreadyInUse);
                return false;
            }

            SetErrors(() => NewConfigurationName);
            return true;
        }

        /// <summary>
        /// Runs on every property change. Unlike the copy check it ignores the selected profile, so
        /// the proposed name counts as a clash only with other profiles; its errors raise HasErrors
        /// and so can block Save.
        /// </summary>
        private void ValidateNewConfigurationName()
        {
            if (string.IsNullOrWhiteSpace(NewConfigurationName))
            {
                SetErrors(() => NewConfigurationName, Resources.InventoryConfiguration_NewConfigNameNullOrWhiteSpace);
                return;
            }

            if (ConfigurationList.Where(c => c != SelectedConfiguration)
                .Any(c => c.Name == NewConfigurationName))
            {
                SetErrors(() => NewConfigurationName, Resources.InventoryConfiguration_ValidateAlreadyInUse);
                return;
            }

            SetErrors(() => NewConfigurationName);
        }

        /// <summary>
        /// The pattern accepts positive integers without leading zeros, each optionally followed by
        /// a comma that may have spaces around it: "1, 3,4" and "1," pass, while "0,1", "1 2" and "
        /// 1" fail. Ports above Antennas.Length are rejected (with 4 antennas, "5" fails), then
        /// duplicates such as "1,1". int.Parse allows the spaces left around each entry.
        /// </summary>
        private void ValidateAntennaList()
        {
            var errors = new List<string>();

            if (string.IsNullOrWhiteSpace(AntennaListString))
            {
                errors.Add(Resources.InventoryConfiguration_AntennaListNullOrWhiteSpace);
            }
            else if (!Regex.IsMatch(AntennaListString, @"^(?:[1-9]\d*(?:\s*,\s*)?)+$"))
            {
                errors.Add(Resources.InventoryConfiguration_AntennaListCommasAndPositiveNumbersError);
            }
            else
            {
                var x = AntennaListString.Trim().Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                                         .Select(int.Parse).ToList();
                var maxAntenna = SelectedConfiguration.Content.Antennas.Length;

                if (x.Any(a => a < 0 || a > maxAntenna))
                {
                    errors.Add(string.Format(Resources.InventoryConfiguration_AntennaRangeError, maxAntenna));
                }
                else if (x.Count != x.Distinct().Count())
                {
                    errors.Add(Resources.InventoryConfiguration_DuplicateAntennasError);
                }
            }

            SetErrors(() => AntennaListString, errors.ToArray());
        }

        /// <summary>
        /// Applies only to FCC SKUs: exactly one checked frequency is too few and more than 16 is
        /// too many, while none is accepted. Other regions set an empty error list, clearing
        /// earlier messages.
        /// </summary>
        private void ValidateFrequencies()
        {
            var errors = new List<string>();

            if (SelectedOctaneSdkDataSource.SkuRegion == SkuRegion.Fcc)
            {
                if (FrequencyConfigurations.Count(fc => fc.IsSelected) == 1)
                    errors.Add(Resources.FrequencyOption_TooFewReducedPower);
                else if (FrequencyConfigurations.Count(fc => fc.IsSelected) > 16)
                    errors.Add(Resources.FrequencyOption_TooManyReducedPower);
            }

            SetErrors(() => FrequencyConfigurations, errors.ToArray());
        }
    }
}
