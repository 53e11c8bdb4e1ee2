/*
 * A two-state switch where Disabled is 0 and Enabled is 1.
 */
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    public enum ENUM_ImpinjOpSpecNumRetriesMode
    {
        Disabled = 0,
        Enabled = 1
    }
}
