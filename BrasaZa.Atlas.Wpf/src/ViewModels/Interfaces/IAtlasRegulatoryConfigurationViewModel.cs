/*
 * Declares the members a view model exposes to run a regulatory test on a selected Atlas
 * regulatory data source. It covers start and stop commands, a read-only running flag, the request
 * being edited and lists of antenna ports, channel frequencies and transmit powers.
 */
using System.Collections.Generic;
using Impinj.Atlas;
using BrasaZa.Atlas.Regulatory.Interfaces;
using Prism.Commands;

namespace BrasaZa.Atlas.Wpf.ViewModels.Interfaces
{
	public interface IAtlasRegulatoryConfigurationViewModel
	{
		string Title { get; }
		IAtlasRegulatoryDataSource SelectedAtlasDataSource { get; set; }
		bool IsRunning { get; }

		DelegateCommand StartRegulatoryTestCommand{ get; }
		DelegateCommand StopRegulatoryTestCommand { get; }
		bool IsRegulatoryTestSupported { get; set; }

		RegulatoryTestRequest RegulatoryRequest { get; set; }
		List<int> AntennaPorts{ get; set; }
		List<int> ChannelFrequenciesKHz { get; set; }
		/// <summary>
		/// Powers are integers in hundredths of a dBm, unlike the list of double dBm values on the
		/// inventory view model.
		/// </summary>
		List<int> TransmitPowersCdBm { get; set; }
		int MinFpgaMode { get; set; }
		int MaxFpgaMode { get; set; }

		Dictionary<RegulatoryTestType, string> TestTypes { get; set; }
	}
}
