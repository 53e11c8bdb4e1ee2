/*
 * Backs the WPF editor for reader location profiles: it loads every profile for the data source it
 * is navigated to, lets the user copy, import, export, reset, delete and edit them, and then
 * applies and persists the result. Edits go straight into the selected profile's settings through
 * the bound properties. Pending creations and deletions wait in AddedConfigs and ToDelete until
 * Save applies the selection to the reader and writes or removes the stored profiles. Every
 * PropertyChanged reruns validation, which feeds CanSave and the other command guards. Leaving the
 * view prompts to save only while a save is possible and no cancel has happened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using BrasaZa.Configuration;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Infrastructure;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
using BrasaZa.UI.Infrastructure.Events;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using BrasaZa.UI.Infrastructure.Interfaces;
using MahApps.Metro.Controls.Dialogs;
using BrasaZa.DataSources.Events;
using BrasaZa.OctaneSdk.Wpf.Properties;
using Prism.Unity;
using UShort = System.UInt16;
using NullableUInt = System.Nullable<System.UInt32>;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    public partial class OctaneSdkLocationConfigurationViewModel : ValidatableBindableBase, IOctaneSdkLocationConfigurationViewModel, IConfirmNavigationRequest
    {
        private readonly IEventAggregator _eventAggregator;
        private const string ProfileType = @"Location";
        /// <summary>
        /// Profile treated as applied to the reader; Save and Import move it forward on success,
        /// and failed applies put it back on the data source. CanSave compares its name with the
        /// selection's name.
        /// </summary>
        private DataSourceConfig<Settings> _originalConfiguration;
        /// <summary>
        /// Snapshot of a freshly copied or imported profile. Reset falls back to it when the
        /// selected profile is not found in ConfigurationList.
        /// </summary>
        private DataSourceConfig<Settings> _originalSelectedConfiguration;
        private readonly IOctaneConfigurationManager _configurationManager;
        private readonly IDialogs _dialogs;
        /// <summary>
        /// Set by SettingPropertyChangedCommand when any bound setting is edited. It lets CanSave
        /// return true even though the selected profile's name has not changed, and it is cleared
        /// after a successful or failed apply and on navigation.
        /// </summary>
        private bool _settingPropertyChanged;
        private bool _frequencySettingsVisible;
        /// <summary>
        /// Profiles the user deleted that already exist in storage; Save deletes them and empties
        /// the list, while Cancel discards them.
        /// </summary>
        internal readonly List<DataSourceConfig<Settings>> ToDelete = new List<DataSourceConfig<Settings>>();
        /// <summary>
        /// Copies made with FinishCopying that are not yet saved. CanReset excludes them, because
        /// there is no stored version to reload.
        /// </summary>
        internal readonly List<DataSourceConfig<Settings>> AddedConfigs = new List<DataSourceConfig<Settings>>();
        /// <summary>
        /// Set by Cancel so that ConfirmNavigationRequest does not offer to save discarded changes;
        /// cleared again on the next navigation here.
        /// </summary>
        private bool _isCancelled;
        /// <summary>
        /// Set when a CancelPendingChangesEvent names this data source's host, which also
        /// suppresses the save prompt on navigation.
        /// </summary>
        private bool _cancelSaveChanges;
        /// <summary>
        /// Display names for reader modes, keyed by the mode's numeric value so they can be matched
        /// against the data source's RfModes list.
        /// </summary>
        readonly Dictionary<NullableUInt, string> _rfModeToString;
        private ObservableCollection<DataSourceConfig<Settings>> _configurationList;
        private DataSourceConfig<Settings> _selectedConfiguration;
        private IOctaneLocationDataSource _selectedLocationDataSource;
        private bool _isEditing;
        private string _newConfigurationName;
        /// <summary>
        /// Mirror of the selected profile's location transmit power. A null here means the field is
        /// empty, and that never reaches the profile.
        /// </summary>
        private double? _txPowerInDbm;
        /// <summary>
        /// One checkbox row per frequency the reader reports, rebuilt by SetFrequencyConfigurations
        /// and written back by SaveTxFrequencies.
        /// </summary>
        public ObservableCollection<FrequencyConfiguration> FrequencyConfigurations { get; set; } = new ObservableCollection<FrequencyConfiguration>();
        private string _disabledAntennaListString;

        /// <summary>
        /// All three dependencies are required; a null throws ArgumentNullException before any
        /// command or subscription is set up.
        /// </summary>
        public OctaneSdkLocationConfigurationViewModel(IOctaneConfigurationManager configurationManager, IEventAggregator eventAggregator, IDialogs dialogs)
        {
            _configurationManager = configurationManager ?? throw new ArgumentNullException(nameof(configurationManager));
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

            // Other views can tell this editor to drop its pending changes for a given host. The
            // check runs against the host of the data source selected at the time the event fires.
            eventAggregator.GetEvent<CancelPendingChangesEvent>().Subscribe(dataSourceHostName =>
            {
                if (dataSourceHostName.Equals(SelectedOctaneSdkDataSource.Hostname))
                {
                    _cancelSaveChanges = true;
                }
            });

            SearchModes = new Dictionary<SearchMode, string>
            {
                { SearchMode.ReaderSelected, Resources.SearchMode_ReaderSelected },
                { SearchMode.SingleTarget, Resources.SearchMode_SingleTarget },
                { SearchMode.DualTarget,Resources.SearchMode_DualTarget },
                { SearchMode.TagFocus, Resources.SearchMode_TagFocus },
                { SearchMode.SingleTargetReset, Resources.SearchMode_SingleTargetReset },
                { SearchMode.DualTargetBtoASelect, Resources.SearchMode_DualTargetSelectBtoA },
            };

            TagFilterOptions = new Dictionary<TagFilterOp, string>
            {
                {TagFilterOp.Match, Resources.TagFilterOption_Match },
                {TagFilterOp.NotMatch, Resources.TagFilterOption_NotMatch }
            };

            TagFilterModes = new Dictionary<TagFilterMode, string>
            {
                { TagFilterMode.None, Resources.TagFilterMode_None},
                { TagFilterMode.OnlyFilter1, Resources.TagFilterMode_OnlyFilter1},
                { TagFilterMode.OnlyFilter2, Resources.TagFilterMode_OnlyFilter2},
                { TagFilterMode.Filter1AndFilter2, Resources.TagFilterMode_Fitler1ANDFilter2},
                { TagFilterMode.Filter1OrFilter2, Resources.TagFilterMode_Filter1ORFilter2},
            };

            MemoryBanks = new Dictionary<MemoryBank, string>
            {
                {MemoryBank.Reserved, Resources.MemoryBank_Reserved},
                {MemoryBank.Epc, Resources.MemoryBank_Epc},
                {MemoryBank.Tid, Resources.MemoryBank_Tid},
                {MemoryBank.User, Resources.MemoryBank_User},

            };

            // Each ReaderMode is cast to uint so the keys match the values in
            // SelectedOctaneSdkDataSource.RfModes; modes missing here are shown by RfModes as
            // their number.
            _rfModeToString = new Dictionary<NullableUInt, string>
            {
                { (uint)Impinj.OctaneSdk.ReaderMode.MaxThroughput, Properties.Resources.RfMode_MaxThroughput },
                { (uint)Impinj.OctaneSdk.ReaderMode.Hybrid, Properties.Resources.RfMode_Hybrid },
                { (uint)Impinj.OctaneSdk.ReaderMode.DenseReaderM4, Properties.Resources.RfMode_DenseReaderM4 },
                { (uint)Impinj.OctaneSdk.ReaderMode.DenseReaderM8, Properties.Resources.RfMode_DenseReaderM8 },
                { (uint)Impinj.OctaneSdk.ReaderMode.MaxMiller, Properties.Resources.RfMode_MaxMiller },
                { (uint)Impinj.OctaneSdk.ReaderMode.DenseReaderM4Two, Properties.Resources.RfMode_DenseReaderM4Two },
                { (uint)Impinj.OctaneSdk.ReaderMode.AutoSetDenseReader, Properties.Resources.RfMode_AutoSetDenseReader },
                { (uint)Impinj.OctaneSdk.ReaderMode.AutoSetDenseReaderDeepScan, Properties.Resources.RfMode_AutoSetDenseReaderDeepScan },
                { (uint)Impinj.OctaneSdk.ReaderMode.AutoSetStaticFast, Properties.Resources.RfMode_AutoSetStaticFast },
                { (uint)Impinj.OctaneSdk.ReaderMode.AutoSetStaticDrm, Properties.Resources.RfMode_AutoSetStaticDRM },
                { (uint)Impinj.OctaneSdk.ReaderMode.AutoSetCustom, Properties.Resources.RfMode_AutoSetCustom }
            };

            GpiTriggerLevels = new List<GpiTriggerLevel>
            {
                GpiTriggerLevel.Low,
                GpiTriggerLevel.High
            };

            // Only sessions 2 and 3 are offered as choices for this profile type.
            Sessions = new List<UShort>
            {
                SessionId.S2,
                SessionId.S3
            };

            ClearAntennaListCommand = new DelegateCommand(ClearAntennaList);

            SelectAntennasCommand = new DelegateCommand(SelectAntennas);

            SettingPropertyChangedCommand = new DelegateCommand(SettingPropertyChanged);

            SelectAntennasRequest = new InteractionRequest<IConfirmation>();

            // Any property change, including those raised by the validators' own setters, reruns
            // validation and refreshes every command's CanExecute.
            PropertyChanged += (sender, args) => Validate();
        }

        public DelegateCommand SettingPropertyChangedCommand { get; set; }

        public InteractionRequest<IConfirmation> SelectAntennasRequest { get; set; }

        public DelegateCommand SelectAntennasCommand { get; }

        /// <summary>
        /// Opens the antenna picker on a clone of the selected profile, so cancelling the dialog
        /// leaves the live profile untouched.
        /// </summary>
        void SelectAntennas()
        {
            var parameters = new AntennaPickerParameters
            {
                DataSource = SelectedOctaneSdkDataSource,
                DataSourceConfig = SelectedConfiguration.Clone()
            };

            // Set antennas that are enabled
            SetAntennaPickerAntennaConfig(parameters);

            // On confirmation, a second clone receives the picked ports and replaces the selected
            // profile in place in ConfigurationList. Assigning it to SelectedConfiguration then
            // refreshes DisabledAntennaListString and the other derived fields.
            SelectAntennasRequest.Raise(new Confirmation { Content = parameters, Title = Resources.InventoryConfiguration_AntennaPicker_PopUp_Title },
                confirmation =>
                {
                    if (!confirmation.Confirmed) return;
                    var config = SelectedConfiguration.Clone();
                    SetDataSourceConfigDisabledAntennaList(config, parameters);
                    var index = ConfigurationList.IndexOf(SelectedConfiguration);
                    ConfigurationList[index] = config;
                    SelectedConfiguration = config;
                });
        }

        /// <summary>
        /// In the picker, a port's IsEnabled flag means "in the disabled list". For example, a
        /// disabled list of [2, 4] marks ports 2 and 4, and every other port is left unmarked.
        /// </summary>
        void SetAntennaPickerAntennaConfig(AntennaPickerParameters antennaPickerParameters)
        {
            var configAntennas = antennaPickerParameters.DataSourceConfig.Content.Antennas.AntennaConfigs;
            var configDisabledAntennaList = antennaPickerParameters.DataSourceConfig.Content.SpatialConfig.Location.DisabledAntennaList;
            foreach (var ant in configAntennas)
            {
                // IsEnabled is assigned for every antenna, so marks left over from earlier state
                // are overwritten rather than added to.
                ant.IsEnabled = configDisabledAntennaList.Contains(ant.PortNumber);
            }
        }

        /// <summary>
        /// Reverses SetAntennaPickerAntennaConfig: every port marked in the picker becomes an entry
        /// in the target profile's disabled list, in the picker's antenna order.
        /// </summary>
        void SetDataSourceConfigDisabledAntennaList(DataSourceConfig<Settings> dataSourceConfig, AntennaPickerParameters antennaPickerParameters)
        {
            var antennas = antennaPickerParameters.DataSourceConfig.Content.Antennas.AntennaConfigs;
            var configAntennaList = dataSourceConfig.Content.SpatialConfig.Location.DisabledAntennaList;
            // The list is cleared before it is refilled, so ports the user unmarked drop out
            // instead of lingering.
            configAntennaList.Clear();
            foreach (var antenna in antennas)
            {
                if (antenna.IsEnabled)
                {
                    configAntennaList.Add(antenna.PortNumber);
                }
            }
        }

        public Dictionary<TagFilterOp, string> TagFilterOptions { get; set; }

        public Dictionary<TagFilterMode, string> TagFilterModes { get; set; }

        public Dictionary<MemoryBank, string> MemoryBanks { get; set; }

        public List<GpiTriggerLevel> GpiTriggerLevels { get; }
        private void SettingPropertyChanged()
        {
            _settingPropertyChanged = true;
            RaisePropertyChanged(nameof(CustomFrequencyConfigurationState));
            RaiseCommandEvents();
        }

        public string Title => Resources.LocationConfiguration_Title;

        public ObservableCollection<DataSourceConfig<Settings>> ConfigurationList
        {
            get => _configurationList;
            set => SetProperty(ref _configurationList, value);
        }

        /// <summary>
        /// A plain setter rather than SetProperty, so change notifications and the derived refresh
        /// fire even when the same profile is assigned again. Callers rely on this after replacing
        /// a list entry.
        /// </summary>
        public DataSourceConfig<Settings> SelectedConfiguration
        {
            get => _selectedConfiguration;
            set
            {
                _selectedConfiguration = value;
                // A null selection, for example after Cancel finds no profile by the original
                // name, skips the derived refresh. The bound fields then keep their previous text.
                if (value != null)
                {
                    DisabledAntennaListString = string.Join(", ", value.Content.SpatialConfig.Location.DisabledAntennaList);
                    TxPowerInDbm = value.Content.SpatialConfig.Location.TxPowerInDbm;
                    SetFrequencyConfigurations();
                    RaisePropertyChanged(nameof(TagFilterMode));
                    RaisePropertyChanged(nameof(TagFilter1Mask));
                    RaisePropertyChanged(nameof(TagFilter1BitCount));
                    RaisePropertyChanged(nameof(TagFilter1BitPointer));
                    RaisePropertyChanged(nameof(TagFilter2Mask));
                    RaisePropertyChanged(nameof(TagFilter2BitCount));
                    RaisePropertyChanged(nameof(TagFilter2BitPointer));
                    RaisePropertyChanged(nameof(RfModes));
                }
                RaisePropertyChanged(nameof(SelectedConfiguration));
                RaiseCommandEvents();
            }
        }

        /// <summary>
        /// Builds the checkbox rows from the reader's frequency list. In a hopping region a checked
        /// row means a reduced-power frequency; otherwise it means a transmit frequency.
        /// SaveTxFrequencies reads the rows back under the same rule.
        /// </summary>
        void SetFrequencyConfigurations()
        {
            FrequencyConfigurations.Clear();
            FrequencySettingsVisible = true;
            // Readers without frequency configuration hide the section and get no rows, so
            // SaveTxFrequencies later clears the matching list on the profile.
            if (SelectedOctaneSdkDataSource.IsFrequencyConfigurationCapable)
            {
                if (SelectedOctaneSdkDataSource.IsHoppingRegion)
                {
                    foreach (var freq in SelectedOctaneSdkDataSource.TxFrequencies)
                    {
                        FrequencyConfigurations.Add(new FrequencyConfiguration(freq, SelectedConfiguration.Content.ReducedPowerFrequenciesInMhz.Contains(freq)));
                    }
                }
                else
                {
                    foreach (var freq in SelectedOctaneSdkDataSource.TxFrequencies)
                    {
                        FrequencyConfigurations.Add(new FrequencyConfiguration(freq, SelectedConfiguration.Content.TxFrequenciesInMhz.Contains(freq)));
                    }
                }
                RaisePropertyChanged(nameof(CustomFrequencyConfigurationState));
            }
            else
            {
                FrequencySettingsVisible = false;
            }
        }

        public IOctaneLocationDataSource SelectedOctaneSdkDataSource
        {
            get => _selectedLocationDataSource;
            set => SetProperty(ref _selectedLocationDataSource, value);
        }

        /// <summary>
        /// Runs when the view opens for a data source. It loads all stored profiles and selects the
        /// one matching the reader's current configuration name, falling back to the profile named
        /// "Default".
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Load all configurations for this data source, even the ones we don't have permission to modify.

            SelectedOctaneSdkDataSource = (IOctaneLocationDataSource)navigationContext.Parameters["DataSource"];

            var configuration = await _configurationManager.GetProfiles(ProfileType, SelectedOctaneSdkDataSource.ModelNumber, SelectedOctaneSdkDataSource.UniqueId, SelectedOctaneSdkDataSource.AntennaCount);
            ConfigurationList = new ObservableCollection<DataSourceConfig<Settings>>(configuration);

            _originalConfiguration = ConfigurationList.FirstOrDefault(c => c.Name == SelectedOctaneSdkDataSource.Configuration.Name);
            if (_originalConfiguration == null)
            {
                // If neither name matches, _originalConfiguration stays null and the next line's
                // SelectedConfiguration.Name throws.
                _originalConfiguration = ConfigurationList.FirstOrDefault(c => c.Name == "Default");
            }
            SelectedConfiguration = _originalConfiguration;

            // Suggests a name for a future copy, built by UniqueString.Uniquify from the selected
            // profile's name, the names already in the list, and a space separator.
            NewConfigurationName = UniqueString.Uniquify(SelectedConfiguration.Name, ConfigurationList, config => config.Name, " ");
            // The flags are reset after the selection is assigned, because assigning it can
            // trigger setters that mark the profile as changed.
            _settingPropertyChanged = false;
            _isCancelled = false;
            _cancelSaveChanges = false;
        }

        /// <summary>
        /// Prism reuses this instance only for the same data source object; any other parameter
        /// gets a new view model.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            var parameter = navigationContext.Parameters["DataSource"];
            return parameter is IOctaneLocationDataSource && SelectedOctaneSdkDataSource.Equals(parameter);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Navigation is never blocked: the callback always receives true. The dialog only decides
        /// whether Save runs first.
        /// </summary>
        public async void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            if (CanSave() && !_isCancelled && !_cancelSaveChanges)
            {
                // Configuration has been modified; ask the user what to do about it.
                var messageDialogResult = await _dialogs.ShowMetroDialogAffirmativeAndNegativeAsync(
                    this,
                            Resources.Configuration_SaveChangesDialogTitle,
                    Resources.Configuration_SaveChangesDialogMessage,
                    Resources.Configuration_SaveChangesDialogAffirmativeButtonText,
                    Resources.Configuration_SaveChangesDialogNegativeButtonText);
                if (messageDialogResult == MessageDialogResult.Affirmative)
                {
                    // Save is async void, so execution returns to this method at Save's first
                    // await and navigation continues before the apply and the storage writes
                    // finish.
                    SaveCommand.Execute();
                }
            }

            continuationCallback(true);
        }

        public bool IsEditing
        {
            get => _isEditing;

            internal set => SetProperty(ref _isEditing, value);
        }

        public string NewConfigurationName
        {
            get => _newConfigurationName;
            // Surrounding whitespace is trimmed on entry, so a name typed with spaces around it is
            // validated and compared in its trimmed form.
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
        /// A null or false argument only closes the name editor; Cancel uses that path. A true
        /// argument adds a modifiable clone of the selected profile under the new name.
        /// </summary>
        private void FinishCopying(bool? accept)
        {
            IsEditing = false;
            if (!accept.GetValueOrDefault())
            {
                return;
            }
            // The clone is tracked in AddedConfigs so CanSave turns true, and a second clone is
            // kept as the reset baseline. It is selected before being added to the list.
            var configuration = SelectedConfiguration.Clone();
            configuration.Name = NewConfigurationName.Trim();
            configuration.IsModifiable = true;
            AddedConfigs.Add(configuration);
            _originalSelectedConfiguration = configuration.Clone();
            SelectedConfiguration = configuration;
            ConfigurationList.Add(configuration);
        }

        /// <summary>
        /// Cancelling a copy is always allowed; accepting it requires that no validation errors
        /// exist, for example a blank or already used name.
        /// </summary>
        private bool CanFinishCopying(bool? accept)
        {
            return !accept.GetValueOrDefault() || !HasErrors;
        }

        public DelegateCommand ImportCommand { get; }
        /// <summary>
        /// Loads a profile file, asks before replacing a profile with the same name, applies the
        /// profile to the reader, then stores it and records it as the last selected profile. Any
        /// exception not handled inside is shown in an error dialog.
        /// </summary>
        private async void Import()
        {
            try
            {
                var importedProfile = await _configurationManager.ImportProfile();
                if (importedProfile != null)
                {
                    // The first profile with the same name is remembered before the list changes,
                    // so that exact entry can be removed once the import has been stored.
                    var prevProfile = ConfigurationList.FirstOrDefault(config => config.Name.Equals(importedProfile.Name));
                    var importedProfileIsDuplicate = ConfigurationList.Any(config => config.Name.Equals(importedProfile.Name));
                    if (importedProfileIsDuplicate)
                    {
                        //prompt user if they want to overwrite that profile
                        var messageDialogResult = await _dialogs.ShowMetroDialogAffirmativeAndNegativeAsync(
                            this, string.Format(Resources.Configuration_OverwriteChangesDialogTitle, importedProfile.Name),
                            Resources.Configuration_OverwriteChangesDialogMessage,
                            Resources.Configuration_OverwriteDialogAffirmativeButtonText,
                            Resources.Configuration_OverwriteDialogNegativeButtonText);
                        if (messageDialogResult != MessageDialogResult.Affirmative)
                        {
                            //if they do not want to, we exit this operation
                            return;
                        }
                    }

                    //otherwise, apply configuration
                    importedProfile.IsModifiable = true;
                    // The previous selection is kept so that a failed apply can restore the view.
                    // The data source is reset to the last applied profile instead.
                    var previousSelectedConfiguration = SelectedConfiguration;
                    _originalSelectedConfiguration = SelectedConfiguration.Clone();
                    SelectedConfiguration = importedProfile;
                    // The checkbox rows still reflect the imported profile, because assigning
                    // SelectedConfiguration rebuilt them just above.
                    SaveTxFrequencies();
                    SelectedOctaneSdkDataSource.Configuration = SelectedConfiguration;
                    try
                    {
                        await SelectedOctaneSdkDataSource.ApplyCurrentConfiguration();
                    }
                    catch (Exception e)
                    {
                        // On a failed apply the imported profile is not added or stored; the error
                        // is published to other listeners rather than shown here.
                        SelectedConfiguration = previousSelectedConfiguration;
                        SelectedOctaneSdkDataSource.Configuration = _originalConfiguration;
                        _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(
                            new DataSourceException(
                                Resources.ApplyConfiguration_ExceptionMessage, e));
                        _settingPropertyChanged = false;
                        return;
                    }
                    _settingPropertyChanged = false;
                    _originalConfiguration = SelectedConfiguration;

                    // Stores the imported profile's name as this data source's last selected
                    // Location profile, before the profile itself is saved.
                    var settings = await _configurationManager.LoadDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId);
                    settings.ShowcaseSourceSettings[ProfileType].LastSelectedProfile = SelectedConfiguration.Name;
                    await _configurationManager.SaveDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId, settings);

                    // The imported profile is appended first and the old duplicate removed
                    // afterwards. The list therefore ends with one entry of that name, and the old
                    // entry's position is lost.
                    ConfigurationList.Add(importedProfile);

                    await _configurationManager.SaveProfile(SelectedOctaneSdkDataSource.UniqueId, ProfileType, importedProfile, SelectedOctaneSdkDataSource.AntennaCount);

                    //remove old profile if it was a duplicate
                    if (importedProfileIsDuplicate)
                    {
                        ConfigurationList.Remove(prevProfile);
                    }

                    RaiseCommandEvents();
                }
            }
            catch (Exception ex)
            {
                _dialogs.ShowOkError(ex.Message);
            }
        }

        public DelegateCommand ExportCommand { get; }
        /// <summary>
        /// Hands the selected profile to the configuration manager; a synchronous exception from
        /// the export is shown in an error dialog.
        /// </summary>
        private void Export()
        {
            try
            {
                _configurationManager.ExportProfile(SelectedConfiguration);
            }
            catch (Exception ex)
            {
                _dialogs.ShowOkError(ex.Message);
            }
        }

        public DelegateCommand ResetCommand { get; }
        /// <summary>
        /// Replaces the selected profile with its stored version, reloaded by name. If the profile
        /// is not found in the list, the copy snapshot is used instead.
        /// </summary>
        private async void Reset()
        {
            var index = ConfigurationList.IndexOf(SelectedConfiguration);
            var configuration = index == -1
                ? _originalSelectedConfiguration
                : await _configurationManager.ReloadProfile(ProfileType, SelectedOctaneSdkDataSource.ModelNumber, SelectedOctaneSdkDataSource.UniqueId, SelectedConfiguration.Name, SelectedOctaneSdkDataSource.AntennaCount);
            ConfigurationList[index] = configuration;
            SelectedConfiguration = configuration;
        }

        private bool CanReset()
        {
            // Reset is offered only for modifiable profiles that are in the list and were not
            // created in this session, so a stored version exists to reload.
            return SelectedConfiguration != null && SelectedConfiguration.IsModifiable && ConfigurationList.Except(AddedConfigs).Contains(SelectedConfiguration);
        }

        public DelegateCommand DeleteCommand { get; }
        /// <summary>
        /// Removes the selected profile from the list and selects its neighbour. Only profiles that
        /// already exist in storage are queued in ToDelete; an unsaved copy is simply dropped.
        /// </summary>
        private async void Delete()
        {
            var profiles = await _configurationManager.GetProfiles(ProfileType, SelectedOctaneSdkDataSource.ModelNumber, SelectedOctaneSdkDataSource.UniqueId, SelectedOctaneSdkDataSource.AntennaCount);
            if (profiles.Any(c => c.Name == SelectedConfiguration.Name))
            {
                ToDelete.Add(SelectedConfiguration);
            }
            var index = ConfigurationList.IndexOf(SelectedConfiguration);
            // Moves the selection to the previous entry, or to the first one. For example,
            // deleting index 3 selects the item at index 2, and deleting index 0 selects the item
            // that moves into index 0.
            index = index < 1 ? 0 : index - 1;
            ConfigurationList.Remove(SelectedConfiguration);
            SelectedConfiguration = ConfigurationList[index];
            RaiseCommandEvents();
        }

        /// <summary>
        /// The profile named "Default" can never be deleted, since OnNavigatedTo falls back to it.
        /// </summary>
        private bool CanDelete()
        {
            return SelectedConfiguration != null && SelectedConfiguration.IsModifiable && SelectedConfiguration.Name != "Default";
        }

        public DelegateCommand SaveCommand { get; }
        /// <summary>
        /// Commits in a fixed order: frequency rows into the profile, apply to the reader, record
        /// the last selected profile, write every modifiable profile not pending deletion, delete
        /// the pending ones, and collapse the view. A failed apply stops everything before storage
        /// is touched.
        /// </summary>
        private async void Save()
        {
            SaveTxFrequencies();
            SelectedOctaneSdkDataSource.Configuration = SelectedConfiguration;
            try
            {
                await SelectedOctaneSdkDataSource.ApplyCurrentConfiguration();
            }
            catch (Exception e)
            {
                // Only the data source is put back to the last applied profile. The edited
                // selection, the pending lists and the change flag stay as they were, so the user
                // can retry.
                SelectedOctaneSdkDataSource.Configuration = _originalConfiguration;
                _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(
                                   new DataSourceException(
                                       Resources.ApplyConfiguration_ExceptionMessage, e));
                return;
            }
            // Clearing the flag and advancing the applied profile makes CanSave false, unless
            // copies or deletions are still pending.
            _settingPropertyChanged = false;
            _originalConfiguration = SelectedConfiguration;

            var settings = await _configurationManager.LoadDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId);
            settings.ShowcaseSourceSettings[ProfileType].LastSelectedProfile = SelectedConfiguration.Name;
            await _configurationManager.SaveDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId, settings);

            // Profiles waiting for deletion are skipped so they are not written back just before
            // they are removed.
            foreach (var configuration in ConfigurationList.Except(ToDelete))
            {
                if (configuration.IsModifiable)
                {
                    await _configurationManager.SaveProfile(SelectedOctaneSdkDataSource.UniqueId, ProfileType, configuration, SelectedOctaneSdkDataSource.AntennaCount);
                }
            }
            // Iterates over a snapshot, because the loop removes items from ToDelete while it
            // runs.
            foreach (var configuration in ToDelete.ToList())
            {
                _configurationManager.DeleteProfile(SelectedOctaneSdkDataSource.UniqueId, ProfileType, configuration, SelectedOctaneSdkDataSource.AntennaCount);
                ToDelete.Remove(configuration);
            }
            AddedConfigs.Clear();
            RaiseCommandEvents();

            _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.Location);
        }

        /// <summary>
        /// Rewrites one of the profile's frequency lists from the checked rows, under the same
        /// hopping rule as SetFrequencyConfigurations. For example, in a hopping region with rows
        /// 902.75 and 915.25 where only the second is checked, ReducedPowerFrequenciesInMhz becomes
        /// [915.25].
        /// </summary>
        void SaveTxFrequencies()
        {
            if (SelectedOctaneSdkDataSource.IsHoppingRegion)
            {
                SelectedConfiguration.Content.ReducedPowerFrequenciesInMhz.Clear();
                SelectedConfiguration.Content.ReducedPowerFrequenciesInMhz.AddRange(FrequencyConfigurations.Where(fc => fc.IsSelected).Select(fc => fc.Frequency));
            }
            else
            {
                SelectedConfiguration.Content.TxFrequenciesInMhz.Clear();
                SelectedConfiguration.Content.TxFrequenciesInMhz.AddRange(FrequencyConfigurations.Where(fc => fc.IsSelected).Select(fc => fc.Frequency));
            }
        }

        /// <summary>
        /// Saving requires no validation errors and at least one change: a different selected
        /// profile name, a pending deletion, an added copy not since deleted, or an edited setting.
        /// </summary>
        private bool CanSave()
        {
            return (_originalConfiguration?.Name != SelectedConfiguration?.Name ||
                ToDelete.Any() ||
                AddedConfigs.Except(ToDelete).Any() ||
                _settingPropertyChanged) &&
                !HasErrors;
        }

        public DelegateCommand CancelCommand { get; }
        /// <summary>
        /// Discards all unsaved work by reloading the stored profiles and reselecting the profile
        /// with the last applied name. The selection becomes null if that profile is not in
        /// storage.
        /// </summary>
        private async void Cancel()
        {
            // Set first, so a navigation prompt raised while the reload is awaited does not offer
            // to save.
            _isCancelled = true;

            var originalConfigurationName = _originalConfiguration.Name;

            var configuration = await _configurationManager.GetProfiles(ProfileType, SelectedOctaneSdkDataSource.ModelNumber, SelectedOctaneSdkDataSource.UniqueId, SelectedOctaneSdkDataSource.AntennaCount);
            ConfigurationList = new ObservableCollection<DataSourceConfig<Settings>>(configuration);
            SelectedConfiguration = ConfigurationList.FirstOrDefault(c => c.Name == originalConfigurationName);

            ToDelete.Clear();
            AddedConfigs.Clear();

            // Executing with false closes the copy-name editor without creating a copy.
            FinishCopyingCommand.Execute(false);

            _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.Location);
        }

        /// <summary>
        /// Command guards read several fields that the commands do not watch, so every change that
        /// could affect them must call this method.
        /// </summary>
        private void RaiseCommandEvents()
        {
            SaveCommand.RaiseCanExecuteChanged();
            ResetCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            CancelCommand.RaiseCanExecuteChanged();
            CopyCommand.RaiseCanExecuteChanged();
            FinishCopyingCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Without a data source the full name table is offered. Otherwise only the reader's modes
        /// are offered, each with its table name or its number as text; for example, a mode value
        /// missing from the table would show as "1003".
        /// </summary>
        public Dictionary<NullableUInt, string> RfModes => SelectedOctaneSdkDataSource == null ? _rfModeToString : SelectedOctaneSdkDataSource.RfModes.ToDictionary(rfMode => rfMode, rfMode => _rfModeToString.ContainsKey(rfMode) ? _rfModeToString[rfMode] : rfMode.ToString());

        public Dictionary<SearchMode, string> SearchModes { get; set; }

        public List<UShort> Sessions { get; set; }

        public double? TxPowerInDbm
        {
            get => _txPowerInDbm;
            set
            {
                // The profile is written only when the value actually changed and is not null, so
                // clearing the field keeps the previous power in the profile.
                if (SetProperty(ref _txPowerInDbm, value) && _txPowerInDbm != null)
                {
                    SelectedConfiguration.Content.SpatialConfig.Location.TxPowerInDbm = _txPowerInDbm.Value;
                }
            }
        }

        /// <summary>
        /// Parses free text into the profile's disabled antenna list. Spaces and commas both
        /// separate entries and empty pieces are dropped, so "1, 3 4" and "1,,3,4" both give [1, 3,
        /// 4], and an empty string gives an empty list.
        /// </summary>
        public string DisabledAntennaListString
        {
            get => _disabledAntennaListString;
            set
            {
                if (_disabledAntennaListString == value)
                {
                    return;
                }

                _disabledAntennaListString = value;

                var antennas = new List<UShort>();

                try
                {
                    // UShort.Parse throws on text such as "a" or "70000". In that case the typed
                    // text is kept for display, but the profile's list is left unchanged.
                    antennas = _disabledAntennaListString.Split(new[] { " ", "," }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(UShort.Parse).ToList();
                }
                catch (Exception)
                {
                    // The notification still fires on a parse failure, so validation runs and
                    // ValidateDisabledAntennas reports the bad text.
                    RaisePropertyChanged(nameof(DisabledAntennaListString));
                    return;
                }

                SelectedConfiguration.Content.SpatialConfig.Location.DisabledAntennaList = antennas;
                RaisePropertyChanged(nameof(DisabledAntennaListString));
            }
        }

        public DelegateCommand ClearAntennaListCommand { get; }
        private void ClearAntennaList()
        {
            DisabledAntennaListString = string.Empty;
        }

        /// <summary>
        /// Editing the mask also sets its bit count to four bits per character. For example, the
        /// mask "3000" gives a count of 16, and null gives 0.
        /// </summary>
        public string TagFilter1Mask
        {
            get => SelectedConfiguration?.Content.Filters.TagFilter1.TagMask;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter1.TagMask = value;
                TagFilter1BitCount = value == null ? 0 : value.Length * 4;
                RaisePropertyChanged(nameof(TagFilter1Mask));
            }
        }

        /// <summary>
        /// Reads fall back to 0 when nothing is selected, but writes assume a selected profile.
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
            get => SelectedConfiguration?.Content.Filters.TagFilter1.BitPointer ?? (ushort)0;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter1.BitPointer = value;
                RaisePropertyChanged(nameof(TagFilter1BitPointer));
            }
        }

        public string TagFilter2Mask
        {
            get => SelectedConfiguration?.Content.Filters.TagFilter2.TagMask;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter2.TagMask = value;
                TagFilter2BitCount = value == null ? 0 : value.Length * 4;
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
            get => SelectedConfiguration?.Content.Filters.TagFilter2.BitPointer ?? (ushort)0;
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter2.BitPointer = value;
                RaisePropertyChanged(nameof(TagFilter2BitPointer));
            }
        }

        /// <summary>
        /// Falls back to None while no profile is selected; the setter writes straight into the
        /// selected profile's filter settings.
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
        /// Always raises a notification, even when the value is unchanged.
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
        /// Reports the feature as enabled when at least one frequency row is checked;
        /// SettingPropertyChanged refreshes it after edits.
        /// </summary>
        public string CustomFrequencyConfigurationState => FrequencyConfigurations.Any(fc => fc.IsSelected) ? Resources.FrequencyOption_Enabled : Resources.FrequencyOption_Disabled;

        /// <summary>
        /// The name is checked in every state. The profile-dependent checks run only while a
        /// profile is selected, and each validator sets or clears its own errors, which then feed
        /// HasErrors.
        /// </summary>
        void Validate()
        {
            ValidateNewConfigurationName();
            if (SelectedConfiguration != null)
            {
                ValidateDisabledAntennas();
                ValidateTagFilters();
                ValidateFrequencies();
            }

            RaiseCommandEvents();
        }

        void ValidateNewConfigurationName()
        {
            // A blank name is reported first and stops the check, so a duplicate check never runs
            // on an empty name.
            if (string.IsNullOrWhiteSpace(NewConfigurationName))
            {
                SetErrors(() => NewConfigurationName, Resources.LocationConfiguration_NewConfigNameNullOrWhiteSpace);
                return;
            }
            // While no copy is being edited, the selected profile is left out of the duplicate
            // check, so its own name does not count as a clash.
            if (ConfigurationList.Where(c => IsEditing || c != SelectedConfiguration).Any(c => c.Name == NewConfigurationName))
            {
                SetErrors(() => NewConfigurationName, Resources.LocationConfiguration_ValidateAlreadyInUse);
                return;
            }

            SetErrors(() => NewConfigurationName);
        }

        /// <summary>
        /// Reports the first problem found: unparsable text, more than 24 entries, a port above the
        /// antenna count, or duplicate ports. The later checks read the profile's stored list, not
        /// the text.
        /// </summary>
        void ValidateDisabledAntennas()
        {
            var disabledAntennaList = SelectedConfiguration.Content.SpatialConfig.Location.DisabledAntennaList;
            // The antenna count comes from the selected profile, so a port equal to it is
            // accepted; with 4 antennas, ports 1 to 4 pass and 5 fails.
            var maxAntenna = SelectedConfiguration.Content.Antennas.Length;

            try
            {
                // The text is parsed again here because a failed parse in the setter leaves the
                // profile's list unchanged, so the list alone cannot show that the text is
                // invalid.
                _disabledAntennaListString.Split(new[] { " ", "," }, StringSplitOptions.RemoveEmptyEntries)
               .Select(UShort.Parse).ToList();
            }
            catch (Exception)
            {
                SetErrors(() => DisabledAntennaListString, Resources.LocationConfiguration_InvalidListOfAntennas);
                return;
            }

            if (disabledAntennaList.Count > 24)
            {
                SetErrors(() => DisabledAntennaListString, Resources.LocationConfiguration_NoMoreThan24DisabledAntennas);
                return;
            }


            if (disabledAntennaList.Any(a => a < 0 || a > maxAntenna))
            {
                SetErrors(() => DisabledAntennaListString,
                    string.Format(Resources.InventoryConfiguration_AntennaRangeError, maxAntenna));
                return;
            }


            // Duplicates are found by comparing the list's length with its distinct count; for
            // example, [1, 2, 2] has 3 entries but 2 distinct ones.
            if (disabledAntennaList.Count != disabledAntennaList.Distinct().Count())
            {
                SetErrors(() => DisabledAntennaListString, Resources.InventoryConfiguration_DuplicateAntennasError);
                return;
            }

            SetErrors(() => DisabledAntennaListString);
        }

        /// <summary>
        /// In a hopping region exactly one checked row is an error, while zero or two or more are
        /// accepted. More than 16 checked rows is an error in any region.
        /// </summary>
        private void ValidateFrequencies()
        {
            if (FrequencyConfigurations.Count(fc => fc.IsSelected) == 1 && SelectedOctaneSdkDataSource.IsHoppingRegion)
            {
                SetErrors(() => FrequencyConfigurations, Resources.FrequencyOption_TooFewReducedPower);           
            }
            else if (FrequencyConfigurations.Count(fc => fc.IsSelected) > 16)
            {
                SetErrors(() => FrequencyConfigurations, Resources.FrequencyOption_TooManyReducedPower);            
            }
            else
            {
                // Clears any earlier frequency error once the number of checked rows is acceptable
                // again.
                SetErrors(() => FrequencyConfigurations);
            }
        }
    }
}
