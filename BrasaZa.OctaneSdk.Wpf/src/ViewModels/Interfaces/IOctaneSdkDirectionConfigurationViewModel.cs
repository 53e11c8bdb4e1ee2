/*
 * Declares the internal contract for a direction configuration view model. Named Octane settings
 * configurations are listed, selected, edited, copied, imported, exported, reset and deleted. Two
 * tag filters each carry a mask, a bit count and a bit pointer, and a TagFilterMode decides how
 * they combine. A sector list with an enable command covers directional awareness.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;

using BrasaZa.Configuration;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Direction;
using BrasaZa.OctaneSdk.Interfaces;

using Prism.Commands;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces
{
    internal interface IOctaneSdkDirectionConfigurationViewModel
    {

        #region Properties

        string Title { get; }

        ObservableCollection<DataSourceConfig<Settings>> ConfigurationList { get; set; }

        ObservableCollection<AntennaSector> SectorList { get; set; }

        IOctaneDirectionDataSource SelectedOctaneSdkDataSource { get; set; }

        DataSourceConfig<Settings> SelectedConfiguration { get; set; }

        DelegateCommand SaveCommand { get; }

        DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Get-only, so the editing state is decided inside the implementation.
        /// </summary>
        bool IsEditing { get; }

        string NewConfigurationName { get; set; }

        #region Directonal Filtering

        /// <summary>
        /// These three dictionaries pair each enum value with its display text, so they can feed
        /// picker controls directly.
        /// </summary>
        Dictionary<TagFilterOp, string> TagFilterOptions { get; set; }

        Dictionary<TagFilterMode, string> TagFilterModes { get; set; }

        Dictionary<MemoryBank, string> MemoryBanks { get; set; }


        String TagFilter1Mask { get; set; }

        int TagFilter1BitCount { get; set; }

        String TagFilter2Mask { get; set; }

        Int32 TagFilter2BitCount { get; set; }

        TagFilterMode TagFilterMode { get; set; }

        UInt16 TagFilter1BitPointer { get; set; }

        UInt16 TagFilter2BitPointer { get; set; }

        #endregion

        #endregion

        #region Commands

        DelegateCommand ImportCommand { get; }
        DelegateCommand ExportCommand { get; }

        DelegateCommand CopyCommand { get; }

        /// <summary>
        /// Copying takes two steps: CopyCommand starts it, and this command ends it with a nullable
        /// bool supplied by the view.
        /// </summary>
        DelegateCommand<bool?> FinishCopyingCommand { get; }


        DelegateCommand ResetCommand { get; }

        DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// Unlike most commands here it has a setter, so the instance can be replaced after
        /// construction.
        /// </summary>
        DelegateCommand SettingPropertyChangedCommand { get; set; }

        #endregion

        #region Directional Awareness

        /// <summary>
        /// Takes the AntennaSector itself, so a bound item can pass itself as the argument.
        /// </summary>
        DelegateCommand<AntennaSector> EnableSectorCommand { get; set; }

        #endregion

    }
}
