/*
 * Gives the location configuration view fixed sample data at design time through the same
 * interface as the runtime view model, so its bindings resolve in a designer. The constructor
 * fills the configuration list with three entries and selects the first one. It also fills the
 * search mode, session, power and visibility values. Any member the constructor does not set keeps
 * its default, and no property raises change notifications, so the view reads each value once when
 * it binds.
 */
using BrasaZa.Configuration;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
 
namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    class OctaneSdkLocationConfigurationViewModelDesigner
        : IOctaneSdkLocationConfigurationViewModel
    {
        public OctaneSdkLocationConfigurationViewModelDesigner()
        {
            var customers = new ObservableCollection<DataSourceConfig<Settings>>();
            // The three sample entries share version 1.0.0 and a default reader Settings object,
            // and differ only by name, so the view shows three distinct rows.
            customers.Add(new DataSourceConfig<Settings>
            {
                Name = "Default",
                Version = new Semver.SemVersion(1, 0, 0),
                Content = new Impinj.OctaneSdk.Settings(),
            });
            customers.Add(new DataSourceConfig<Settings>
            {
                Name = "other",
                Version = new Semver.SemVersion(1, 0, 0),
                Content = new Impinj.OctaneSdk.Settings(),
            });
            customers.Add(new DataSourceConfig<Settings>
            {
                Name = "thing",
                Version = new Semver.SemVersion(1, 0, 0),
                Content = new Impinj.OctaneSdk.Settings(),
            });
 
            // The list must be assigned before SelectedConfiguration, because First() reads it.
            // First() would throw on an empty list, but three entries were just added.
            this.ConfigurationList = customers;
            
            this.SelectedConfiguration = this.ConfigurationList.First();
            // Maps every SearchMode value to its enum name, so a selector can show the name as
            // text while binding the enum value itself.
            this.SearchModes = typeof(SearchMode)
                .GetEnumValues()
                .Cast<SearchMode>()
                .ToDictionary(sm => sm, sm => sm.ToString());
 
            // Four sample session choices, 0 through 3.
            Sessions = new List<ushort> { 0, 1, 2, 3 };
            // Sample transmit power of 30 dBm, so a bound power field shows a number instead of an
            // empty nullable.
            TxPowerInDbm = 30;
            // Set to true so that any part of the view bound to this flag appears in the designer.
            FrequencySettingsVisible = true;
        }
 
        public string Title { get; }
        // IOctaneSdkLocationConfigurationViewModel
        public ObservableCollection<DataSourceConfig<Settings>> ConfigurationList { get; set; }
 
        public IOctaneLocationDataSource SelectedOctaneSdkDataSource { get; set; }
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
 
        // Impinj.OctaneSdk.Settings
        public Dictionary<uint?, string> RfModes { get; set; }
        public Dictionary<SearchMode, string> SearchModes { get; set; }
        public List<ushort> Sessions { get; set; }
 
        public DelegateCommand SettingPropertyChangedCommand { get; set; }
 
        public double? TxPowerInDbm { get; set; }
 
        public string DisabledAntennaListString { get; set; }
        public DelegateCommand ClearAntennaListCommand { get; }
        public DelegateCommand SelectAntennasCommand { get; }
 
        public Dictionary<TagFilterOp, string> TagFilterOptions { get; set; }
        public Dictionary<TagFilterMode, string> TagFilterModes { get; set; }
        public Dictionary<MemoryBank, string> MemoryBanks { get; set; }
 
        public string TagFilter1Mask { get; set; }
        public int TagFilter1BitCount { get; set; }
        public string TagFilter2Mask { get; set; }
        public int TagFilter2BitCount { get; set; }
        public TagFilterMode TagFilterMode { get; set; }
        public ushort TagFilter1BitPointer { get; set; }
        public ushort TagFilter2BitPointer { get; set; }
    }
}
