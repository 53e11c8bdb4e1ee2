/*
 * Implements the regulatory view model interface with one fixed request and otherwise default
 * members: the lists, TestTypes and both commands stay null, and IsRunning is always false.
 */
using System.Collections.Generic;
using Impinj.Atlas;
using BrasaZa.Atlas.Regulatory.Interfaces;
using BrasaZa.Atlas.Wpf.ViewModels.Interfaces;
using Prism.Commands;
using Prism.Regions;

namespace BrasaZa.Atlas.Wpf.ViewModels
{
    public class AtlasRegulatoryConfigurationViewModelDesigner : IAtlasRegulatoryConfigurationViewModel
    {
        public AtlasRegulatoryConfigurationViewModelDesigner()
        {
            IsRegulatoryTestSupported = true;
            // ChannelFrequencyKHz 917750 reads as 917.75 through KhzToMhzConverter;
            // TransmitPowerCdbm 3350 is in cdBm for CdbmToDbmConverter.
            RegulatoryRequest = new RegulatoryTestRequest
            {
                AntennaPort = 1,
                TransmitPowerCdbm = 3350,
                TestType = RegulatoryTestType.CarrierWave,
                FpgaMode = 0,
                ChannelFrequencyKHz = 917750
            };
        }

        public string Title { get; }
        /// <summary>
        /// No data source is set, so SelectedAtlasDataSource is null.
        /// </summary>
        public IAtlasRegulatoryDataSource SelectedAtlasDataSource { get; set; }
        public RegulatoryTestRequest RegulatoryRequest { get; set; }
        public List<int> AntennaPorts { get; set; }
        public List<int> ChannelFrequenciesKHz { get; set; }
        public List<int> TransmitPowersCdBm { get; set; }
        /// <summary>
        /// MinFpgaMode and MaxFpgaMode are both 0, matching FpgaMode 0 in the request.
        /// </summary>
        public int MinFpgaMode { get; set; }
        public int MaxFpgaMode { get; set; }
        public Dictionary<RegulatoryTestType, string> TestTypes { get; set; }
        public bool IsRegulatoryTestSupported { get; set; }
        public bool IsRunning => false;
        public DelegateCommand StartRegulatoryTestCommand { get; }
        public DelegateCommand StopRegulatoryTestCommand { get; }
    }
}
