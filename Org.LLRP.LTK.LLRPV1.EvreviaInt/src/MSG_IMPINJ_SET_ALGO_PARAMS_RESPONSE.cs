/*
 * Models a custom LLRP message with vendor number 25882 and subtype 206 that carries an optional
 * LLRPStatus and any number of custom parameters. It converts between the object and two
 * encodings: a binary bit layout (ToBitArray and FromBitArray) and XML text (ToString and
 * FromString). Both decoders fill a fresh instance whose constructor has already set the vendor
 * number and subtype. They route every extra parameter through AddCustomParameter, which decides
 * what the message accepts. ToBitArray must append every parameter before it can patch the total
 * length into the header.
 */
using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    public class MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE : MSG_CUSTOM_MESSAGE
    {

        /// <summary>
        /// Parameter: LLRPStatus (reference:11.3.1.1.1)
        /// </summary>
        public PARAM_LLRPStatus LLRPStatus;

        /// <summary>
        /// The VENDOR_ID of IMPINJ_SET_ALGO_PARAMS_RESPONSE which is fixed as 25882
        /// </summary>
        public uint VENDOR_ID
        {
            get
            {
                return base.VendorIdentifier;
            }
        }

        /// <summary>
        /// The SUB_TYPE of IMPINJ_SET_ALGO_PARAMS_RESPONSE which is fixed as 206
        /// </summary>
        public byte SUB_TYPE
        {
            get
            {
                return base.MessageSubtype;
            }
        }

        /// <summary>
        /// The list object is never replaced, only filled through AddCustomParameter; parameters
        /// are encoded in the order they were added.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        public MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE()
            : base()
        {
            // ToBitArray writes these two values into the header, and VENDOR_ID and SUB_TYPE
            // simply read them back.
            VendorIdentifier = 25882;
            MessageSubtype = 206;
        }

        /// <summary>
        /// Add a custom parameter to the set of custom parameters in the message
        /// </summary>
        /// <param name="param"> </param>
        /// <returns>Returns true is sucessful, otherwise false.</returns>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Accepts parameters that implement this message's custom-parameter interface, or
            // objects whose runtime type is exactly PARAM_Custom, so a subclass of PARAM_Custom
            // fails the second test; a null argument fails the is test and then throws at
            // param.GetType().
            if (param is IIMPINJ_SET_ALGO_PARAMS_RESPONSE_Custom_Param)
            {
                Custom.Add(param);
                return true;
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
                return true;
            }

            // A rejected parameter leaves Custom unchanged; FromBitArray treats this false as the
            // end of the parameter list.
            return false;
        }

        /// <summary>
        /// Returns the byte array representation of the message
        /// </summary>
        /// <returns> The byte array representation of the message</returns>
        public override bool[] ToBitArray()
        {
            int parLen = 0;
            // 10000 is only the starting capacity; the array grows as parameters are appended, and
            // the exact-size copy below trims it.
            AutoGrowingBitArray bitArray = new AutoGrowingBitArray(10000);

            // Header: 3 zero reserved bits, 3 version, 10 type, 32 length, 32 ID, 32 vendor and 8
            // subtype, 112 bits or 14 bytes in all.
            Util.AppendIntToBitArray(0u, 3, bitArray);
            Util.AppendIntToBitArray(version, 3, bitArray);
            Util.AppendIntToBitArray(msgType, 10, bitArray);
            // The length written here is a placeholder that is overwritten once the full size is
            // known.
            Util.AppendIntToBitArray(msgLen, 32, bitArray);
            Util.AppendIntToBitArray(msgID, 32, bitArray);
            Util.AppendIntToBitArray(VendorIdentifier, 32, bitArray);
            Util.AppendIntToBitArray(MessageSubtype, 8, bitArray);
            // A null LLRPStatus is simply left out of the encoding.
            if (LLRPStatus != null)
            {
                LLRPStatus.AppendToBitArray(bitArray);
            }
            if (Custom != null)
            {
                parLen = Custom.Length;
                for (int count = 0; count < parLen; count++)
                {
                    Custom[count].AppendToBitArray(bitArray);
                }
            }

            // Bit count converted to bytes, e.g. 192 bits give 24.
            uint messageLength = (uint)(bitArray.Length / 8);
            bool[] message = new bool[bitArray.Length];
            bitArray.CopyTo(message, 0);
            // Overwrites the placeholder at bit 16, just after the reserved, version and type
            // bits.
            Util.ConvertIntToBitArray(messageLength, 32).CopyTo(message, 16);

            return message;
        }

        public static MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // A cursor already past the end means there is nothing left to decode.
            if (cursor > length) { return null; }

            ArrayList tmpArrayList = new ArrayList();

            MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE temp = new MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE();

            // Skips the 3 reserved and 3 version bits; the version is not copied into the result.
            cursor = cursor + 6;
            // Compares the 10-bit type with the type a new instance carries.
            if ((uint)Util.CalculateVal(ref bit_array, ref cursor, 10) != temp.msgType)
            {
                // Rewinds the 6 skipped and 10 read bits, so the caller can try another decoder at
                // the same position.
                cursor = cursor - 16;
                return null;
            }

            temp.msgLen = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            temp.msgID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            temp.VendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            temp.SubType = (byte)Util.CalculateVal(ref bit_array, ref cursor, 8);
            // The status is read right after the header and before the custom parameters, matching
            // the order ToBitArray writes.
            temp.LLRPStatus = PARAM_LLRPStatus.FromBitArray(ref bit_array, ref cursor, length);
            // Reads custom parameters until one can't be decoded or AddCustomParameter rejects it.
            while (true)
            {
                int tempCusor = cursor;
                bool found = false;

                ICustom_Parameter param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if ((param != null) && (temp.AddCustomParameter(param)))
                {
                    found = true;
                }

                if (!found)
                {
                    // Restores the cursor to before the failed attempt, so the bits of an
                    // undecodable or rejected parameter stay unread for the caller.
                    cursor = tempCusor;
                    break;
                }
            }
            return temp;
        }

        public override string ToString()
        {
            string str = "";
            // The root declares both the core and the extension namespace, matching the prefixes
            // FromString registers.
            str = "<EvreviaInt:IMPINJ_SET_ALGO_PARAMS_RESPONSE";
            str = str + string.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            str = str + " xmlns:EvreviaInt=\"http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44\"\n";
            str = str + " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            str = str + string.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n", new object[] {
            "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd"
        });
            // Only Version and MessageID become attributes; FromString reads MessageID back but
            // not Version.
            str = str + " Version=\"" + this.version.ToString() + "\"" + " MessageID=\"" + this.MSG_ID.ToString() + "\">\r\n";
            if (LLRPStatus != null)
            {
                // Each child's XML is indented so it nests under the root element.
                str += Util.Indent(LLRPStatus.ToString());
            }

            if (Custom != null)
            {
                for (int count1 = 0, count_end = Custom.Length; count1 < count_end; ++count1)
                {
                    str += Util.Indent(Custom[count1].ToString());
                }
            }

            str = str + "</EvreviaInt:IMPINJ_SET_ALGO_PARAMS_RESPONSE>";
            return str;
        }

        public static MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE FromString(string str)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external resources the text refers to;
            // malformed text makes LoadXml throw XmlException.
            doc.XmlResolver = null;
            doc.LoadXml(str);

            XmlNode root = doc.DocumentElement;

            //  Create a namespace manager with at least one namespace, depending document
            XmlNamespaceManager ns = new XmlNamespaceManager(root.OwnerDocument.NameTable);
            // The default, "llrp" and "EvreviaInt" prefixes let lookups match child elements whether
            // or not they are prefixed.
            ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            ns.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

            MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE temp = new MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE();
            // MessageID Attrib
            try
            {
                // A missing or non-numeric MessageID is ignored, which leaves the default ID. Only
                // values that fit 32 bits are taken.
                temp.MSG_ID = Convert.ToUInt32(XmlUtil.GetNodeAttrValue(root, "MessageID"));
            }
            catch
            {
            }


            // LLRPStatus Node
            XmlNodeList xnl_LLRPStatus = XmlUtil.GetXmlNodes(root, "LLRPStatus", ns);
            // Only the first LLRPStatus element is decoded.
            if (xnl_LLRPStatus.Count != 0)
            {
                temp.LLRPStatus = PARAM_LLRPStatus.FromXmlNode(xnl_LLRPStatus[0]);
            }

            // LLRPStatus is passed as a known child name, so the custom-children lookup can tell
            // it apart from extension elements.
            string[] knownChildren = {"LLRPStatus"};
            ArrayList customChildren = XmlUtil.GetXmlNodeCustomChildren(root, knownChildren, ns);
            if (customChildren != null)
            {
                for (int count = 0; count < customChildren.Count; count++)
                {
                    ICustom_Parameter param = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customChildren[count]);
                    if (param != null)
                    {
                        // The accept result is ignored, so children that decode but are rejected
                        // are dropped silently.
                        temp.AddCustomParameter(param);
                    }

                }
            }

            return temp;
        }

        /// <summary>
        /// There no longer any need to call ToCustomMessage.
        /// Custom messages are derived from MSG_CUSTOM_MESSAGE.
        /// </summary>
        [System.Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
        public MSG_CUSTOM_MESSAGE ToCustomMessage()
        {
            // Returns the same instance, because the message already is a MSG_CUSTOM_MESSAGE.
            return this;
        }
        /// <summary>
        /// There no longer any need to call FromCustomMessage
        /// Custom messages are derived from MSG_CUSTOM_MESSAGE
        /// </summary>
        [System.Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
        public static MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
        {
            // The as-cast yields null when msg is null or is another message type.
            return msg as MSG_IMPINJ_SET_ALGO_PARAMS_RESPONSE;
        }
    }
}
