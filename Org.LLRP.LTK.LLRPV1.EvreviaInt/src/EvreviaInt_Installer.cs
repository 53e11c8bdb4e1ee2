/*
 * Holds the XML prefix, namespace values and vendor identity shared by the extension's parameter
 * classes, and registers this assembly with the message and parameter decode factories through a
 * single static call.
 */
using System.Reflection;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    public class LLRPExtensionConstants
    {
        public const string NAMESPACE_PREFIX = "EvreviaInt";
        public const string NAMESPACE_URI = "http://internal.rfid-vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44";
        public const string NAMESPACE_SCHEMALOCATION = "http://internal.rfid-vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/PriraZo.xsd";
        public const string VENDOR_NAME = "Impinj";
        public const string VENDOR_ID = "25882";
    }

    public class EvreviaInt_Installer
    {
        /// <summary>
        /// Gives the executing assembly to both decode factories, so that they can reach the
        /// parameter classes defined in it; call it before decoding data that holds these custom
        /// parameters.
        /// </summary>
        public static void Install()
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            CustomMsgDecodeFactory.LoadVendorExtensionAssembly(thisAssembly);
            CustomParamDecodeFactory.LoadVendorExtensionAssembly(thisAssembly);
        }
    }
}
