#if DEBUG
using BrasaZa.Configuration;
using BrasaZa.DataSources.Utilities;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
using BrasaZa.Inventory.Interfaces;
using Prism.Commands;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    class OctaneSdkInventoryConfigurationViewModelDesigner : IOctaneSdkInventoryConfigurationViewModel
    {
        public OctaneSdkInventoryConfigurationViewModelDesigner()
        {
            ConfigurationList = new ObservableCollection<DataSourceConfig<Settings>>
            {
                new DataSourceConfig<Settings>()
                {
                    Name = "Default",
                    Version = new Semver.SemVersion(1, 0),
                    Content = new Settings()
                },
                new DataSourceConfig<Settings>()
                {
                    Name = "other",
                    Version = new Semver.SemVersion(1, 0),
                    Content = new Settings()
                },
                new DataSourceConfig<Settings>()
                {
                    Name = "thing",
                    Version = new Semver.SemVersion(1, 0),
                    Content = new Settings()
                }
            };
            SelectedConfiguration = ConfigurationList.First();

            SearchModes = Enum.GetValues(typeof(SearchMode)).Cast<SearchMode>().ToDictionary(sm => sm, sm => sm.ToString());
            Sessions = new List<ushort>() { 0, 1, 2, 3 };
            TxPowerInDbm = 30;
            FrequencySettingsVisible = true;
        }

        public string Title { get; }
        public ObservableCollection<DataSourceConfig<Settings>> ConfigurationList { get; set; }
        public ObservableCollection<FrequencyConfiguration> FrequencyConfigurations { get; set; }
        public IOctaneInventoryDataSource SelectedOctaneSdkDataSource { get; set; }
        public DataSourceConfig<Settings> SelectedConfiguration { get; set; }
        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CancelCommand { get; }
        public bool IsEditing { get; }
        public bool FrequencySettingsVisible { get; set; }
        public string NewConfigurationName { get; set; }
        public DelegateCommand ImportCommand { get; }
        public DelegateCommand ExportCommand { get; }
        public DelegateCommand CopyCommand { get; }
        public DelegateCommand<bool?> FinishCopyingCommand { get; }
        public DelegateCommand ResetCommand { get; }
        public DelegateCommand DeleteCommand { get; }
        public Dictionary<uint?, string> RfModes { get; set; }
        public Dictionary<SearchMode, string> SearchModes { get; set; }
        public List<ushort> Sessions { get; set; }
        public DelegateCommand SettingPropertyChangedCommand { get; set; }
        public double? TxPowerInDbm { get; set; }
        public string AntennaListString { get; set; }
        public DelegateCommand SelectAllAntennaListCommand { get; }
        public DelegateCommand ClearAntennaListCommand { get; }
        public DelegateCommand OptimizeAntennaListCommand { get; }
        public DelegateCommand SelectAntennasCommand { get; }
        public Dictionary<TagFilterOp, string> TagFilterOptions { get; set; }
        public Dictionary<TagFilterMode, string> TagFilterModes { get; set; }
        public Dictionary<MemoryBank, string> MemoryBanks { get; set; }
        public List<GpiTriggerLevel> GpiTriggerLevels { get; }
        public string TagFilter1Mask { get; set; }
        public int TagFilter1BitCount { get; set; }
        public string TagFilter2Mask { get; set; }
        public int TagFilter2BitCount { get; set; }
        public TagFilterMode TagFilterMode { get; set; }
        public ushort TagFilter1BitPointer { get; set; }
        public ushort TagFilter2BitPointer { get; set; }
        public string CustomFrequencyConfigurationState { get; }
        public double? RxSensitivityInDbm { get; set; }
        public IInventoryDataSourceConfiguration InventoryDataSourceConfiguration { get; set; }
        public InteractionRequest<IConfirmation> SelectAntennasRequest { get; set; }
        public bool ReportDoppler { get; set; }
    }
}
#endif
