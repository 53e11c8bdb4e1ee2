using System;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    /// <summary>
    /// Impinj Internal Test Read-32 Response Parameter
    /// </summary>
    public class PARAM_ImpinjTestRead32Rsp : PARAM_Custom
    {
        #region VendorAndTypeIds
        /// <summary>VENDOR_ID optionally assigned to this parameter for convenience</summary>
        public uint VENDOR_ID { get{ return VendorIdentifier; } }
        /// <summary>SUBTYPE optionally assigned to this parameter for convenience</summary>
        public uint SUB_TYPE { get{ return ParameterSubtype; } }
        #endregion

        #region FieldsAndProperties
        /// <summary> status</summary>
        public System.Byte RspStatus;
        
        /// <summary> responseStatus length</summary>
        private short RspStatus_len;
        
        /// <summary> status reflected back</summary>
        public System.Byte NtfStatus;
        
        /// <summary> notifyStatus length</summary>
        private short NtfStatus_len;
        
        /// <summary> data</summary>
        public UInt32Array Data = new UInt32Array();
        
        /// <summary> data length</summary>
        private short Data_len;
        
        
        /// <summary> This is an XML-only debugging aid</summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();


        #endregion // FieldsAndProperties
		
        
        #region ConstructorsAndAccessors
        /// <summary>
        /// Constructor - Set the vendor and subtype automatically assigned
        /// to our message bodies.
        /// </summary>
        public PARAM_ImpinjTestRead32Rsp()
        {
            // Every new instance carries this vendor and subtype pair; FromBitArray compares the
            // decoded pair against these values to decide whether the frame belongs to this class.
            VendorIdentifier = 25882;
            ParameterSubtype = 1038;
        }
		
		
        /// <summary>
        /// Adds a custom parameter if it is allowed inside this parameter.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param) 
        {
            // Accepts parameters marked as allowed inside this response, plus plain PARAM_Custom
            // instances of that exact type; any other parameter is refused and left out of Custom.
            if (param is IImpinjTestRead32Rsp_Custom_Param) 
            {
                Custom.Add(param);
                return true;
            } else if (param.GetType() == typeof(PARAM_Custom)) 
            {
                Custom.Add(param);
                return true;
            }
            return false;
        }
        #endregion // ConstructorsAndAccessors
		
        
        #region Encoding Methods


        /// <summary>
        /// Encode this structure into a LLRP byte stream
        /// </summary>
        public override void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            // Remember where this parameter begins so the length field can be written back at
            // startPos+16 once the whole body is known.
            int startPos = bArr.Length;
            if (tvCoding)
            {
                // TV coding writes a single set bit followed by a 7-bit type, with no length
                // field, so the length back-fill at the end is skipped.
                int len = bArr.Length;
                bArr.Length++;
                bArr[len] = true;
                Util.AppendIntToBitArray((uint)typeID, 7, bArr);
            }
            else
            {
                // TLV header: 6 reserved bits, 10-bit type, then 16 bits reserved for the byte
                // length that is filled in after the body and custom parameters are appended.
                bArr.Length += 6; // 6 reserved bits
                Util.AppendIntToBitArray((uint)typeID, 10, bArr);
                bArr.Length += 16; // Place holder for the length
            }
			
            {Util.AppendIntToBitArray(VendorIdentifier, 32, bArr);}
			
            {Util.AppendIntToBitArray(ParameterSubtype, 32, bArr);}
            // RspStatus is a value type, so this test never skips it; the status byte is always
            // written before NtfStatus.
            if (RspStatus != null)
            {
                // encode Byte
                try
                {
                    Util.AppendObjToBitArray(RspStatus, RspStatus_len, bArr);
                }
                catch (Exception)
                {
                }                
            }
            if (NtfStatus != null)
            {
                // encode Byte
                try
                {
                    Util.AppendObjToBitArray(NtfStatus, NtfStatus_len, bArr);
                }
                catch (Exception)
                {
                }                
            }
            if (Data != null)
            {
                //encode data
                try
                {
                    // A 16-bit word count comes before the words, so the decoder can read the
                    // count first and then know how many 32-bit words follow.
                    Util.AppendIntToBitArray((uint)Data.Count, 16, bArr);
                    Util.AppendObjToBitArray(Data, Data_len, bArr);
                }
                catch(Exception)
                {
                }
            }
            
            
            // Custom parameters go after the fixed fields, and their bits count toward the length
            // written below.
            if (Custom != null)
            {
                for (int nIdx = 0; nIdx < Custom.Length; nIdx++)
                {
                    ((IParameter)Custom[nIdx]).AppendToBitArray(bArr);
                }
            }

            if (!tvCoding)
            {
                // The length is a byte count covering header, body and custom parameters, for
                // example 144 bits gives 18.
                int bitLen = bArr.Length - startPos;
                BitArray totalLen = Util.ConvertIntToBitArray((uint)bitLen/8, 16);
                for (int i = 0; i < totalLen.Length; i++)
                {
                    bArr[startPos+16 + i] = totalLen[i];
                }
            }
        }


        /// <summary>
        /// Encode this structure into a LLRP bit array
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // This mirrors AppendToBitArray, but it writes into a caller-sized array and moves
            // cursor forward; the field order must match the decoder exactly.
            int startPos = cursor;
            if (tvCoding)
            {
                bit_array[cursor] = true;
                cursor++;
                Util.ConvertIntToBitArray(typeID, 7).CopyTo(bit_array, cursor);
                cursor = cursor + 7;
            }
            else
            {
                cursor = cursor + 6; // 6 reserved bits
                Util.ConvertIntToBitArray(typeID, 10).CopyTo(bit_array, cursor);
                cursor = cursor + 10;
                // These 16 bits are left unset here and filled with the byte length at the end of
                // this method.
                cursor = cursor + 16; // placeholds for the length
            }
			
            {Util.ConvertIntToBitArray(VendorIdentifier, 32).CopyTo(bit_array, cursor); cursor += 32;}
		    
            {Util.ConvertIntToBitArray(ParameterSubtype, 32).CopyTo(bit_array, cursor); cursor += 32;}
            if (RspStatus != null)
            {
                // encode Byte
                try
                {
                    BitArray bArray = Util.ConvertObjToBitArray(RspStatus, RspStatus_len);
                    bArray.CopyTo(bit_array, cursor);
                    cursor = cursor + bArray.Length;
                }
                catch (Exception)
                {
                }                
            }
            if (NtfStatus != null)
            {
                // encode Byte
                try
                {
                    BitArray bArray = Util.ConvertObjToBitArray(NtfStatus, NtfStatus_len);
                    bArray.CopyTo(bit_array, cursor);
                    cursor = cursor + bArray.Length;
                }
                catch (Exception)
                {
                }                
            }
            if (Data != null)
            {
                //encode data
                try
                {
                    // The count occupies 16 bits, so more than 65535 words cannot be represented
                    // in it.
                    BitArray bArray = Util.ConvertIntToBitArray((uint)Data.Count, 16);
                    bArray.CopyTo(bit_array, cursor);
                    cursor += 16;
                    bArray = Util.ConvertObjToBitArray(Data, Data_len);
                    bArray.CopyTo(bit_array, cursor);
                    cursor = cursor + bArray.Length;
                }
                catch(Exception)
                {
                }
            }
            
            if (Custom != null)
            {
                for (int nIdx = 0; nIdx < Custom.Length; nIdx++)
                {
                    ((IParameter)Custom[nIdx]).ToBitArray(ref bit_array, ref cursor);
                }
            }
            
            if (!tvCoding)
            {
                int bitLen = cursor - startPos;
                // The length is written at startPos+16 because the 6 reserved bits and the 10-bit
                // type come before it.
                Util.ConvertIntToBitArray((uint)bitLen/8, 16).CopyTo(bit_array, startPos+16);
            }
        }


        /// <summary>
        /// Convert an input bit array into a structured parameter.
        /// This function starts at the beginning of the passed Bit Array. It should check for errors
        /// in the input bit array at each step. And upon returning to the caller, cursor is set to
        /// the first unread bit. The length, if provided, is not used in the processing by LTK.
        ///
        /// What this also is supposed to do is return back null if it cannot decode the next structured
        /// parameter. This is very useful for parsing a message, to check to see if the next LLRP
        /// structure is a known Parameter
        /// </summary>
        public static PARAM_ImpinjTestRead32Rsp FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // If there isn't at least the minimum amount of data
            // Then return out. It's not a fatal error yet.
            if (cursor >= length) { return null; }
            int cursorStart = cursor;
            int cursorEndPos = 0;
            ArrayList parameters = new ArrayList();
            object EnteredObj = 0;
            PARAM_ImpinjTestRead32Rsp newObject = new PARAM_ImpinjTestRead32Rsp();			
            // The first bit marks TV coding; this parameter can only be decoded from TLV form, so
            // a set bit returns null.
            newObject.tvCoding = bit_array[cursor];

            if (newObject.tvCoding)
            {
                return null;
            }
            cursor = cursor + 6;
            if ((int)Util.CalculateVal(ref bit_array, ref cursor, 10) != newObject.TypeID)
            {
                // Rewinding the cursor on a type mismatch lets the caller try another parameter
                // decoder at the same position.
                cursor = cursorStart;
                return null; //Invalid typeID, this is not the right function to call
            }
			
            newObject.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // The length field counts bytes from the start of the header, so 18 bytes means
            // cursorEndPos is cursorStart plus 144 bits.
            cursorEndPos = cursorStart + (newObject.length*8);
			
            uint VendorIdentifierVal = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            uint ParameterSubtypeVal = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            // All custom parameters share the same TLV type, so the vendor and subtype pair is
            // what identifies this class.
            if ((newObject.VendorIdentifier != VendorIdentifierVal) || (newObject.ParameterSubtype != ParameterSubtypeVal))
            {
                cursor = cursorStart; //we're not at the correct Parameter that we want to parse so back up
                return null;
            }
			
            // Each bound check is against both the whole buffer and this parameter's declared end,
            // and either overrun throws instead of returning null.
            if ((cursor > length) || (cursor > cursorEndPos))
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            // decode Byte
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref EnteredObj, typeof(System.Byte), 8);                    
            newObject.RspStatus = (System.Byte)EnteredObj;
            if ((cursor > length) || (cursor > cursorEndPos))
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            
            // decode Byte
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref EnteredObj, typeof(System.Byte), 8);                    
            newObject.NtfStatus = (System.Byte)EnteredObj;
            if ((cursor > length) || (cursor > cursorEndPos))
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            
            // decode data
            int dataLen = Util.DetermineFieldLength(ref bit_array, ref cursor);
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref EnteredObj, typeof(UInt32Array), dataLen);
            newObject.Data = (UInt32Array)EnteredObj;

            // Any bits left before the declared end are taken as nested custom parameters; the
            // first one not allowed here is rewound and stops the loop.
            while (cursor < cursorEndPos) {
                int oldCursorStart = cursor;
                ICustom_Parameter custParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (custParam != null && cursor <= cursorEndPos)
                {
                    if (!newObject.AddCustomParameter(custParam))
                    {
                        cursor = oldCursorStart;
                        break;
                    }
                }
                else if (custParam == null)
                {
                    cursor = oldCursorStart;
                    break;
                }
            }
            return newObject;
        }


        #endregion

        #region DisplayMethods	
        /// <summary>
        /// Output this message as a string
        /// </summary>
        /// <returns>A string containing all of the field for this message in a human readable format</returns>
        public override string ToString()
        {
            // The text form is an XML element in the EvreviaInt namespace, with the schema location
            // added for validation.
            string retVal = ("<" + "EvreviaInt" + ":" + "ImpinjTestRead32Rsp");
            retVal += "\r\n";
            retVal += String.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retVal += String.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retVal += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            retVal += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd");
            retVal += "\r\n";
            retVal += ">";
            retVal += "\r\n";
            
            if (RspStatus != null)
            {
                retVal += "  <" + "EvreviaInt" + ":" + "RspStatus" + ">";
                retVal += Util.ConvertValueTypeToString(RspStatus, "u8", "");
                retVal += "</" + "EvreviaInt" + ":" + "RspStatus" + ">";
            }
            retVal += "\r\n";
            
            if (NtfStatus != null)
            {
                retVal += "  <" + "EvreviaInt" + ":" + "NtfStatus" + ">";
                retVal += Util.ConvertValueTypeToString(NtfStatus, "u8", "");
                retVal += "</" + "EvreviaInt" + ":" + "NtfStatus" + ">";
            }
            retVal += "\r\n";
            
            if (Data != null)
            {
                retVal += "  <" + "EvreviaInt" + ":" + "Data" + ">";             
                // Data words are shown in hex, and FromXmlNode reads them back with the same
                // "u32v"/"Hex" format.
                retVal += Util.ConvertArrayTypeToString(Data, "u32v", "Hex");
                retVal += "</" + "EvreviaInt" + ":" + "Data" + ">";
                retVal += "\r\n";
            }
            
            if (this.Custom != null)
            {
                for (int nIdx=0; nIdx<Custom.Length; nIdx++)
                {
                    retVal += Util.Indent(((ICustom_Parameter)Custom[nIdx]).ToString());
                }
            }
            

            retVal += "</" + "EvreviaInt" + ":" + "ImpinjTestRead32Rsp" + ">";
            retVal += "\r\n";
            return retVal;
        }
        #endregion // DisplayMethods		

        #region XmlEncodeDecodeFunctions
        /// <summary>
        /// Convert an XmlNode to an Structured LLRP object
        /// </summary>
        public static PARAM_ImpinjTestRead32Rsp FromXmlNode(XmlNode node)
        {
            // Records custom nodes that were already accepted so the same node is not added to
            // Custom twice.
            ArrayList removedCombinedNodeAr = new ArrayList();
            
            String s = (String)null;
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsMgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsMgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            PARAM_ImpinjTestRead32Rsp newObject = new PARAM_ImpinjTestRead32Rsp();
            // decode Byte
            s = XmlUtil.GetNodeValue(node, "RspStatus");
            // The string is parsed as u8 and then cast to a byte, so RspStatus and NtfStatus
            // follow the same rules.
            newObject.RspStatus = (System.Byte)Util.ParseValueTypeFromString(s, "u8", "");;

            // decode Byte
            s = XmlUtil.GetNodeValue(node, "NtfStatus");
            newObject.NtfStatus = (System.Byte)Util.ParseValueTypeFromString(s, "u8", "");;

            // decode data
            s = XmlUtil.GetNodeValue(node, "Data");
            newObject.Data = (UInt32Array)Util.ParseArrayTypeFromString(s, "u32v", "Hex");

            //get the Custom parameter node
            string[] customPath = new string[] {};
            ArrayList customArray = XmlUtil.GetXmlNodeCustomChildren(node, customPath, nsMgr);
            if (customArray != null)
            {
                for (int i = 0; i < customArray.Count; i++)
                {
                    if (!removedCombinedNodeAr.Contains(customArray[i]))
                    {
                        ICustom_Parameter custParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customArray[i]);
                        if (custParam != null)
                        {
                            if (newObject.AddCustomParameter(custParam))
                            {
                                removedCombinedNodeAr.Add(customArray[i]);
                            }
                        }
                    }
                }
            }
            
            return newObject;

        }   // end of fromXmlNode()
        #endregion

    }
}
