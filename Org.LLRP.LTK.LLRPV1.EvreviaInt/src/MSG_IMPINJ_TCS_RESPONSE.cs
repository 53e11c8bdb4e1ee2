using System.Xml;
using System;
using System.Collections;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    
    
    /// <summary>
    /// Extended message IMPINJ_TCS_RESPONSE
    /// </summary>
    public class MSG_IMPINJ_TCS_RESPONSE : MSG_CUSTOM_MESSAGE
    {
        
        /// <summary>Vendor Identifier for MSG_IMPINJ_TCS_RESPONSE (IANA PEN 25882)</summary>
        public uint VENDOR_ID
        {
            get { return this.VendorIdentifier; }
        }
        /// <summary>Sub-type value for MSG_IMPINJ_TCS_RESPONSE (201 decimal)</summary>
        public byte SUB_TYPE
        {
            get { return this.MessageSubtype; }
        }
        
        /// <summary>[PARAM_LLRPStatus] Class</summary>
        public PARAM_LLRPStatus LLRPStatus;
        /// <summary>[PARAM_ImpinjTestReadRsp] Class</summary>
        public PARAM_ImpinjTestReadRsp ImpinjTestReadRsp;
        /// <summary>[PARAM_ImpinjTestWriteRsp] Class</summary>
        public PARAM_ImpinjTestWriteRsp ImpinjTestWriteRsp;
        /// <summary>[PARAM_ImpinjTestCarrierCancellationRsp] Class</summary>
        public PARAM_ImpinjTestCarrierCancellationRsp ImpinjTestCarrierCancellationRsp;
        /// <summary>[PARAM_ImpinjTestRSSICalibrationRsp] Class</summary>
        public PARAM_ImpinjTestRSSICalibrationRsp ImpinjTestRSSICalibrationRsp;
        /// <summary>[PARAM_ImpinjTestMicrocontrollerRsp] Class</summary>
        public PARAM_ImpinjTestMicrocontrollerRsp ImpinjTestMicrocontrollerRsp;
        /// <summary>[PARAM_ImpinjTestRead32Rsp] Class</summary>
        public PARAM_ImpinjTestRead32Rsp ImpinjTestRead32Rsp;
        /// <summary>[PARAM_ImpinjTestWrite32Rsp] Class</summary>
        public PARAM_ImpinjTestWrite32Rsp ImpinjTestWrite32Rsp;
        /// <summary>Container for Custom (Array list of) [IIMPINJ_TCS_RESPONSE_Custom_Param] Class Objects</summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        /// <summary>
        /// Constructor for MSG_IMPINJ_TCS_RESPONSE
        /// </summary>
        public MSG_IMPINJ_TCS_RESPONSE()
        {
            this.VendorIdentifier = 25882;
            this.MessageSubtype = 201;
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
            // Accepts parameters marked for this message, or a plain PARAM_Custom matched by exact
            // type; subclasses of PARAM_Custom without the marker interface are refused.
            if (param is IIMPINJ_TCS_RESPONSE_Custom_Param)
            {
                this.Custom.Add(param);
                return true;
            }
            // Throws on a null param, since GetType is called on it.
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
            // Sixteen bits for reserved, version and type, then 32 each for length and ID; the
            // length field therefore starts at bit 16.
            int cnt = 0;
            AutoGrowingBitArray result = new AutoGrowingBitArray(10*1000);
            // Header layout is 3 reserved bits, 3 version bits, 10 type bits, 32 length bits, 32
            // ID bits, 32 vendor bits and 8 subtype bits, for 144 bits or 18 bytes in all.
            Util.AppendIntToBitArray((uint) 0, 3, result);
            Util.AppendIntToBitArray((uint) version, 3, result);
            Util.AppendIntToBitArray((uint) this.msgType, 10, result);
            // Whatever msgLen holds is only a placeholder here; it is overwritten at bit 16 once
            // the full size is known.
            Util.AppendIntToBitArray((uint) this.msgLen, 32, result);
            Util.AppendIntToBitArray((uint) this.msgID, 32, result);
            Util.AppendIntToBitArray((uint) this.VendorIdentifier, 32, result);
            Util.AppendIntToBitArray((uint) this.MessageSubtype, 8, result);
            // Parameters are written in the same fixed order that FromBitArray reads them, so
            // reordering either side breaks round trips.
            if (this.LLRPStatus != null)
                this.LLRPStatus.AppendToBitArray(result);
            if (this.ImpinjTestReadRsp != null)
                this.ImpinjTestReadRsp.AppendToBitArray(result);
            if (this.ImpinjTestWriteRsp != null)
                this.ImpinjTestWriteRsp.AppendToBitArray(result);
            if (this.ImpinjTestCarrierCancellationRsp != null)
                this.ImpinjTestCarrierCancellationRsp.AppendToBitArray(result);
            if (this.ImpinjTestRSSICalibrationRsp != null)
                this.ImpinjTestRSSICalibrationRsp.AppendToBitArray(result);
            if (this.ImpinjTestMicrocontrollerRsp != null)
                this.ImpinjTestMicrocontrollerRsp.AppendToBitArray(result);
            if (this.ImpinjTestRead32Rsp != null)
                this.ImpinjTestRead32Rsp.AppendToBitArray(result);
            if (this.ImpinjTestWrite32Rsp != null)
                this.ImpinjTestWrite32Rsp.AppendToBitArray(result);
            if (this.Custom != null)
            {
                cnt = this.Custom.Length;
                for (int i = 0; i < cnt; i++)
                {
                    this.Custom[i].AppendToBitArray(result);
                }
            }
            // Length in bytes of the whole message, header included; an 18-byte header plus a
            // 12-byte parameter gives 240 bits and 30 bytes.
            int msgLenBytes = result.Length / 8;
            bool[] md = new bool[result.Length];
            result.CopyTo(md, 0);
            // Patches the real length into the 32-bit field that begins after the 16 bits of
            // reserved, version and type.
            Util.ConvertIntToBitArray((uint)msgLenBytes, 32).CopyTo(md, 16);
            return md;
        }

        /// <summary>
        /// Decodes the message
        /// </summary>
        /// <returns> message object</returns>
        public static MSG_IMPINJ_TCS_RESPONSE FromBitArray(ref BitArray bit_array, ref int cursor, int length)             
        {
            // A cursor already past the end means there is nothing left to decode.
            if (cursor > length)
                return null;

            ArrayList parameterList = new ArrayList();
            MSG_IMPINJ_TCS_RESPONSE msg = new MSG_IMPINJ_TCS_RESPONSE();
            // Skips the 3 reserved and 3 version bits without checking them.
            cursor = cursor + 6; // reserved and version
            if (Util.CalculateVal(ref bit_array, ref cursor, 10) != msg.msgType) {
                // On a type mismatch, rewinds over the 6 skipped bits and the 10 bits just read so
                // another decoder can try the same position.
                cursor = cursor - 16;
                return null;
            }
            msg.msgLen = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            msg.msgID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            msg.VendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            msg.SubType = (byte)Util.CalculateVal(ref bit_array, ref cursor, 8);
            // Each optional parameter decoder is called in encode order; each returns null and
            // leaves the cursor for the next when its parameter is absent.
            msg.LLRPStatus = PARAM_LLRPStatus.FromBitArray(ref bit_array, ref cursor, length);
            msg.ImpinjTestReadRsp = PARAM_ImpinjTestReadRsp.FromBitArray(ref bit_array, ref cursor, length);
            msg.ImpinjTestWriteRsp = PARAM_ImpinjTestWriteRsp.FromBitArray(ref bit_array, ref cursor, length);
            msg.ImpinjTestCarrierCancellationRsp = PARAM_ImpinjTestCarrierCancellationRsp.FromBitArray(ref bit_array, ref cursor, length);
            msg.ImpinjTestRSSICalibrationRsp = PARAM_ImpinjTestRSSICalibrationRsp.FromBitArray(ref bit_array, ref cursor, length);
            msg.ImpinjTestMicrocontrollerRsp = PARAM_ImpinjTestMicrocontrollerRsp.FromBitArray(ref bit_array, ref cursor, length);
            msg.ImpinjTestRead32Rsp = PARAM_ImpinjTestRead32Rsp.FromBitArray(ref bit_array, ref cursor, length);
            msg.ImpinjTestWrite32Rsp = PARAM_ImpinjTestWrite32Rsp.FromBitArray(ref bit_array, ref cursor, length);
            // Custom parameters are read until one fails to decode or is refused by
            // AddCustomParameter.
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
            // Rewinds to where the last failed attempt began, so a refused or unreadable parameter
            // is not consumed.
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
            // The namespace declarations here must match the prefixes registered in FromString for
            // the output to parse back.
            string ls = "<EvreviaInt:IMPINJ_TCS_RESPONSE";
            ls += string.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            ls += " xmlns:EvreviaInt=\"http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44\"\n";
            ls += " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            ls += string.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/VendorInternal.xsd");
			// Attribute values are concatenated without XML escaping.
			ls += " Version=\"" + version.ToString() + "\" MessageID=\"" + this.MSG_ID.ToString() + "\">\r\n";
            if (this.LLRPStatus != null)
                ls += Util.Indent(LLRPStatus.ToString());
            if (this.ImpinjTestReadRsp != null)
                ls += Util.Indent(ImpinjTestReadRsp.ToString());
            if (this.ImpinjTestWriteRsp != null)
                ls += Util.Indent(ImpinjTestWriteRsp.ToString());
            if (this.ImpinjTestCarrierCancellationRsp != null)
                ls += Util.Indent(ImpinjTestCarrierCancellationRsp.ToString());
            if (this.ImpinjTestRSSICalibrationRsp != null)
                ls += Util.Indent(ImpinjTestRSSICalibrationRsp.ToString());
            if (this.ImpinjTestMicrocontrollerRsp != null)
                ls += Util.Indent(ImpinjTestMicrocontrollerRsp.ToString());
            if (this.ImpinjTestRead32Rsp != null)
                ls += Util.Indent(ImpinjTestRead32Rsp.ToString());
            if (this.ImpinjTestWrite32Rsp != null)
                ls += Util.Indent(ImpinjTestWrite32Rsp.ToString());
            if (Custom != null)
            {
                cnt = this.Custom.Length;
                for (int i = 0; i < cnt; i++)
                {
                    ls += Util.Indent(Custom[i].ToString());
                }
            }
            ls += "</EvreviaInt:IMPINJ_TCS_RESPONSE>";
            return ls;
        }

        /// <summary>
        /// Decode a message from an XML string
        /// </summary>
        /// <param name="str">  XML string</param>
        /// <returns> message object</returns>
        public static MSG_IMPINJ_TCS_RESPONSE FromString(string str) 
        {

            // decode it into an XmlDocument
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the input are not
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(str);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.DocumentElement.OwnerDocument.NameTable);
            // Registers the core namespace under both the empty prefix and "llrp" so either form
            // can be queried.
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("EvreviaInt", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

            // create the return object
            MSG_IMPINJ_TCS_RESPONSE msg = new MSG_IMPINJ_TCS_RESPONSE();
            try
            {
                // MessageID goes through a 32-bit conversion; a missing, non-numeric or out-of-range
                // value throws and is ignored, leaving the default ID.
                msg.MSG_ID = Convert.ToUInt32(XmlUtil.GetNodeAttrValue(doc.DocumentElement, "MessageID"));
            }
            catch
            {
            }

            //  parse LLRPStatus
            XmlNodeList paramNodes;
            paramNodes = XmlUtil.GetXmlNodes(doc.DocumentElement, "LLRPStatus", nsmgr);
            // Only the first matching node is used if a parameter appears more than once.
            if (paramNodes.Count != 0)
                msg.LLRPStatus = PARAM_LLRPStatus.FromXmlNode(paramNodes[0]);
            //  parse ImpinjTestReadRsp
            paramNodes = XmlUtil.GetXmlNodes(doc.DocumentElement, "ImpinjTestReadRsp", nsmgr);
            if (paramNodes.Count != 0)
                msg.ImpinjTestReadRsp = PARAM_ImpinjTestReadRsp.FromXmlNode(paramNodes[0]);
            //  parse ImpinjTestWriteRsp
            paramNodes = XmlUtil.GetXmlNodes(doc.DocumentElement, "ImpinjTestWriteRsp", nsmgr);
            if (paramNodes.Count != 0)
                msg.ImpinjTestWriteRsp = PARAM_ImpinjTestWriteRsp.FromXmlNode(paramNodes[0]);
            //  parse ImpinjTestCarrierCancellationRsp
            paramNodes = XmlUtil.GetXmlNodes(doc.DocumentElement, "ImpinjTestCarrierCancellationRsp", nsmgr);
            if (paramNodes.Count != 0)
                msg.ImpinjTestCarrierCancellationRsp = PARAM_ImpinjTestCarrierCancellationRsp.FromXmlNode(paramNodes[0]);
            //  parse ImpinjTestRSSICalibrationRsp
            paramNodes = XmlUtil.GetXmlNodes(doc.DocumentElement, "ImpinjTestRSSICalibrationRsp", nsmgr);
            if (paramNodes.Count != 0)
                msg.ImpinjTestRSSICalibrationRsp = PARAM_ImpinjTestRSSICalibrationRsp.FromXmlNode(paramNodes[0]);
            //  parse ImpinjTestMicrocontrollerRsp
            paramNodes = XmlUtil.GetXmlNodes(doc.DocumentElement, "ImpinjTestMicrocontrollerRsp", nsmgr);
            if (paramNodes.Count != 0)
                msg.ImpinjTestMicrocontrollerRsp = PARAM_ImpinjTestMicrocontrollerRsp.FromXmlNode(paramNodes[0]);
            //  parse ImpinjTestRead32Rsp
            paramNodes = XmlUtil.GetXmlNodes(doc.DocumentElement, "ImpinjTestRead32Rsp", nsmgr);
            if (paramNodes.Count != 0)
                msg.ImpinjTestRead32Rsp = PARAM_ImpinjTestRead32Rsp.FromXmlNode(paramNodes[0]);
            //  parse ImpinjTestWrite32Rsp
            paramNodes = XmlUtil.GetXmlNodes(doc.DocumentElement, "ImpinjTestWrite32Rsp", nsmgr);
            if (paramNodes.Count != 0)
                msg.ImpinjTestWrite32Rsp = PARAM_ImpinjTestWrite32Rsp.FromXmlNode(paramNodes[0]);
            //  Parse Custom Parameters;
            string[] XmlNodeNames = new String[] { "LLRPStatus", "ImpinjTestReadRsp", "ImpinjTestWriteRsp", "ImpinjTestCarrierCancellationRsp", "ImpinjTestRSSICalibrationRsp", "ImpinjTestMicrocontrollerRsp", "ImpinjTestRead32Rsp", "ImpinjTestWrite32Rsp" };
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
        public static MSG_IMPINJ_TCS_RESPONSE FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
        {
            return (msg as MSG_IMPINJ_TCS_RESPONSE);
        }
    }
}
