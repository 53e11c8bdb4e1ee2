/*
 * Names one stop-trigger choice whose only defined code is 0.
 */
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    public enum ENUM_ImpinjAISpecStopTriggerType
    {
        On_Demand = 0
    }
}
