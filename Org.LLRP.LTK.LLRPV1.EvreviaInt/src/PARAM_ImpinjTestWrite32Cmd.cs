using System;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    /// <summary>
    /// Impinj Internal Test Write-32 Command Parameter
    /// </summary>
    public class PARAM_ImpinjTestWrite32Cmd : PARAM_Custom
    {
        #region VendorAndTypeIds
        /// <summary>VENDOR_ID optionally assigned to this parameter for convenience</summary>
        public uint VENDOR_ID { get{ return VendorIdentifier; } }
        /// <summary>SUBTYPE optionally assigned to this parameter for convenience</summary>
        public uint SUB_TYPE { get{ return ParameterSubtype; } }
        #endregion

        #region FieldsAndProperties
        /// <summary> memory space</summary>
        public ENUM_ImpinjTestMemorySpace MemorySpace;
        
        
        /// <summary> memorySpace length</summary>
        private short MemorySpace_len = 8;


        /// <summary> address</summary>
        public System.UInt32 Address;
        
        /// <summary> address length</summary>
        private short Address_len;
        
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
        public PARAM_ImpinjTestWrite32Cmd()
        {
            // Each instance is stamped with this vendor and subtype pair; FromBitArray compares
            // the decoded pair against it to recognise a write command.
            VendorIdentifier = 25882;
            ParameterSubtype = 1039;
        }
		
		
        /// <summary>
        /// Adds a custom parameter if it is allowed inside this parameter.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param) 
        {
            // Accepts parameters marked as allowed inside this command, plus plain PARAM_Custom
            // instances of that exact type; anything else is refused.
            if (param is IImpinjTestWrite32Cmd_Custom_Param) 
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
            // Remember where this parameter begins so the 16-bit length can be filled in at
            // startPos+16 after everything else is appended.
            int startPos = bArr.Length;
            if (tvCoding)
            {
                int len = bArr.Length;
                bArr.Length++;
                bArr[len] = true;
                Util.AppendIntToBitArray((uint)typeID, 7, bArr);
            }
            else
            {
                // TLV header: 6 reserved bits, 10-bit type, then a 16-bit length placeholder that
                // is filled in once the body is complete.
                bArr.Length += 6; // 6 reserved bits
                Util.AppendIntToBitArray((uint)typeID, 10, bArr);
                bArr.Length += 16; // Place holder for the length
            }
			
            {Util.AppendIntToBitArray(VendorIdentifier, 32, bArr);}
			
            {Util.AppendIntToBitArray(ParameterSubtype, 32, bArr);}
            // Field order on the wire is MemorySpace, Address, the Data count, the Data words,
            // then custom parameters; the decoder reads them in the same order.
            if (MemorySpace != null)
            {
                // encode MemorySpace
                try
                {
                    // MemorySpace_len is fixed at 8, so the enum takes one byte, which matches the
                    // 8-bit read in FromBitArray.
                    Util.AppendObjToBitArray(MemorySpace, MemorySpace_len, bArr);
                }
                catch (Exception)
                {
                }                
            }
            if (Address != null)
            {
                // encode UInt32
                try
                {
                    Util.AppendObjToBitArray(Address, Address_len, bArr);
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
                    // A 16-bit word count comes first, so the decoder knows how many 32-bit words
                    // to read.
                    Util.AppendIntToBitArray((uint)Data.Count, 16, bArr);
                    Util.AppendObjToBitArray(Data, Data_len, bArr);
                }
                catch(Exception)
                {
                }
            }
            
            
            if (Custom != null)
            {
                for (int nIdx = 0; nIdx < Custom.Length; nIdx++)
                {
                    ((IParameter)Custom[nIdx]).AppendToBitArray(bArr);
                }
            }

            if (!tvCoding)
            {
                // The byte length covers the header, fields and custom parameters; for example 208
                // bits gives 26.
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
            // This mirrors AppendToBitArray but writes into a caller-sized array; the field order
            // must match FromBitArray.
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
                cursor = cursor + 16; // placeholds for the length
            }
			
            {Util.ConvertIntToBitArray(VendorIdentifier, 32).CopyTo(bit_array, cursor); cursor += 32;}
		    
            {Util.ConvertIntToBitArray(ParameterSubtype, 32).CopyTo(bit_array, cursor); cursor += 32;}
            if (MemorySpace != null)
            {
                // encode MemorySpace
                try
                {
                    BitArray bArray = Util.ConvertObjToBitArray(MemorySpace, MemorySpace_len);
                    bArray.CopyTo(bit_array, cursor);
                    cursor = cursor + bArray.Length;
                }
                catch (Exception)
                {
                }                
            }
            if (Address != null)
            {
                // encode UInt32
                try
                {
                    BitArray bArray = Util.ConvertObjToBitArray(Address, Address_len);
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
                    // The count is limited to 16 bits, so at most 65535 words can be described.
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
                // The length goes at startPos+16, right after the 6 reserved bits and the 10-bit
                // type.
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
        public static PARAM_ImpinjTestWrite32Cmd FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // If there isn't at least the minimum amount of data
            // Then return out. It's not a fatal error yet.
            if (cursor >= length) { return null; }
            int cursorStart = cursor;
            int cursorEndPos = 0;
            ArrayList parameters = new ArrayList();
            object EnteredObj = 0;
            PARAM_ImpinjTestWrite32Cmd newObject = new PARAM_ImpinjTestWrite32Cmd();			
            // The leading bit marks TV coding; this command is only decoded from TLV, so a set bit
            // returns null.
            newObject.tvCoding = bit_array[cursor];

            if (newObject.tvCoding)
            {
                return null;
            }
            cursor = cursor + 6;
            if ((int)Util.CalculateVal(ref bit_array, ref cursor, 10) != newObject.TypeID)
            {
                // Rewinding lets the caller try another parameter decoder at the same position.
                cursor = cursorStart;
                return null; //Invalid typeID, this is not the right function to call
            }
			
            newObject.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // The length counts bytes from the header start, so 26 bytes ends the parameter at
            // cursorStart plus 208 bits.
            cursorEndPos = cursorStart + (newObject.length*8);
			
            uint VendorIdentifierVal = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            uint ParameterSubtypeVal = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            // The vendor and subtype pair identifies this command among custom parameters; on a
            // mismatch the cursor is rewound and null is returned.
            if ((newObject.VendorIdentifier != VendorIdentifierVal) || (newObject.ParameterSubtype != ParameterSubtypeVal))
            {
                cursor = cursorStart; //we're not at the correct Parameter that we want to parse so back up
                return null;
            }
			
            if ((cursor > length) || (cursor > cursorEndPos))
            {
                throw new Exception("Input data is not a complete LLRP message");
            }

            // decode MemorySpace
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref EnteredObj, typeof(System.UInt32), 8);
            // Eight bits are read as UInt32 and then cast to the enum, so a value with no named
            // member still decodes.
            newObject.MemorySpace = (ENUM_ImpinjTestMemorySpace)(System.UInt32)EnteredObj;
            if ((cursor > length) || (cursor > cursorEndPos))
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            
            // decode UInt32
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref EnteredObj, typeof(System.UInt32), 32);                    
            // The address is a full 32-bit field that follows the one-byte memory space.
            newObject.Address = (System.UInt32)EnteredObj;
            if ((cursor > length) || (cursor > cursorEndPos))
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            
            // decode data
            int dataLen = Util.DetermineFieldLength(ref bit_array, ref cursor);
                Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref EnteredObj, typeof(UInt32Array), dataLen);
                newObject.Data = (UInt32Array)EnteredObj;

            // Bits left before the declared end are taken as nested custom parameters; the first
            // one not allowed here is rewound and ends the loop.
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
            string retVal = ("<" + "EvreviaInt" + ":" + "ImpinjTestWrite32Cmd");
            retVal += "\r\n";
            retVal += String.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retVal += String.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retVal += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            retVal += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd");
            retVal += "\r\n";
            retVal += ">";
            retVal += "\r\n";
            
            if (MemorySpace != null)
            {
                retVal += "  <" + "EvreviaInt" + ":" + "MemorySpace" + ">";
                // The memory space is written by enum name, which the XML decoder reads back with
                // Enum.Parse.
                retVal += MemorySpace.ToString();
                retVal += "</" + "EvreviaInt" + ":" + "MemorySpace" + ">";
            }
            retVal += "\r\n";
            
            if (Address != null)
            {
                retVal += "  <" + "EvreviaInt" + ":" + "Address" + ">";
                retVal += Util.ConvertValueTypeToString(Address, "u32", "Hex");
                retVal += "</" + "EvreviaInt" + ":" + "Address" + ">";
            }
            retVal += "\r\n";
            
            if (Data != null)
            {
                retVal += "  <" + "EvreviaInt" + ":" + "Data" + ">";             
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
            

            retVal += "</" + "EvreviaInt" + ":" + "ImpinjTestWrite32Cmd" + ">";
            retVal += "\r\n";
            return retVal;
        }
        #endregion // DisplayMethods		

        #region XmlEncodeDecodeFunctions
        /// <summary>
        /// Convert an XmlNode to an Structured LLRP object
        /// </summary>
        public static PARAM_ImpinjTestWrite32Cmd FromXmlNode(XmlNode node)
        {
            // Records custom nodes that were already accepted so none of them is added to Custom
            // twice.
            ArrayList removedCombinedNodeAr = new ArrayList();
            
            String s = (String)null;
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsMgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsMgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            PARAM_ImpinjTestWrite32Cmd newObject = new PARAM_ImpinjTestWrite32Cmd();
            // decode MemorySpace
            s = XmlUtil.GetNodeValue(node,"MemorySpace");
            // Enum.Parse takes a member name or a number and throws on text that is neither.
            newObject.MemorySpace = (ENUM_ImpinjTestMemorySpace)Enum.Parse(typeof(ENUM_ImpinjTestMemorySpace), s);

            // decode UInt32
            s = XmlUtil.GetNodeValue(node, "Address");
            // Address is read as hex, matching the hex form that ToString writes.
            newObject.Address = (System.UInt32)Util.ParseValueTypeFromString(s, "u32", "Hex");;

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
