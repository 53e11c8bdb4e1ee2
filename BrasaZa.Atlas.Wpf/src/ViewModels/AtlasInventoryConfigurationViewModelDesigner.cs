/*
 * Implements the inventory configuration view model interface with a single hard-coded preset
 * built in the constructor; every other member keeps its default. Get-only commands and properties
 * are never assigned, so they stay null or false, and the settable lists and dictionaries are null
 * until set from outside. No events, data sources or navigation are involved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Impinj.Atlas;
using BrasaZa.Atlas.Interfaces;
using BrasaZa.Inventory.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using BrasaZa.Atlas.Wpf.ViewModels.Interfaces;
using BrasaZa.DataSources.Utilities;

namespace BrasaZa.Atlas.Wpf.ViewModels
{
    class AtlasInventoryConfigurationViewModelDesigner : IAtlasInventoryConfigurationViewModel
    {
        public AtlasInventoryConfigurationViewModelDesigner()
        {
            // The preset has Id "default" and exactly one antenna configuration, while
            // SelectedFilterConfiguration stays null and TagFilterMode stays None.
            SelectedPreset = new InventoryRequest()
            {
                Id = "default",
                AntennaConfigs = new ObservableCollection<InventoryAntennaConfiguration>()
                {
                    new InventoryAntennaConfiguration()
                    {
                        // TransmitPowerCdbm 400 is in cdBm, the unit CdbmToDbmConverter turns into
                        // dBm for display.
                        AntennaPort = 0,
                        EstimatedTagPopulation = 20,
                        InventorySearchMode = InventorySearchMode.DualTarget,
                        InventorySession = 1,
                        RfMode = RfMode.DenseReaderM4,
                        TransmitPowerCdbm = 400,
                    }
                }
            };
        }
        public string Title { get; }
        
        public IAtlasInventoryDataSource SelectedAtlasDataSource { get; set; }
        public bool IsEditing { get; }
        public string NewConfigurationName { get; set; }
        
        public DelegateCommand LoadProfileCommand { get; }
        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CopyCommand { get; }
        public DelegateCommand<bool?> FinishedCopyingCommand { get; }
        public DelegateCommand ResetCommand { get; }
        public DelegateCommand DeleteCommand { get; }
        public DelegateCommand CancelCommand { get; }

        public ObservableCollection<ResourceDescription> PresetDescriptionList { get; set; }
        public InventoryRequest SelectedPreset { get; set; }
        public ResourceDescription SelectedPresetDescription { get; set; }
        public Dictionary<InventorySearchMode, string> SearchModes { get; set; }
        public List<int> Sessions { get; set; }
        /// <summary>
        /// TransmitPowersInDbm holds doubles in dBm, unlike the preset's integer TransmitPowerCdbm
        /// in cdBm.
        /// </summary>
        public List<double> TransmitPowersInDbm { get; set; }
        public Dictionary<RfMode, string> RfModes { get; set; }

        public DelegateCommand AddAntennaCommand { get; }
        public DelegateCommand<InventoryAntennaConfiguration> RemoveAntennaCommand { get; }
        /// <summary>
        /// IsCustomPreset and IsEditing are get-only with no initializer, so both are always false
        /// here.
        /// </summary>
        public bool IsCustomPreset { get; }

        public InventoryFilterConfiguration SelectedFilterConfiguration { get; set; }
        public Dictionary<TagFilterMode, string> TagFilterModes { get; set; }
        public Dictionary<TagFilterTagMemoryBank, string> MemoryBanks { get; set; }
        public Dictionary<TagFilterAction, string> FilterOptions { get; set; }
        /// <summary>
        /// TagFilterMode names the enum type and this property alike; its value is None by default.
        /// </summary>
        public TagFilterMode TagFilterMode { get; set; }


        public IInventoryDataSourceConfiguration InventoryDataSourceConfiguration { get; set; }
        public List<GpiTriggerLevel> GpiTriggerLevels { get; set; }
    }
}
