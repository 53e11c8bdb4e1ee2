#if DEBUG
using BrasaZa.Configuration;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    class OctaneSdkDirectionConfigurationViewModelDesigner : IOctaneSdkDirectionConfigurationViewModel
    {
        public OctaneSdkDirectionConfigurationViewModelDesigner()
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
        }

        public string Title { get; }
        public ObservableCollection<DataSourceConfig<Settings>> ConfigurationList { get; set; }
        public IOctaneDirectionDataSource SelectedOctaneSdkDataSource { get; set; }
        public ObservableCollection<AntennaSector> SectorList { get; set; }
        public DataSourceConfig<Settings> SelectedConfiguration { get; set; }
        public Prism.Commands.DelegateCommand SaveCommand { get; }
        public Prism.Commands.DelegateCommand CancelCommand { get; }
        public bool IsEditing { get; }
        public string NewConfigurationName { get; set; }
        public Prism.Commands.DelegateCommand ImportCommand { get; }
        public Prism.Commands.DelegateCommand ExportCommand { get; }
        public Prism.Commands.DelegateCommand CopyCommand { get; }
        public Prism.Commands.DelegateCommand<bool?> FinishCopyingCommand { get; }
        public Prism.Commands.DelegateCommand ResetCommand { get; }
        public Prism.Commands.DelegateCommand DeleteCommand { get; }
        public Prism.Commands.DelegateCommand SettingPropertyChangedCommand { get; set; }
        public Dictionary<TagFilterOp, string> TagFilterOptions { get; set; }
        public Dictionary<TagFilterMode, string> TagFilterModes { get; set; }
        public Dictionary<MemoryBank, string> MemoryBanks { get; set; }
        public ushort TagAgeInterval { get; set; }
        public ushort TagUpdateInterval { get; set; }
        public ushort TagPopulationLimit { get; set; }
        public Dictionary<DirectionFieldOfView, string> FieldOfViews { get; set; }
        public DirectionFieldOfView FieldOfView { get; set; }
        public Dictionary<DirectionMode, string> DirModes { get; set; }
        public DirectionMode DirMode { get; set; }
        public string TagFilter1Mask { get; set; }
        public int TagFilter1BitCount { get; set; }
        public string TagFilter2Mask { get; set; }
        public int TagFilter2BitCount { get; set; }
        public TagFilterMode TagFilterMode { get; set; }
        public ushort TagFilter1BitPointer { get; set; }
        public ushort TagFilter2BitPointer { get; set; }
        public Prism.Commands.DelegateCommand<AntennaSector> EnableSectorCommand { get; set; }
    }
}
#endif
