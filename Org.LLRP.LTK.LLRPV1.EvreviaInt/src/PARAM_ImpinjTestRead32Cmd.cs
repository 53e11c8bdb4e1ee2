/*
 * Represents one vendor-specific LLRP custom parameter that carries a memory space, a 32-bit
 * address, an 8-bit length and any nested custom parameters, and converts it between objects, LLRP
 * binary bits and XML. AppendToBitArray writes into a growable bit array and ToBitArray into a
 * fixed bool array, both in the same order: header, vendor identifier, subtype, the three fields,
 * then each nested parameter, with the TLV length written in last. FromBitArray reverses this
 * layout. When the type, vendor or subtype do not match, it rewinds the cursor and returns null so
 * the caller can try another decoder. ToString and FromXmlNode handle the XML form, and both
 * decoders pass nested parameters through AddCustomParameter.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    /// <summary>
    /// LLRPv1 PARAM_ImpinjTestRead32Cmd is a Custom Parameter 
    /// </summary>
    public class PARAM_ImpinjTestRead32Cmd:PARAM_Custom
    {
	/// <summary>
	/// Bit width used when encoding MemorySpace; FromBitArray reads MemorySpace with its own
	/// separate width of 8.
	/// </summary>
	private short MemorySpace_len = 8;
	public ENUM_ImpinjTestMemorySpace MemorySpace;
	public UInt32 Address;
	private short Address_len;
	public byte Length;
	private short Length_len;
		/// <summary>
		/// Nested custom parameters in insertion order; in the code shown only AddCustomParameter
		/// fills it. Entries are encoded, printed and decoded after the three fixed fields.
		/// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

        public PARAM_ImpinjTestRead32Cmd () : base()
        {
			// FromBitArray compares these two values against the decoded vendor and subtype words,
			// so a freshly built instance serves as the template for recognizing this parameter.
			VendorIdentifier = 25882;
			ParameterSubtype = 1037;
        }
  		/// <summary>
  		/// These properties hide the base members with new, so which property runs depends on the
  		/// static type of the reference.
  		/// </summary>
  		new public uint VENDOR_ID 	 { get { return VendorIdentifier; }	}
		new public uint SUB_TYPE     { get	{ return ParameterSubtype;  }	}


		/// <summary>
		/// Accepts a parameter that implements the child interface, or one whose runtime type is
		/// exactly PARAM_Custom; other subclasses of PARAM_Custom that lack the interface are
		/// rejected. A false result makes FromBitArray rewind and stop, and keeps FromXmlNode from
		/// marking the node as seen.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
		 	    if (param is IImpinjTestRead32Cmd_Custom_Param) 			    {
				Custom.Add(param);
    			return true;			    }
    			if (param.GetType() == typeof(PARAM_Custom)) 
			    {
				Custom.Add(param);
    			return true;			    }
			return false;
		}



        public override void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            // Kept so the TLV length can be written back at startPos + 16, just after the 6
            // reserved bits and the 10 type bits.
            int startPos = bArr.Length;

            // TV form is 1 flag bit plus a 7-bit type, with no length field. TLV form skips 6
            // reserved bits, writes a 10-bit type and leaves 16 bits to hold the length.
            if (tvCoding)
            {
                int tmpDex = bArr.Length;
                // V vs TV
                bArr.Length = bArr.Length + 1;
                bArr[tmpDex] = true;
                // TLV type number
                Util.AppendIntToBitArray((uint)typeID, 7, bArr);
            }
            else
            {
                // for length field fill in at the end
                // reserved
                bArr.Length = bArr.Length + 6;
                // type number
                Util.AppendIntToBitArray((uint) typeID, 10, bArr);
                // Length field is done at the end!!!
                // We have to leave room for that 16 bit length field.
                bArr.Length = bArr.Length + 16;
            }

            // Vendor and subtype follow the header in both forms, so in TLV the fixed prefix is 32
            // + 32 + 32 = 96 bits, or 12 bytes.
            Util.AppendIntToBitArray(VendorIdentifier, 32, bArr);
            Util.AppendIntToBitArray(ParameterSubtype, 32, bArr);

		if (MemorySpace != null) {
			try {
				Util.AppendObjToBitArray((Object) MemorySpace, (Int32) MemorySpace_len, bArr);
			}
			catch {
			}
		}			
		if (Address != null) {
			try {
				Util.AppendObjToBitArray((Object) Address, (Int32) Address_len, bArr);
			}
			catch {
			}
		}			
		if (Length != null) {
			try {
				Util.AppendObjToBitArray((Object) Length, (Int32) Length_len, bArr);
			}
			catch {
			}
		}			

		// Each child appends its own header and length, so all nested encodings are complete
		// before this parameter's length is computed.
		if (Custom != null) {
			int length_custom = Custom.Length;
			for (int i = 0; i < length_custom; i++)
			{				((IParameter) Custom[i]).AppendToBitArray(bArr);
			}
		}

            // The byte length covers everything from startPos, nested parameters included; for
            // example, a 144-bit encoding with no children yields 18. Integer division drops any
            // bits beyond the last whole byte.
            if (!tvCoding)
            {
                // do backwards because we have to skip over the already set length field
                BitArray lengthBitArray = Util.ConvertIntToBitArray((uint) (bArr.Length - startPos)/8, 16);
                for (int i = 0; i < lengthBitArray.Length; i++)
                {
                    bArr[startPos + 16 + i] = lengthBitArray[i];
                }
            }
        }


        /// <summary>
        /// Uses the same layout as AppendToBitArray, but bit_array must already be large enough.
        /// The cursor is advanced past every bit written, including the bits of nested parameters.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int startPos = cursor;

            if (tvCoding)
            {
                // V vs TV
                bit_array[cursor] = true;
                cursor = cursor + 1;
                // type number
                Util.ConvertIntToBitArray((uint) typeID, 7).CopyTo(bit_array, cursor);
                cursor = cursor + 7;
            }
            else
            {
                // 'if TLV then move forward to length field since we
                //  will have to come back and fill it in later
                // reserved
                cursor = cursor + 6;
                // type number
                Util.ConvertIntToBitArray((uint) typeID, 10).CopyTo(bit_array, cursor);
                cursor = cursor + 10;
                // EMBEDDED LENGTH!!!!!  Can't do it now, have to do it at the end
                // leave room for the length field to be filled in at the end!!!!
                cursor = cursor + 16;
            }

            Util.ConvertIntToBitArray(VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor = cursor + 32;
            Util.ConvertIntToBitArray(ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor = cursor + 32;

		// The cursor advances only by the length of the converted array, so a conversion that
		// throws leaves the cursor where it was.
		if (MemorySpace != null) {
			try {
				BitArray tmpArray = Util.ConvertObjToBitArray((Object) MemorySpace, (Int32) MemorySpace_len);
				tmpArray.CopyTo(bit_array, cursor);
				cursor = cursor + tmpArray.Length ;
			}
			catch {
			}
		}			// end MemorySpace
		if (Address != null) {
			try {
				BitArray tmpArray = Util.ConvertObjToBitArray((Object) Address, (Int32) Address_len);
				tmpArray.CopyTo(bit_array, cursor);
				cursor = cursor + tmpArray.Length ;
			}
			catch {
			}
		}			// end Address
		if (Length != null) {
			try {
				BitArray tmpArray = Util.ConvertObjToBitArray((Object) Length, (Int32) Length_len);
				tmpArray.CopyTo(bit_array, cursor);
				cursor = cursor + tmpArray.Length ;
			}
			catch {
			}
		}			// end Length
		if (Custom != null) {
			int length_custom = Custom.Length;
			for (int i = 0; i < length_custom; i++)
			{				((IParameter) Custom[i]).ToBitArray(ref bit_array, ref cursor);
			}
		}

            // 'set the length field here
            if (!tvCoding)
            {
                // back up and add the length.
                // length is in bytes
                Util.ConvertIntToBitArray((uint) (cursor - startPos)/8, 16).CopyTo(bit_array, startPos+16);
            }
        } //end of ToBitArray







 	/// <summary>
 	/// Decodes one TLV instance starting at cursor; length is the total number of valid bits.
 	/// Returns null without consuming input if cursor is already at length, if the first bit marks
 	/// TV form, or if the type, vendor or subtype do not match. In the last two cases cursor is
 	/// reset to startPos.
 	/// </summary>
 	public static PARAM_ImpinjTestRead32Cmd FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            if (cursor >= length) return null;
            int fieldLength = 0;
            int startPos = cursor;
            ArrayList unrecognizedCustomParams = new ArrayList();
            object obj = null;
            PARAM_ImpinjTestRead32Cmd theParam = new PARAM_ImpinjTestRead32Cmd();
            // parameter type specifier
            theParam.tvCoding = bit_array[cursor];
            // if msb is 1 then it is a "TV" encoding
            if (theParam.tvCoding == true) return null;
            // if TLV then move forward to length field
            // reserved
            cursor = cursor + 6;
            // break if wrong type, restore cursor
            if ((int)Util.CalculateVal(ref bit_array, ref cursor, 10) != theParam.TypeID)
            {
                cursor = startPos;
                return null;
            }
            // length field
            theParam.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // calculate where next param should start
            int nextParamStart = startPos + (theParam.length * 8);

            // look ahead
            uint tmpVendorID = (uint)(Util.CalculateVal(ref bit_array, ref cursor, 32));
            uint tmpSubType = (uint)(Util.CalculateVal(ref bit_array, ref cursor, 32));
            if ((theParam.VendorIdentifier != tmpVendorID) ||
                (theParam.ParameterSubtype != tmpSubType))
            {
                cursor = startPos;
                return null;
            }

            // Checked before each field: a cursor past either the buffer end or this parameter's
            // declared end means truncated input, and an exception is thrown. For a declared
            // length of 18 bytes, nextParamStart is startPos + 144, and the 96 header bits plus 8
            // + 32 + 8 field bits end exactly there.
            if (cursor > length || cursor > nextParamStart) throw new Exception("Input data is not a complete LLRP message");
   			fieldLength = 8;
			
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt32), fieldLength);
			// The 8 bits are read as an unsigned value and then cast to the enum, so values with
			// no named member still decode.
			theParam.MemorySpace = (ENUM_ImpinjTestMemorySpace) (UInt32) obj;
		if (cursor > length || cursor > nextParamStart) throw new Exception("Input data is not a complete LLRP message");
   			fieldLength = 32;
			
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt32), fieldLength);
			theParam.Address = (UInt32) obj;
		if (cursor > length || cursor > nextParamStart) throw new Exception("Input data is not a complete LLRP message");
   			fieldLength = 8;
			
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(byte), fieldLength);
			theParam.Length = (byte) obj;
		// process custom parameters
		while (cursor < nextParamStart)
                {
                    int tmpCursor;
                    tmpCursor = cursor;
                    // DecodeCustomParameter may advance the cursor, and tmpCursor lets the loop
                    // undo that. A child that decodes but runs past nextParamStart is not added,
                    // and the loop then ends because cursor is no longer below nextParamStart.
                    ICustom_Parameter myCustomParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                    // only exit if we run out of custom parameters that we understand
                    // some parameters are supported but not in the v1.0.1 standard
                    // This will work if custom parameters ALWAYS have length
                    if ((myCustomParam != null) &&
                        (cursor <= nextParamStart))
                    {
                        if (!theParam.AddCustomParameter(myCustomParam))
                        {
                            // Rewinding leaves the cursor at the first child this parameter does
                            // not accept.
                            cursor = tmpCursor;
                            break;
                        }
                    }
                    else if (myCustomParam == null)
                    {
                        cursor = tmpCursor;
                        break;
                    }
                }

            // Trailing bits that no decoder recognized are left unconsumed, so in that case the
            // returned cursor can stop short of nextParamStart.
            return theParam;
        } //end of FromBitArray()




        /// <summary>
        /// Builds the XML text by concatenation: the opening element with its namespace
        /// declarations, one child element per field, then each nested parameter's own ToString
        /// output, indented.
        /// </summary>
        public override string ToString()
        {
            string tmpS = "";
            tmpS = "<EvreviaInt:ImpinjTestRead32Cmd";
            tmpS = tmpS + "\r\n";
            tmpS = tmpS + string.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            tmpS = tmpS + string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            tmpS = tmpS + "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            tmpS = tmpS + string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
            tmpS = tmpS + "\r\n";

		if (MemorySpace != null) {
			tmpS = tmpS + "  <EvreviaInt:MemorySpace>" + MemorySpace.ToString() + "</EvreviaInt:MemorySpace>";			tmpS = tmpS + "\r\n" ;
		}
		if (Address != null) {
			// Address goes through the u32 formatter with the Hex option, and FromXmlNode parses
			// it back with the same pair, so the two must change together.
			tmpS = tmpS + "  <EvreviaInt:Address>" + Util.ConvertValueTypeToString((Object) Address, "u32" , "Hex") + "</EvreviaInt:Address>";			tmpS = tmpS + "\r\n" ;
		}
		if (Length != null) {
			tmpS = tmpS + "  <EvreviaInt:Length>" + Util.ConvertValueTypeToString((Object) Length, "u8" , "") + "</EvreviaInt:Length>";			tmpS = tmpS + "\r\n" ;
		}
		if (Custom != null) {
			int length_custom = Custom.Length;
			for (int i = 0; i < length_custom; i++)
			{				tmpS = tmpS + Util.Indent(Custom[i].ToString());			}
		}
            tmpS = tmpS + "</EvreviaInt:ImpinjTestRead32Cmd>";
            tmpS = tmpS + "\r\n";
            return tmpS;
        }



        /// <summary>
        /// Reads MemorySpace, Address and Length from child elements by name, then decodes the
        /// remaining custom children. Enum.Parse throws on text it cannot map to the enum.
        /// </summary>
        public static PARAM_ImpinjTestRead32Cmd FromXmlNode(System.Xml.XmlNode node)
        {
		string strVal;
	        ArrayList seenNodes = new ArrayList();
		XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
		nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		nsmgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
		PARAM_ImpinjTestRead32Cmd theParam = new PARAM_ImpinjTestRead32Cmd();
		strVal = XmlUtil.GetNodeValue(node, "MemorySpace");
	    theParam.MemorySpace = (ENUM_ImpinjTestMemorySpace)Enum.Parse(typeof(ENUM_ImpinjTestMemorySpace), strVal);
		strVal = XmlUtil.GetNodeValue(node, "Address");
	    theParam.Address = (UInt32) Util.ParseValueTypeFromString(strVal, "u32", "Hex");
		strVal = XmlUtil.GetNodeValue(node, "Length");
	    theParam.Length = (byte) Util.ParseValueTypeFromString(strVal, "u8", "");
	        // Because no known namespaces are passed, GetXmlNodeCustomChildren alone decides which
	        // children count as custom.
	        string[] knownNamespaces = new string[0];
	        ArrayList unrecognizedList = 
		XmlUtil.GetXmlNodeCustomChildren(node, knownNamespaces, nsmgr);
        // also attempt to decode any custom parameters embedded
            if (unrecognizedList != null)
            {
                    for (int i = 0; i < unrecognizedList.Count; i++)
                    {
                        // seenNodes records only nodes that AddCustomParameter accepted, so a node
                        // that appears twice in the list is added once.
                        if (!seenNodes.Contains(unrecognizedList[i]))
                        {
                    ICustom_Parameter myCustomParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode) unrecognizedList[i]);
                    if (myCustomParam != null)
                    {
                        if (theParam.AddCustomParameter(myCustomParam))
                        {
                            seenNodes.Add(unrecognizedList[i]);
                        }
                    }
                        } // if (!seenNodes.Contains(unrecognizedList[i]))
                    } // end loop over custom nodes that can be decoded
                 } // end decoding of unrecognized custom parameters   
		return theParam;
        }
    }
}
