/*
 * Regulatory test capabilities and control for a reader: allowed ports, frequencies, powers, FPGA
 * mode bounds and test types.
 */
using Impinj.Atlas;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrasaZa.Atlas.Interfaces
{
    public interface IAtlasRegulatory
    {
        List<int> AntennaPorts { get; }
        List<int> ChannelFrequenciesKHz { get; }
        List<int> TransmitPowersCdBm { get; }
        int MinFpgaMode { get; }
        int MaxFpgaMode { get; }
        List<RegulatoryTestType> TestTypes { get; }

        /// <summary>
        /// Must be awaited before the list properties are read.
        /// </summary>
        Task GetRegulatoryCapabilities();
        Task Start(RegulatoryTestRequest regulatoryTestRequest);
        void Stop();

        bool IsRegulatoryTestSupported { get; }
        bool IsRunning { get; }
    }
}
