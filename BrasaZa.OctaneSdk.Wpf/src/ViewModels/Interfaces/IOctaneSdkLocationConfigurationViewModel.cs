/*
 * Declares what a location settings view model gives its view: the saved configurations and the
 * selected one, the name for a copy in progress, RF mode and session choices, transmit power, the
 * disabled antennas, and two tag filters, plus commands to save, cancel, import, export, copy,
 * reset and delete. Beside the inventory contract it has no search modes, receive sensitivity, GPI
 * levels or antenna picker request.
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
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Location;
using BrasaZa.OctaneSdk.Interfaces;

using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces
{
    /// <summary>
    /// Contract for the location screen. It follows the inventory screen but lists the antennas
    /// that are disabled rather than enabled.
    /// </summary>
    internal interface IOctaneSdkLocationConfigurationViewModel
    {

        #region Properties

        string Title { get; }

        ObservableCollection<DataSourceConfig<Settings>> ConfigurationList { get; set; }

        /// <summary>
        /// Typed to the location data source, so only location sources can be selected here.
        /// </summary>
        IOctaneLocationDataSource SelectedOctaneSdkDataSource { get; set; }

        DataSourceConfig<Settings> SelectedConfiguration { get; set; }

        DelegateCommand SaveCommand { get; }

        DelegateCommand CancelCommand { get; }

        bool IsEditing { get; }

        /// <summary>
        /// Holds the pending name while IsEditing is true; FinishCopyingCommand ends that step.
        /// </summary>
        string NewConfigurationName { get; set; }

        #region Report-Only Properties

        /// <summary>
        /// Read-only, and a null key can stand for no fixed RF mode.
        /// </summary>
        Dictionary<uint?, string> RfModes { get; }

        List<ushort> Sessions { get; set; }

        #endregion

        #region Inventory-specific Properties

        Double? TxPowerInDbm { get; set; }

        /// <summary>
        /// Holds the disabled antennas, the reverse of AntennaListString on the inventory screen.
        /// </summary>
        String DisabledAntennaListString { get; set; }

        /// <summary>
        /// Clear and select are the only antenna commands here; select-all and optimize are absent.
        /// </summary>
        DelegateCommand ClearAntennaListCommand { get; }

        DelegateCommand SelectAntennasCommand { get; }

        #endregion

        #region Tag Filtering

        Dictionary<TagFilterOp, string> TagFilterOptions { get; set; }

        Dictionary<TagFilterMode, string> TagFilterModes { get; set; }

        Dictionary<MemoryBank, string> MemoryBanks { get; set; }

        /// <summary>
        /// Mask, bit count and bit pointer belong together per filter, and TagFilterMode sets how
        /// filters 1 and 2 combine.
        /// </summary>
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

        DelegateCommand<bool?> FinishCopyingCommand { get; }

        DelegateCommand ResetCommand { get; }

        DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// Unlike the other commands it has a setter, so the command object can be replaced.
        /// </summary>
        DelegateCommand SettingPropertyChangedCommand { get; set; }

        #endregion



    }
}
