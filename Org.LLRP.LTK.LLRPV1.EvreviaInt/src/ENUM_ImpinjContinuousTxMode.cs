/*
 * Lists five continuous transmit modes, coded 0 through 4 without gaps.
 */
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    public enum ENUM_ImpinjContinuousTxMode
    {
        Continuous_Wave = 0,
        Random_Modulated_Data = 1,
        Singulate_Tags = 2,
        Run_Receiver = 3,
        Etsi_Burst = 4
    }
}
