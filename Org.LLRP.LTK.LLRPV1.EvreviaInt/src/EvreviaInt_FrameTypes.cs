/*
 * Declares two empty list types that get all their behavior from ParamArrayList.
 */
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
  public class UNION_ImpinjForkliftCommandParameter : ParamArrayList
  {
  }
  public class UNION_ImpinjForkliftResponseParameter : ParamArrayList
  {
  }
}
