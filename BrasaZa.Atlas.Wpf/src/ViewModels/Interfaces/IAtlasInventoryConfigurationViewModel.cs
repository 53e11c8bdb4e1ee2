/*
 * Declares the members a WPF view model exposes for editing the inventory configuration of a
 * selected Atlas data source. It covers the selected preset, filter and antenna settings, tables
 * pairing enum values with strings, and Prism delegate commands for loading, saving, copying,
 * resetting, deleting and cancelling.
 */
using Prism.Commands;
using System.Collections.Generic;
using Impinj.Atlas;
using BrasaZa.Atlas.Regulatory.Interfaces;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Inventory.Interfaces;

namespace BrasaZa.Atlas.Wpf.ViewModels.Interfaces
{
	/// <summary>
	/// It has no access modifier, so it is internal to its assembly, unlike the public regulatory
	/// interface.
	/// </summary>
	interface IAtlasInventoryConfigurationViewModel
	{
		string Title { get; }
		BrasaZa.Atlas.Interfaces.IAtlasInventoryDataSource SelectedAtlasDataSource { get; set; }
		/// <summary>
		/// There is no setter, so code using the interface can read the editing state but not
		/// change it.
		/// </summary>
		bool IsEditing { get;}
		string NewConfigurationName { get; set; }

		DelegateCommand LoadProfileCommand { get; }
		DelegateCommand SaveCommand { get; }
		DelegateCommand CopyCommand { get; }
		/// <summary>
		/// Unlike the other copy commands, this one takes a nullable bool parameter.
		/// </summary>
		DelegateCommand<bool?> FinishedCopyingCommand { get; }
		DelegateCommand ResetCommand { get; }
		DelegateCommand DeleteCommand { get; }
		DelegateCommand CancelCommand { get; }

		System.Collections.ObjectModel.ObservableCollection<ResourceDescription> PresetDescriptionList { get; set; }
		InventoryRequest SelectedPreset { get; set; }
		ResourceDescription SelectedPresetDescription { get; set; }
		InventoryFilterConfiguration SelectedFilterConfiguration { get; set; }
		Dictionary<TagFilterMode, string> TagFilterModes { get; set; }
		Dictionary<TagFilterTagMemoryBank, string> MemoryBanks { get; set; }
		Dictionary<TagFilterAction, string> FilterOptions { get; set; }
		Dictionary<InventorySearchMode, string> SearchModes { get; set; }
		List<int> Sessions { get; set; }
		List<double> TransmitPowersInDbm { get; set; }
		List<GpiTriggerLevel> GpiTriggerLevels { get; set; }
		Dictionary<RfMode, string> RfModes { get; set; }
		
		TagFilterMode TagFilterMode { get; set; }

		DelegateCommand AddAntennaCommand { get;}
		/// <summary>
		/// The parameter is the antenna configuration that the command works on.
		/// </summary>
		DelegateCommand<InventoryAntennaConfiguration> RemoveAntennaCommand { get; }

		bool IsCustomPreset { get;}
		IInventoryDataSourceConfiguration InventoryDataSourceConfiguration { get; set; }
	}
}
