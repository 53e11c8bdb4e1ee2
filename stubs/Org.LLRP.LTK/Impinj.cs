// Stand-in for the LLRP toolkit's vendor extension namespace: the region enum and the two vendor parameters the
// program reads from reader responses, and a marker interface. Written from the callers in this project; the
// parameters are data classes a reader stand-in fills in.
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.Impinj
{
    /// <summary>Marks the custom parameters allowed in a tag report content selector.</summary>
    public interface IImpinjTagReportContentSelector_Custom_Param : ICustom_Parameter { }

    /// <summary>The regulatory region a reader is configured for; NotConfigured (0) when none is.</summary>
    public enum ENUM_ImpinjRegulatoryRegion
    {
        NotConfigured,
        FCC_Part_15_247,
        ETSI_EN_300_220,
        ETSI_EN_302_208_With_LBT,
        ETSI_EN_302_208_v1_2_1,
        ETSI_EN_302_208_v3_1_1,
        ETSI_915_921_MHz,
        India_865_867_MHz,
        Morocco,
        Japan_916_921_MHz_Without_LBT,
        Hong_Kong_920_925_MHz,
        Taiwan_922_928_MHz,
        Malaysia_919_923_MHz,
        Brazil_902_907_and_915_928_MHz,
        Thailand_920_925_MHz,
        Singapore_920_925_MHz,
        Uruguay_916_928_MHz,
        Vietnam_918_923_MHz,
        Israel_915_917_MHz,
        Philippines_918_920_MHz,
        Canada_Post,
        Indonesia_923_925_MHz,
        New_Zealand_921p5_928_MHz,
        Latin_America_902_928_MHz,
        Peru_916_928_MHz,
        Bangladesh_925_927_MHz,
        Paraguay_918_928_MHz,
        Korea_910_914_MHz,
        China_920_925_MHz,
        South_Africa_915_919_MHz,
        Australia_920_926_MHz,
        Multiserver
    }

    /// <summary>The reader's regulatory region, in the reader configuration.</summary>
    public class PARAM_ImpinjSubRegulatoryRegion : PARAM_Custom, IGET_READER_CONFIG_RESPONSE_Custom_Param
    {
        public ENUM_ImpinjRegulatoryRegion RegulatoryRegion;

        public PARAM_ImpinjSubRegulatoryRegion() { VendorIdentifier = 25882; }
    }

    /// <summary>The transmit frequencies (kHz) the reader supports, in the reader capabilities.</summary>
    public class PARAM_ImpinjFrequencyCapabilities : PARAM_Custom
    {
        public UInt32Array FrequencyList = new UInt32Array();

        public PARAM_ImpinjFrequencyCapabilities() { VendorIdentifier = 25882; }
    }
}
