using BrasaZa.Configuration;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.Infrastructure;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Wpf.Properties;
using BrasaZa.UI.Infrastructure;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using MahApps.Metro.Controls.Dialogs;
using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Direction.Interfaces;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    /// <summary>
    ///  This class handles the binding of DirectionViewConfiguration.xaml. This class handles the loading, applying
    ///  and saving of direction configurations.
    /// </summary>
    public partial class OctaneSdkDirectionConfigurationViewModel 
        : ValidatableBindableBase, IOctaneSdkDirectionConfigurationViewModel, IConfirmNavigationRequest
    {
        public string Title
        {
            get { return Resources.DirectionConfiguration_Title; }
        }

        public OctaneSdkDirectionConfigurationViewModel(IOctaneConfigurationManager configurationManager,
    IEventAggregator eventAggregator, IDialogs dialogs)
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
            SectorList = new ObservableCollection<AntennaSector>();

            // Only the cancellation for this view's own reader host suppresses the save prompt.
            // Events for other hosts are ignored.
            eventAggregator.GetEvent<CancelPendingChangesEvent>().Subscribe((string dataSourceHostName) =>
            {
                if (dataSourceHostName.Equals(SelectedOctaneSdkDataSource.Hostname))
                {
                    _cancelSaveChanges = true;
                }
            });

            FieldOfViews = new Dictionary<DirectionFieldOfView, string>()
            {
                {DirectionFieldOfView.Narrow, Resources.FieldOfView_Narrow},
                {DirectionFieldOfView.Wide, Resources.FieldOfView_Wide},
                {DirectionFieldOfView.ReaderSelected, Resources.FieldOfView_ReaderSelected}
            };

            DirModes = new Dictionary<DirectionMode, string>()
            {
                {DirectionMode.HighPerformance, Resources.DirectionMode_HighPerformance},
                {DirectionMode.HighSensitivity, Resources.DirectionMode_HighSensitivity}
            };

            TagFilterOptions = new Dictionary<TagFilterOp, string>()
            {
                {TagFilterOp.Match, Resources.TagFilterOption_Match},
                {TagFilterOp.NotMatch, Resources.TagFilterOption_NotMatch}
            };

            TagFilterModes = new Dictionary<TagFilterMode, string>()
            {
                {TagFilterMode.None, Resources.TagFilterMode_None},
                {TagFilterMode.OnlyFilter1, Resources.TagFilterMode_OnlyFilter1},
                {TagFilterMode.OnlyFilter2, Resources.TagFilterMode_OnlyFilter2},
                {TagFilterMode.Filter1AndFilter2, Resources.TagFilterMode_Fitler1ANDFilter2},
                {TagFilterMode.Filter1OrFilter2, Resources.TagFilterMode_Filter1ORFilter2}
            };

            MemoryBanks = new Dictionary<MemoryBank, string>()
            {
                {MemoryBank.Reserved, Resources.MemoryBank_Reserved },
                {MemoryBank.Epc, Resources.MemoryBank_Epc },
                {MemoryBank.Tid, Resources.MemoryBank_Tid },
                {MemoryBank.User, Resources.MemoryBank_User }
            };

            SettingPropertyChangedCommand = new DelegateCommand(SettingPropertyChanged);
            EnableSectorCommand = new DelegateCommand<AntennaSector>(EnableSector);

            // Any property change revalidates, which also refreshes every command's CanExecute.
            PropertyChanged += (sender, args) =>
            {
                Validate();
            };
        }

        #region Event Handlers

        private void SettingPropertyChanged()
        {
            _settingPropertyChanged = true;
            RaiseCommandEvents();
        }

        /// <summary>
        /// Enabling a sector clears its two neighbours, wrapping around the ends of the list. With
        /// the eight sectors 2 to 9, enabling sector 2 (index 0) clears sector 9 (index 7) and
        /// sector 3 (index 1), so two adjacent sectors are never both enabled.
        /// </summary>
        internal void EnableSector(AntennaSector sector)
        {
            var idx = SectorList.IndexOf(sector);
            var prevIdx = (idx - 1);
            var nextIdx = (idx + 1);

            // Past the last sector, wrap to the first.
            if (nextIdx == SectorList.Count)
            {
                nextIdx = 0;
            }

            // Before the first sector, wrap to the last.
            if (prevIdx == -1)
            {
                prevIdx = SectorList.Count - 1;
            }

            // These sectors cannot be enabled, reset them
            SectorList[prevIdx].Enabled = false;
            SectorList[nextIdx].Enabled = false;
            // Validate before flagging the change, so Save sees the "at least two sectors" rule
            // already applied to the new selection.
            Validate();

            SettingPropertyChanged();
        }

        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Get last selected configuration
            SelectedOctaneSdkDataSource = (IOctaneDirectionDataSource)navigationContext.Parameters["DataSource"];

            List<DataSourceConfig<Settings>> directionProfiles = await _configurationManager.GetProfiles(ProfileType,
                    SelectedOctaneSdkDataSource.ModelNumber, SelectedOctaneSdkDataSource.UniqueId, SelectedOctaneSdkDataSource.AntennaCount);

            ConfigurationList = new ObservableCollection<DataSourceConfig<Settings>>(directionProfiles);

            // Reselect the profile the data source is currently using. If that name is not in the
            // list, fall back to the profile named "Default".
            _originalConfiguration = ConfigurationList.FirstOrDefault(c => c.Name == SelectedOctaneSdkDataSource.Configuration.Name);
            if (_originalConfiguration == null)
            {
                _originalConfiguration = ConfigurationList.FirstOrDefault(c => c.Name == "Default");
            }

            SelectedConfiguration = _originalConfiguration;
            // The proposed copy name is made unique against the list, so the Copy box opens
            // without a name error.
            NewConfigurationName = SelectedConfiguration.Name.Uniquify(ConfigurationList, (DataSourceConfig<Settings> config) => { return config.Name; });

            // Reset state flags
            _settingPropertyChanged = false;
            _isCancelled = false;
            _cancelSaveChanges = false;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            var navDataSource = navigationContext.Parameters["DataSource"];

            if (navDataSource is IOctaneDirectionDataSource)
            {
                // Reuse this view only for the same direction data source. Any other parameter
                // type gets a new view.
                return SelectedOctaneSdkDataSource.Equals(navDataSource);
            }
            else
            {
                return false;
            }
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            //NoOp
        }

        public async void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            // Check if there are any changes that need to be saved
            if (CanSave() && !_isCancelled && !_cancelSaveChanges)
            {
                // Prompt user to save changes before navigating away.
                var res = await _dialogs.ShowMetroDialogAffirmativeAndNegativeAsync(this,
                    Resources.Configuration_SaveChangesDialogTitle,
                    Resources.Configuration_SaveChangesDialogMessage,
                    Resources.Configuration_SaveChangesDialogAffirmativeButtonText,
                    Resources.Configuration_SaveChangesDialogNegativeButtonText);

                if (res == MessageDialogResult.Affirmative)
                {
                    // The save command is started but not awaited, so navigation continues while
                    // the save runs.
                    SaveCommand.Execute();
                }
            }

            //NOTE: Must always continue navigation regardless of user response.
            continuationCallback(true);
        }
        #endregion Event Handlers

        #region Config Management

        public bool IsEditing
        {
            get { return _isEditing; }
            internal set { SetProperty(ref _isEditing, value); }
        }

        public string NewConfigurationName
        {
            get { return _newConfigurationName; }
            set { SetProperty(ref _newConfigurationName, value); }
        }

        /// <summary>
        ///     This command handles the "Copy" button's behavior, opening the input box to ask
        ///     the user for the name of the new configuration.
        /// </summary>
        public DelegateCommand CopyCommand { get; }

        /// <summary>
        ///     Handles the behavior of the "Copy" button
        /// </summary>
        void Copy()
        {
            IsEditing = true;
        }
        /// <summary>
        ///     Defines the conditions in which the user is allowed to click the "Copy" button
        ///     to copy the currently selected configuration. The "Copy" button cannot be clicked
        ///     while a new configuration is already being copied.
        /// </summary>
        /// <returns>True if and only if there is not currently a new configuration being copied.</returns>
        bool CanCopy()
        {
            return !IsEditing;
        }

        /// <summary>
        ///     This command handles the closing of the "New Configuration" container. 
        /// </summary>
        public DelegateCommand<bool?> FinishCopyingCommand { get; }

        /// <summary>
        ///     Called when the "Copy" or "Cancel" button of the "New Configuration" container is clicked.
        /// </summary>
        /// <param name="accept">True: The "Copy" button was clicked. False: The "Cancel" button was clicked.</param>
        void FinishCopying(bool? accept)
        {
            IsEditing = false;

            // A null argument is treated like Cancel.
            if (!accept.GetValueOrDefault())
            {
                return;
            }

            // The copy is a clone, so editing it leaves the source profile unchanged. The copy is
            // always modifiable, even when its source is a built-in profile.
            DataSourceConfig<Settings> newConfig = SelectedConfiguration.Clone();
            newConfig.Name = NewConfigurationName.Trim();
            newConfig.IsModifiable = true;
            // Tracked as added so that CanSave sees pending work and CanReset excludes it until it
            // is saved.
            AddedConfigs.Add(newConfig);
            _originalSelectedConfiguration = newConfig.Clone();
            SelectedConfiguration = newConfig;
            ConfigurationList.Add(newConfig);
        }

        /// <summary>
        ///     Defines the conditions which the "Copy" button of the "New Configuration" container can be clicked.
        /// </summary>
        /// <param name="accept">True: The "Copy" button of the container. False: The "Cancel" button of the container.</param>
        /// <returns>True if and only if "Cancel" button is clicked, or if the "Copy" button is clicked and there are no errors.</returns>
        bool CanFinishCopying(bool? accept)
        {
            // Cancel is always allowed. Copy is allowed only while there are no validation errors,
            // which includes an empty or duplicate name.
            return !accept.GetValueOrDefault() || !this.HasErrors;
        }

        /// <summary>
        ///     This command handles the behavior of the "Import" button
        /// </summary>
        public DelegateCommand ImportCommand { get; }

        /// <summary>
        ///     Handles the behavior of the "Import" button.
        /// </summary>
        async void Import()
        {
            try
            {
                // A null result means the file dialog was cancelled, and nothing changes.
                DataSourceConfig<Settings> importedProfile = await _configurationManager.ImportProfile();
                if (importedProfile != null)
                {
                    // Capture the existing profile with the same name before the import is added,
                    // so it can be removed once the new one is stored.
                    var prevProfile = ConfigurationList.FirstOrDefault(config => config.Name.Equals(importedProfile.Name));
                    bool importedProfileIsDuplicate = ConfigurationList.Any(config => config.Name.Equals(importedProfile.Name));
                    if (importedProfileIsDuplicate)
                    {
                        var res = await _dialogs.ShowMetroDialogAffirmativeAndNegativeAsync(this,
                                 string.Format(Resources.Configuration_OverwriteChangesDialogTitle, importedProfile.Name),
                                 Resources.Configuration_OverwriteChangesDialogMessage,
                                 Resources.Configuration_OverwriteDialogAffirmativeButtonText,
                                 Resources.Configuration_OverwriteDialogNegativeButtonText);

                        if (res != MessageDialogResult.Affirmative) // Cancel Overwrite
                        {
                            return;
                        }
                    }

                    importedProfile.IsModifiable = true;
                    // Keep the current selection so it can be restored if the reader
                    // rejects the imported profile.
                    _originalSelectedConfiguration = SelectedConfiguration.Clone();
                    var previousSelectedConfiguration = SelectedConfiguration;
                    SelectedConfiguration = importedProfile;
                    // The imported profile takes the sectors enabled on screen rather than its
                    // own, in the same way Save does.
                    var sector_IDs = SectorList.Where(s => s.Enabled).Select(sector => (ushort)sector.Sector).ToList();
                    if (!SelectedConfiguration.Content.SpatialConfig.Direction.EnabledSectorIDs.SequenceEqual(sector_IDs))
                    {
                        SelectedOctaneSdkDataSource.SectorNames.ResetSectorText(sector_IDs);
                    }
                    SelectedConfiguration.Content.SpatialConfig.Direction.EnabledSectorIDs = sector_IDs;
                    SelectedOctaneSdkDataSource.Configuration = SelectedConfiguration;
                    try
                    {
                        // Apply to the reader before anything is persisted. On failure, the
                        // selection and the data source are restored and no file or settings
                        // change.
                        await SelectedOctaneSdkDataSource.ApplyCurrentConfiguration();
                    }
                    catch (Exception ex)
                    {
                        SelectedConfiguration = previousSelectedConfiguration;
                        SelectedOctaneSdkDataSource.Configuration = _originalConfiguration;

                        _eventAggregator.GetEvent<DataSourceExceptionEvent>()
                            .Publish(new DataSourceException(Resources.ApplyConfiguration_ExceptionMessage, ex));

                        _settingPropertyChanged = false;
                        return;
                    }
                    _settingPropertyChanged = false;
                    _originalConfiguration = SelectedConfiguration;

                    //The imported profile should be the last selected profile.
                    var settings = await _configurationManager.LoadDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId);
                    settings.ShowcaseSourceSettings[ProfileType].LastSelectedProfile = SelectedConfiguration.Name;
                    await _configurationManager.SaveDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId, settings);

                    // Add before removing the duplicate, so the list never lacks a profile with
                    // this name while it is being saved.
                    ConfigurationList.Add(importedProfile);
                    await _configurationManager.SaveProfile(SelectedOctaneSdkDataSource.UniqueId,
                                        ProfileType, importedProfile, SelectedOctaneSdkDataSource.AntennaCount);

                    if (importedProfileIsDuplicate)
                    {
                        ConfigurationList.Remove(prevProfile);
                    }

                    RaiseCommandEvents();
                }
                //No profile was loaded because the user cancelled the import file selection dialog
            }
            catch (Exception ex)
            {
                _dialogs.ShowOkError(ex.Message);
            }
        }

        /// <summary>
        ///     This command handles the behavior of the "Export" button.
        /// </summary>
        public DelegateCommand ExportCommand { get; }

        /// <summary>
        ///     Handles the behavior of the "Export" button.
        /// </summary>
        void Export()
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

        /// <summary>
        ///     This command handles the behavior of the "Reset" button.
        /// </summary>
        public DelegateCommand ResetCommand { get; }

        /// <summary>
        ///     Handles the behavior of the "Reset" button
        /// </summary>
        async void Reset()
        {
            // When the profile is still in the list, it is reloaded from storage by name, which
            // drops edits made in memory.
            var currentIndex = ConfigurationList.IndexOf(SelectedConfiguration);
            var profile = currentIndex == -1
                ? _originalSelectedConfiguration
                : await _configurationManager.ReloadProfile(ProfileType, SelectedOctaneSdkDataSource.ModelNumber,
                    SelectedOctaneSdkDataSource.UniqueId, SelectedConfiguration.Name, SelectedOctaneSdkDataSource.AntennaCount);
            ConfigurationList[currentIndex] = profile;
            SelectedConfiguration = profile;
        }

        /// <summary>
        ///     Defines the conditions in which the "Reset" button can be clicked.
        /// </summary>
        /// <returns>
        ///     True IFF there are any modifiable configuration profiles that had been
        ///     previously saved and exist in the configuration list.
        /// </returns>
        bool CanReset()
        {
            // Reset applies only to modifiable profiles that already exist in storage. Profiles
            // copied or imported in this session and not yet saved are excluded, because there is
            // nothing stored to reload.
            bool result = SelectedConfiguration != null
                                && SelectedConfiguration.IsModifiable
                                && ConfigurationList.Except(AddedConfigs).Contains(SelectedConfiguration);
            return result;
        }

        /// <summary>
        ///     This command handles the behavior of the "Delete" button
        /// </summary>
        public DelegateCommand DeleteCommand { get; }

        /// <summary>
        ///     Handles the behavior of the "Delete" button.
        /// </summary>
        void Delete()
        {
            // Deletion is only queued here. The stored profile is removed on Save and kept on
            // Cancel.
            ToDelete.Add(SelectedConfiguration);
            var index = ConfigurationList.IndexOf(SelectedConfiguration);
            // Select the profile before the deleted one, or the first profile when the first one
            // was deleted.
            index = index < 1 ? 0 : index - 1;
            ConfigurationList.Remove(SelectedConfiguration);
            SelectedConfiguration = ConfigurationList[index];
            RaiseCommandEvents();
        }

        /// <summary>
        ///     Defines the conditions in which the "Delete" button can be clicked.
        /// </summary>
        bool CanDelete()
        {
            // Built-in profiles are not modifiable and so can never be deleted.
            return SelectedConfiguration != null && SelectedConfiguration.IsModifiable;
        }

        /// <summary>
        ///     This command handles the behavior of the "Save" button.
        /// </summary>
        public DelegateCommand SaveCommand { get; }

        /// <summary>
        ///     Handles the behavior of the "Save" button
        /// </summary>
        async void Save()
        {
            // Read the enabled sectors from the check boxes, not from the profile. The profile
            // only holds the sector IDs from when it was loaded.
            var sector_IDs = SectorList.Where(s => s.Enabled).Select(sector => (ushort)sector.Sector).ToList();
            // Sector names are reset only when the set of enabled sectors actually differs, so
            // names stay unchanged on a save that leaves the sectors as they were.
            if (!SelectedConfiguration.Content.SpatialConfig.Direction.EnabledSectorIDs.SequenceEqual(sector_IDs))
            {
                SelectedOctaneSdkDataSource.SectorNames.ResetSectorText(sector_IDs);
            }
            SelectedConfiguration.Content.SpatialConfig.Direction.EnabledSectorIDs = sector_IDs;

            // The profile has to be on the data source before ApplyCurrentConfiguration, which
            // applies whatever the data source holds.
            SelectedOctaneSdkDataSource.Configuration = SelectedConfiguration;
            try
            {
                await SelectedOctaneSdkDataSource.ApplyCurrentConfiguration();
            }
            catch (Exception ex)
            {
                // If the reader rejects the profile, the data source goes back to the last applied
                // profile. Nothing has been persisted at this point, and _settingPropertyChanged
                // stays set, so Save remains available for another try.
                SelectedOctaneSdkDataSource.Configuration = _originalConfiguration;

                _eventAggregator.GetEvent<DataSourceExceptionEvent>()
                    .Publish(new DataSourceException(Resources.ApplyConfiguration_ExceptionMessage, ex));
                return;
            }
            // Only after a successful apply does this profile become the baseline that CanSave
            // compares against.
            _settingPropertyChanged = false;
            _originalConfiguration = SelectedConfiguration;

            //The saved profile should be the last selected profile.
            var settings = await _configurationManager.LoadDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId);
            settings.ShowcaseSourceSettings[ProfileType].LastSelectedProfile = SelectedConfiguration.Name;
            await _configurationManager.SaveDataSourceSettings(SelectedOctaneSdkDataSource.UniqueId, settings);

            //Save profiles
            foreach (var profile in ConfigurationList.Except(ToDelete))
            {
                if (profile.IsModifiable)
                {
                    await _configurationManager.SaveProfile(SelectedOctaneSdkDataSource.UniqueId,
                                        ProfileType, profile, SelectedOctaneSdkDataSource.AntennaCount);
                }
            }

            // Iterate over a copy, because each profile is removed from ToDelete inside the loop.
            foreach (var profile in ToDelete.ToList())
            {
                _configurationManager.DeleteProfile(SelectedOctaneSdkDataSource.UniqueId, ProfileType, profile, SelectedOctaneSdkDataSource.AntennaCount);
                ToDelete.Remove(profile);
            }

            // Once saved, copied and imported profiles are ordinary stored profiles, so Reset may
            // act on them.
            AddedConfigs.Clear();
            RaiseCommandEvents();

            //Collapse the configuration view
            _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.Direction);
        }

        /// <summary>
        ///     Determines whether the "Save" button can be clicked.
        /// </summary>
        /// <returns>True if there are unsaved changes and no validation errors.</returns>
        bool CanSave()
        {
            // Unsaved work means a different profile is selected, deletions are pending, a copy
            // was added that has not since been deleted, or a setting was edited. Validation
            // errors block Save in every case.
            bool result = _originalConfiguration?.Name != SelectedConfiguration?.Name || ToDelete.Any() ||
                          AddedConfigs.Except(ToDelete).Any() ||
                          _settingPropertyChanged;
            return result && !this.HasErrors;
        }

        /// <summary>
        ///     This command handles the behavior of the "Cancel" button.
        /// </summary>
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        ///     Handles the behavior of the "Cancel" button.
        /// </summary>
        async void Cancel()
        {
            // Set first, so the save prompt in ConfirmNavigationRequest is skipped when the view
            // closes.
            _isCancelled = true;

            //Closing the view without making any changes to the selected configuration
            var selectedConfigurationName = SelectedConfiguration.Name;

            // Cancel discards in-memory edits by reloading every profile from storage and
            // reselecting by name. If the selected profile was unsaved, no matching name is found
            // and nothing is selected.
            List<DataSourceConfig<Settings>> directionProfiles = await _configurationManager.GetProfiles(ProfileType,
                    SelectedOctaneSdkDataSource.ModelNumber, SelectedOctaneSdkDataSource.UniqueId, SelectedOctaneSdkDataSource.AntennaCount);

            ConfigurationList = new ObservableCollection<DataSourceConfig<Settings>>(directionProfiles);
            SelectedConfiguration = ConfigurationList.FirstOrDefault(c => c.Name == selectedConfigurationName);
            ToDelete.Clear();
            AddedConfigs.Clear();
            // Closes the copy box if it is open, without creating a profile.
            FinishCopyingCommand.Execute(false);

            //NOTE: Closing the view even though there are unsaved changes because of wireup with the NavigationEvents

            //Collapse the configuration view
            _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.Direction);
        }

        /// <summary>
        ///     This method is used to raise the CanExecute events of the commands 
        ///     based on a currently selected configuration. When the configuration
        ///     changes, we need to notify all executable commands and raise the CanExecuteChanged
        ///     event. 
        /// </summary>
        void RaiseCommandEvents()
        {
            SaveCommand.RaiseCanExecuteChanged();
            ResetCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            CancelCommand.RaiseCanExecuteChanged();
            CopyCommand.RaiseCanExecuteChanged();
            FinishCopyingCommand.RaiseCanExecuteChanged();
        }

        #endregion Config Management

        #region Commands

        /// <summary>
        ///     Gets or sets the command that notifies the ViewModel of a changing settings property.
        /// </summary>
        public DelegateCommand SettingPropertyChangedCommand { get; set; }

        /// <summary>
        ///     Gets or sets the command that kicks off the policy for choosing which antenna sectors are enabled,
        ///     given a certain antenna sector.
        /// </summary>
        public DelegateCommand<AntennaSector> EnableSectorCommand { get; set; }

        #endregion Commands

        #region Configuration Properties
        public ObservableCollection<BrasaZa.Configuration.DataSourceConfig<Settings>> ConfigurationList
        {
            get { return _configurationList; }
            set { SetProperty(ref _configurationList, value); }
        }

        public ObservableCollection<AntennaSector> SectorList
        {
            get { return _sectorList; }
            set { SetProperty(ref _sectorList, value); }
        }

        public DataSourceConfig<Settings> SelectedConfiguration
        {
            get { return _selectedConfiguration; }
            set
            {
                if (SetProperty(ref _selectedConfiguration, value))
                {
                    if (value != null)
                    {
                        // The tag filter properties read through SelectedConfiguration and have no
                        // backing fields, so the view only refreshes them when they are raised
                        // here by name.
                        RaisePropertyChanged("TagFilterMode");

                        RaisePropertyChanged("TagFilter1Mask");
                        RaisePropertyChanged("TagFilter1BitCount");
                        RaisePropertyChanged("TagFilter1BitPointer");

                        RaisePropertyChanged("TagFilter2Mask");
                        RaisePropertyChanged("TagFilter2BitCount");
                        RaisePropertyChanged("TagFilter2BitPointer");


                        // Rebuild the sector list from the profile. The list always holds sectors
                        // 2 to 9 (eight entries), each enabled only if the profile lists its ID,
                        // so switching profiles discards any unsaved sector ticks.
                        var activeSectorIds = SelectedConfiguration.Content.SpatialConfig.Direction.EnabledSectorIDs;
                        SectorList.Clear();
                        for (int i = 2; i < 10; i++)
                        {
                            SectorList.Add(new AntennaSector(i, activeSectorIds.Contains((ushort)i)));
                        }
                        Validate();
                    }
                    // Raised even when the new value is null, so Save, Reset and Delete are
                    // disabled once nothing is selected.
                    RaiseCommandEvents();
                }
            }
        }

        public IOctaneDirectionDataSource SelectedOctaneSdkDataSource
        {
            get { return _selectedDirectionDataSource; }
            set { SetProperty(ref _selectedDirectionDataSource, value); }
        }

        public Dictionary<DirectionFieldOfView, string> FieldOfViews { get; set; }

        public Dictionary<DirectionMode, string> DirModes { get; set; }

        public Dictionary<TagFilterOp, string> TagFilterOptions { get; set; }
        public Dictionary<TagFilterMode, string> TagFilterModes { get; set; }
        public Dictionary<MemoryBank, string> MemoryBanks { get; set; }

        public string TagFilter1Mask
        {
            get
            {
                return SelectedConfiguration?.Content.Filters.TagFilter1.TagMask;
            }
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter1.TagMask = value;
                // Each mask character counts as four bits, as a hex digit does. For example,
                // "3008" gives 16 and a null mask gives 0. Setting the mask always overwrites any
                // bit count typed earlier.
                TagFilter1BitCount = value == null ? 0 : value.Length * 4;
                RaisePropertyChanged("TagFilter1Mask");
            }
        }

        public int TagFilter1BitCount
        {
            get
            {
                return SelectedConfiguration?.Content.Filters.TagFilter1.BitCount ?? 0;
            }
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter1.BitCount = value;
                RaisePropertyChanged("TagFilter1BitCount");
            }
        }

        public ushort TagFilter1BitPointer
        {
            get
            {
                return SelectedConfiguration?.Content.Filters.TagFilter1.BitPointer ?? 0;
            }
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter1.BitPointer = value;
                RaisePropertyChanged("TagFilter1BitPointer");
            }
        }

        public string TagFilter2Mask
        {
            get
            {
                return SelectedConfiguration?.Content.Filters.TagFilter2.TagMask;
            }
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter2.TagMask = value;
                // Same rule as filter 1: four bits per mask character, so a 6-character mask gives
                // 24.
                TagFilter2BitCount = value == null ? 0 : value.Length * 4;
                RaisePropertyChanged("TagFilter2Mask");
            }
        }

        public int TagFilter2BitCount
        {
            get
            {
                return SelectedConfiguration?.Content.Filters.TagFilter2.BitCount ?? 0;
            }
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter2.BitCount = value;
                RaisePropertyChanged("TagFilter2BitCount");
            }
        }

        public ushort TagFilter2BitPointer
        {
            get
            {
                return SelectedConfiguration?.Content.Filters.TagFilter2.BitPointer ?? 0;
            }
            set
            {
                SelectedConfiguration.Content.Filters.TagFilter2.BitPointer = value;
                RaisePropertyChanged("TagFilter2BitPointer");
            }
        }

        public TagFilterMode TagFilterMode
        {
            get
            {
                return SelectedConfiguration?.Content.Filters.Mode ?? TagFilterMode.None;
            }
            set
            {
                SelectedConfiguration.Content.Filters.Mode = value;
                RaisePropertyChanged("TagFilterMode");
            }
        }
        #endregion Configuration Properties

        #region Validation Helpers
        void Validate()
        {
            ValidateNewConfigurationName();
            ValidateEnabledSectors();
            // Tag filters can only be checked when a profile is selected, because they are stored
            // on it.
            if (SelectedConfiguration != null)
            {
                ValidateTagFilters();
            }
            RaiseCommandEvents();
        }

        void ValidateNewConfigurationName()
        {
            if (string.IsNullOrWhiteSpace(NewConfigurationName))
            {
                SetErrors(() => NewConfigurationName, Resources.DirectionConfiguration_NewConfigNameNullOrWhiteSpace);
            }
            else if (ConfigurationList.Where(c => IsEditing || c != SelectedConfiguration).Any(c => c.Name == NewConfigurationName.Trim()))
            {
                SetErrors(() => NewConfigurationName, Resources.DirectionConfiguration_ValidateAlreadyInUse);
            }
            else
            {
                SetErrors(() => NewConfigurationName); //Clear errors
            }
        }

        void ValidateEnabledSectors()
        {	// Verify there are at least two sectors enabled
            // The reader needs at least two enabled sectors to work out direction.
            if (SectorList.Count(s => s.Enabled) < 2)
            {
                SetErrors(() => SectorList, Resources.DirectionConfiguration_ValidateTwoOrMoreSectors);
            }
            else
            {	// Clear validation errors
                SetErrors(() => SectorList);
            }
        }
        #endregion Validation Helpers

        #region Member Variables
        readonly IEventAggregator _eventAggregator = null;
        //ProfileType is used for handling profiles in the data source settings
        private const string ProfileType = "Direction";

        DataSourceConfig<Settings> _originalConfiguration;
        DataSourceConfig<Settings> _originalSelectedConfiguration;

        readonly IOctaneConfigurationManager _configurationManager = null;
        readonly IDialogs _dialogs;
        bool _settingPropertyChanged;
        bool _isCancelled;
        bool _cancelSaveChanges;

        /// <summary>
        ///     List of configurations that exist for this host.
        /// </summary>
        ObservableCollection<DataSourceConfig<Settings>> _configurationList;

        /// <summary>
        ///     List of possible antenna sectors that the user can choose to enable for the currently
        ///     selected configuration.
        /// </summary>
        ObservableCollection<AntennaSector> _sectorList;

        /// <summary>
        ///     Backing field for the SelectedConfiguration property.
        /// </summary>
        DataSourceConfig<Settings> _selectedConfiguration;

        /// <summary>
        ///     Backing field for the SelectedOctaneSdkDataSource property.
        /// </summary>
        IOctaneDirectionDataSource _selectedDirectionDataSource;

        /// <summary>
        ///     List of configurations that are to be deleted for this host.
        /// </summary>
        internal readonly List<DataSourceConfig<Settings>> ToDelete = new List<DataSourceConfig<Settings>>();

        /// <summary>
        ///     List of configurations that are to be added and saved for this host.
        /// </summary>
        internal readonly List<DataSourceConfig<Settings>> AddedConfigs = new List<DataSourceConfig<Settings>>();

        /// <summary>
        ///     Backing field for the IsEditing property.
        /// </summary>
        bool _isEditing;

        /// <summary>
        ///     Backing field for the NewConfigurationName property.
        /// </summary>
        string _newConfigurationName;
        #endregion Member Variables
    }
}
