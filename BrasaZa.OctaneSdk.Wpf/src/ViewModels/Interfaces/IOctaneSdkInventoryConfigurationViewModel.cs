/*
 * Declares the internal contract for an inventory configuration view model. It shares the
 * configuration list workflow of select, copy, import, export, reset, delete and save, along with
 * two-part tag filtering. It adds inventory settings: RF modes, search modes, sessions, transmit
 * power, receive sensitivity and an antenna list kept as a string. Select-all, clear, optimize and
 * select commands act on that antenna list. A Prism interaction request lets the view model ask
 * the view for a confirmation. A read-only caption reports the custom frequency configuration
 * state.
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
using BrasaZa.OctaneSdk.Interfaces;

using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces
{
    internal interface IOctaneSdkInventoryConfigurationViewModel
    {

        #region Properties

        string Title { get; }

        ObservableCollection<DataSourceConfig<Settings>> ConfigurationList { get; set; }

        IOctaneInventoryDataSource SelectedOctaneSdkDataSource { get; set; }

        DataSourceConfig<Settings> SelectedConfiguration { get; set; }

        DelegateCommand SaveCommand { get; }

        DelegateCommand CancelCommand { get; }

        bool IsEditing { get; }

        string NewConfigurationName { get; set; }

        #region Report-Only Properties

        /// <summary>
        /// Get-only, unlike SearchModes and Sessions, so the implementation alone supplies the RF
        /// mode choices.
        /// </summary>
        Dictionary<uint?, string> RfModes { get; }

        Dictionary<SearchMode, string> SearchModes { get; set; }

        List<ushort> Sessions { get; set; }

        #endregion

        #region Inventory-specific Properties

        /// <summary>
        /// Nullable, so the transmit power can hold no value.
        /// </summary>
        Double? TxPowerInDbm { get; set; }

        /// <summary>
        /// The antennas are held as a single string rather than a collection, so the view edits
        /// them as text.
        /// </summary>
        String AntennaListString { get; set; }

        DelegateCommand SelectAllAntennaListCommand { get; }

        DelegateCommand ClearAntennaListCommand { get; }

        DelegateCommand OptimizeAntennaListCommand { get; }

        DelegateCommand SelectAntennasCommand { get; }

        #endregion

        #region Tag Filtering

        Dictionary<TagFilterOp, string> TagFilterOptions { get; set; }

        Dictionary<TagFilterMode, string> TagFilterModes { get; set; }

        Dictionary<MemoryBank, string> MemoryBanks { get; set; }

        /// <summary>
        /// Get-only list of GPI trigger levels to choose from.
        /// </summary>
        List<GpiTriggerLevel> GpiTriggerLevels { get; }

        String TagFilter1Mask { get; set; }

        int TagFilter1BitCount { get; set; }

        String TagFilter2Mask { get; set; }

        Int32 TagFilter2BitCount { get; set; }

        TagFilterMode TagFilterMode { get; set; }

        UInt16 TagFilter1BitPointer { get; set; }

        UInt16 TagFilter2BitPointer { get; set; }

        #endregion

        #region Frequency Configuration

        string CustomFrequencyConfigurationState { get; }

        #endregion

        #region Rx Sensitivity

        /// <summary>
        /// Nullable like TxPowerInDbm, so receive sensitivity can also be left without a value.
        /// </summary>
        Double? RxSensitivityInDbm { get; set; }

        IInventoryDataSourceConfiguration InventoryDataSourceConfiguration { get; set; }
        #endregion

        #endregion

        #region Commands

        DelegateCommand ImportCommand { get; }
        DelegateCommand ExportCommand { get; }

        DelegateCommand CopyCommand { get; }

        DelegateCommand<bool?> FinishCopyingCommand { get; }


        DelegateCommand ResetCommand { get; }

        DelegateCommand DeleteCommand { get; }

        DelegateCommand SettingPropertyChangedCommand { get; set; }

        #endregion

        /// <summary>
        /// A Prism InteractionRequest is raised by the view model. The view shows the request and
        /// hands back an IConfirmation holding the user's answer.
        /// </summary>
        InteractionRequest<IConfirmation> SelectAntennasRequest { get; set; }



    }
}
