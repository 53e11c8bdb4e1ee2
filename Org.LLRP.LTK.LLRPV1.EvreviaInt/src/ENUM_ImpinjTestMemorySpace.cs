/*
 * Names test memory spaces; codes fall in three separate blocks (0–2, 10–13 and 20), so they are
 * not contiguous and can't serve as array indices.
 */
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    public enum ENUM_ImpinjTestMemorySpace
    {
        Speedway_Classic_DSP_RAM = 0,
        Speedway_Classic_DSP_IO = 1,
        Speedway_Classic_DSP_Virtual = 2,
        Speedway_Revolution_FPGA = 10,
        Speedway_Revolution_Calibration_Table = 11,
        Speedway_Revolution_Layer1 = 12,
        Speedway_Revolution_xArray_Calibration_Table = 13,
        R700_FPGA = 20
    }
}
