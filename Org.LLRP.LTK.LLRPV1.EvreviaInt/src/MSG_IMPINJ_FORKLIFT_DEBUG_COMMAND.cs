using System.Xml;
using System;
using System.Collections;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    
    
    /// <summary>
    /// Extended message IMPINJ_FORKLIFT_DEBUG_COMMAND
    /// </summary>
    public class MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND : MSG_CUSTOM_MESSAGE
    {
        
        /// <summary>Vendor Identifier for MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND (IANA PEN 25882)</summary>
        public uint VENDOR_ID
        {
            get { return this.VendorIdentifier; }
        }
        /// <summary>Sub-type value for MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND (203 decimal)</summary>
        public byte SUB_TYPE
        {
            get { return this.MessageSubtype; }
        }
        
        /// <summary>[PARAM_ImpinjForkliftCommandParameter(Choice)] Union</summary>
        public UNION_ImpinjForkliftCommandParameter ImpinjForkliftCommandParameter = new UNION_ImpinjForkliftCommandParameter();
        /// <summary>Container for Custom (Array list of) [IIMPINJ_FORKLIFT_DEBUG_COMMAND_Custom_Param] Class Objects</summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// Constructor for MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND
        /// </summary>
        public MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND()
        {
            this.VendorIdentifier = 25882;
            this.MessageSubtype = 203;
        }

        /// <summary>
        /// Test if a custom parameter is in the allowable list of custom parameters for this message and then add it to that list if it is.  
        /// This method is only needed for custom parameters because we can derive our own custom parameters.
        /// Return false if the custom parameter is not allowed or is not derived from ICustom_Parameter (all custom parameters should, we can 
        /// not check things derived fromICustomerParam so anything that may appear here must be derived from ICustom_Parameter). 
        /// </summary>
        /// <param name="param">  ICustom_Parameter Custom parameter object to add to this message.</param>
        /// <returns> bool</returns>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IIMPINJ_FORKLIFT_DEBUG_COMMAND_Custom_Param)
            {
                this.Custom.Add(param);
                return true;
            }
            if (param.GetType() == typeof(PARAM_Custom))
            {
                this.Custom.Add(param);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Encodes the Message
        /// </summary>
        /// <returns> Encoded Message as bool[]</returns>
        public override bool[] ToBitArray()
        {
            // Same header layout as the test response: 18 bytes, with the length field at bit 16
            // patched after encoding.
            int cnt = 0;
            AutoGrowingBitArray result = new AutoGrowingBitArray(10*1000);
            Util.AppendIntToBitArray((uint) 0, 3, result);
            Util.AppendIntToBitArray((uint) version, 3, result);
            Util.AppendIntToBitArray((uint) this.msgType, 10, result);
            Util.AppendIntToBitArray((uint) this.msgLen, 32, result);
            Util.AppendIntToBitArray((uint) this.msgID, 32, result);
            Util.AppendIntToBitArray((uint) this.VendorIdentifier, 32, result);
            Util.AppendIntToBitArray((uint) this.MessageSubtype, 8, result);
            // Choice members are written in list order, so a mixed sequence keeps its order on the
            // wire.
            cnt = ImpinjForkliftCommandParameter.Count;
            for (int i=0; i<cnt; i++)
            {
                ImpinjForkliftCommandParameter[i].AppendToBitArray(result);
            }
            if (this.Custom != null)
            {
                cnt = this.Custom.Length;
                for (int i = 0; i < cnt; i++)
                {
                    this.Custom[i].AppendToBitArray(result);
                }
            }
            // Final length in bytes covers header, command parameters and custom parameters.
            int msgLenBytes = result.Length / 8;
            bool[] md = new bool[result.Length];
            result.CopyTo(md, 0);
            Util.ConvertIntToBitArray((uint)msgLenBytes, 32).CopyTo(md, 16);
            return md;
        }

        /// <summary>
        /// Decodes the message
        /// </summary>
        /// <returns> message object</returns>
        public static MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND FromBitArray(ref BitArray bit_array, ref int cursor, int length)             
        {
            if (cursor > length)
                return null;

            ushort counter = 1;
            ArrayList parameterList = new ArrayList();
            MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND msg = new MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND();
            // Skips reserved and version bits; a type mismatch below rewinds all 16 header bits.
            cursor = cursor + 6; // reserved and version
            if (Util.CalculateVal(ref bit_array, ref cursor, 10) != msg.msgType) {
                cursor = cursor - 16;
                return null;
            }
            msg.msgLen = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            msg.msgID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            msg.VendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            msg.SubType = (byte)Util.CalculateVal(ref bit_array, ref cursor, 8);
                // Each pass tries read, write and raw commands in turn, taking runs of each; the
                // loop stops after a pass in which none of the three matched.
                counter = 1;
                // Because each kind is tried in a fixed order per pass, an interleaved sequence
                // such as write, read is still collected, just over more passes.
                while (counter > 0)
                {
                    counter = 0;
                    PARAM_ImpinjForkliftReadCmd result = PARAM_ImpinjForkliftReadCmd.FromBitArray(ref bit_array, ref cursor, length);
                    if (result != null)
                    {
                        // The counter only flags that this pass found something; it never exceeds
                        // 3.
                        counter = (ushort) (counter + 1);
                        msg.ImpinjForkliftCommandParameter.Add(result);
                        while ((result = PARAM_ImpinjForkliftReadCmd.FromBitArray(ref bit_array, ref cursor, length)) != null)
                        {
                            msg.ImpinjForkliftCommandParameter.Add(result);
                        }
                    }
                    PARAM_ImpinjForkliftWriteCmd result1 = PARAM_ImpinjForkliftWriteCmd.FromBitArray(ref bit_array, ref cursor, length);
                    if (result1 != null)
                    {
                        counter = (ushort) (counter + 1);
                        msg.ImpinjForkliftCommandParameter.Add(result1);
                        while ((result1 = PARAM_ImpinjForkliftWriteCmd.FromBitArray(ref bit_array, ref cursor, length)) != null)
                        {
                            msg.ImpinjForkliftCommandParameter.Add(result1);
                        }
                    }
                    PARAM_ImpinjForkliftRawCmd resultRawc = PARAM_ImpinjForkliftRawCmd.FromBitArray(ref bit_array, ref cursor, length);
                    if (resultRawc != null)
                    {
                        counter = (ushort   ) (counter + 1);
                        msg.ImpinjForkliftCommandParameter.Add(resultRawc);
                        while ((resultRawc = PARAM_ImpinjForkliftRawCmd.FromBitArray(ref bit_array, ref cursor, length)) != null)
                        {
                            msg.ImpinjForkliftCommandParameter.Add(resultRawc);
                        }
                    }
                }
            
            // Custom parameters follow the command choices; decoding stops at the first one
            // refused or unreadable.
            int ccurs;
            bool gotOne;
            do
            {
                ccurs = cursor;
                gotOne = false;
                ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (customParam != null)
                    if (msg.AddCustomParameter(customParam))
                        gotOne = true;

            } while(gotOne);
            // Restores the cursor to the start of the unconsumed parameter.
            cursor = ccurs;
            return msg;
        }

        /// <summary>
        /// generate a string representation of this message
        /// </summary>
        /// <returns> string XML encoding of this message</returns>
        public override String ToString()
        {
            int cnt = 0;
            string ls = "<EvreviaInt:IMPINJ_FORKLIFT_DEBUG_COMMAND";
            ls += string.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            ls += " xmlns:EvreviaInt=\"http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44\"\n";
            ls += " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            ls += string.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/VendorInternal.xsd");
			ls += " Version=\"" + version.ToString() + "\" MessageID=\"" + this.MSG_ID.ToString() + "\">\r\n";
            if (ImpinjForkliftCommandParameter != null)
            {
                cnt = ImpinjForkliftCommandParameter.Count;
                for (int i = 0; i < cnt; i++)
                {
                    ls += Util.Indent(ImpinjForkliftCommandParameter[i].ToString());
                }
            }
            if (Custom != null)
            {
                cnt = this.Custom.Length;
                for (int i = 0; i < cnt; i++)
                {
                    ls += Util.Indent(Custom[i].ToString());
                }
            }
            ls += "</EvreviaInt:IMPINJ_FORKLIFT_DEBUG_COMMAND>";
            return ls;
        }

        /// <summary>
        /// Decode a message from an XML string
        /// </summary>
        /// <param name="str">  XML string</param>
        /// <returns> message object</returns>
        public static MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND FromString(string str) 
        {

            // decode it into an XmlDocument
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(str);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.DocumentElement.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("EvreviaInt", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

            // create the return object
            MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND msg = new MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND();
            try
            {
                // An invalid or out-of-range MessageID is swallowed and the default ID kept.
                msg.MSG_ID = Convert.ToUInt32(XmlUtil.GetNodeAttrValue(doc.DocumentElement, "MessageID"));
            }
            catch
            {
            }

            //   parse the ImpinjForkliftCommandParameter Union (Choice)
            msg.ImpinjForkliftCommandParameter = new UNION_ImpinjForkliftCommandParameter();
            try
            {
                // Matching is on the qualified name, so command elements must use the "EvreviaInt"
                // prefix literally; any other prefix is skipped.
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "EvreviaInt:ImpinjForkliftReadCmd":
                            msg.ImpinjForkliftCommandParameter.Add(PARAM_ImpinjForkliftReadCmd.FromXmlNode(node));
                            break;
                        case "EvreviaInt:ImpinjForkliftWriteCmd":
                            msg.ImpinjForkliftCommandParameter.Add(PARAM_ImpinjForkliftWriteCmd.FromXmlNode(node));
                            break;
                        // A failure in any FromXmlNode call ends the loop, keeping commands parsed
                        // before it and dropping the rest.
                        case "EvreviaInt:ImpinjForkliftRawCmd":
                            msg.ImpinjForkliftCommandParameter.Add(PARAM_ImpinjForkliftRawCmd.FromXmlNode(node));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
            //  Parse Custom Parameters;
            {
                // No names are excluded, so the command elements are also offered to the custom
                // parameter decoder.
                string[] XmlNodeNames = new String[] { };
                ArrayList paramList = XmlUtil.GetXmlNodeCustomChildren(doc.DocumentElement, XmlNodeNames, nsmgr);
                if (paramList != null)
                {
                    for (int i = 0; i < paramList.Count; i++)
                    {
                        ICustom_Parameter cParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)paramList[i]);
                        if (cParam != null)
                            msg.AddCustomParameter(cParam);
                    }
                }
            }

            //  return the constructed object
            return msg;
        }

        /// <summary>
        /// Convert this message to a custom message 
        /// This Method is NOT NEEDED since all we are doing here is casting it and we 
        /// know we are already a MSG_CUSTOM_MESSAGE. This method is also hiding a base method with a different return type of 
        /// a custom message so this is confusing and unnecessary.
        /// </summary>
        [System.Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
        public MSG_CUSTOM_MESSAGE ToCustomMessage()
        {
            return (MSG_CUSTOM_MESSAGE) this;
        }

        /// <summary>
        /// Convert a custom message to this message 
        /// This Method is NOT NEEDED since all we are doing here is casting it and we 
        /// know we are already a MSG_CUSTOM_MESSAGE. This method is also hiding a base method with a different return type of 
        /// a custom message so this is confusing and unnecessary.
        /// </summary>
        [System.Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
        public static MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
        {
            return (msg as MSG_IMPINJ_FORKLIFT_DEBUG_COMMAND);
        }
    }
}
