using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    /// <summary>
    /// LLRPv1 PARAM_RfOpResponses is a Custom Parameter 
    /// </summary>
    public class PARAM_RfOpResponses:PARAM_Custom,IImpinjTestCarrierCancellationRsp_Custom_Param
    {
        /// <summary>
        /// Fixed vendor identifier and subtype; FromBitArray rejects any parameter whose two 32-bit
        /// values differ from these, so changing them changes what this class decodes.
        /// </summary>
        public PARAM_RfOpResponses () : base()
        {
			VendorIdentifier = 25882;
			ParameterSubtype = 1036;
        }
  		new public uint VENDOR_ID 	 { get { return VendorIdentifier; }	}
		new public uint SUB_TYPE     { get	{ return ParameterSubtype;  }	}


		/// <summary>
		/// Accepts only parameters marked IRfOpResponses_Custom_Param or a bare PARAM_Custom; a
		/// false return makes the binary decoder stop and rewind, and the XML decoder skip the
		/// node.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
		 	    if (param is IRfOpResponses_Custom_Param) 			    {
				Custom.Add(param);
    			return true;			    }
    			if (param.GetType() == typeof(PARAM_Custom)) 
			    {
				Custom.Add(param);
    			return true;			    }
			return false;
		}


			private short MeasureIntrinsics_len;
			public UInt32Array MeasureIntrinsics = new UInt32Array();			private short Read_len;
			public UInt32Array Read = new UInt32Array();
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();


        public override void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            // Remembered so the byte length can be written back into the header once all fields
            // and nested parameters have been appended.
            int startPos = bArr.Length;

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

            Util.AppendIntToBitArray(VendorIdentifier, 32, bArr);
            Util.AppendIntToBitArray(ParameterSubtype, 32, bArr);

		if (MeasureIntrinsics != null) {
			try {
				// Each array is written as a 16-bit element count followed by the elements;
				// FromBitArray reads the count back with DetermineFieldLength in the same order.
				Util.AppendIntToBitArray((uint) this.MeasureIntrinsics.Count, 16, bArr);
				Util.AppendObjToBitArray((Object) MeasureIntrinsics, (Int32) MeasureIntrinsics_len, bArr);
			}
			catch {
			}
		}			
		if (Read != null) {
			try {
				Util.AppendIntToBitArray((uint) this.Read.Count, 16, bArr);
				Util.AppendObjToBitArray((Object) Read, (Int32) Read_len, bArr);
			}
			catch {
			}
		}			

		// Nested parameters follow the fixed fields and count toward this parameter's length, so
		// they must be appended before the length is patched.
		if (Custom != null) {
			int length_custom = Custom.Length;
			for (int i = 0; i < length_custom; i++)
			{				((IParameter) Custom[i]).AppendToBitArray(bArr);
			}
		}

            if (!tvCoding)
            {
                // do backwards because we have to skip over the already set length field
                BitArray lengthBitArray = Util.ConvertIntToBitArray((uint) (bArr.Length - startPos)/8, 16);
                for (int i = 0; i < lengthBitArray.Length; i++)
                {
                    // Overwrites the 16 placeholder bits reserved after the type number.
                    bArr[startPos + 16 + i] = lengthBitArray[i];
                }
            }
        }


        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // Same layout as AppendToBitArray, but into a caller-sized bool array with an explicit
            // cursor.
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

		if (MeasureIntrinsics != null) {
			try {
				Util.ConvertIntToBitArray((uint) this.MeasureIntrinsics.Count, 16).CopyTo(bit_array, cursor);
				cursor = cursor + 16;

				BitArray tmpArray = Util.ConvertObjToBitArray((Object) MeasureIntrinsics, (Int32) MeasureIntrinsics_len);
				tmpArray.CopyTo(bit_array, cursor);
				cursor = cursor + tmpArray.Length ;
			}
			catch {
			}
		}			// end MeasureIntrinsics
		if (Read != null) {
			try {
				Util.ConvertIntToBitArray((uint) this.Read.Count, 16).CopyTo(bit_array, cursor);
				cursor = cursor + 16;

				BitArray tmpArray = Util.ConvertObjToBitArray((Object) Read, (Int32) Read_len);
				tmpArray.CopyTo(bit_array, cursor);
				cursor = cursor + tmpArray.Length ;
			}
			catch {
			}
		}			// end Read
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







 	public static PARAM_RfOpResponses FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // Returns null rather than throwing when no input is left, so callers can probe for
            // optional parameters.
            if (cursor >= length) return null;
            int fieldLength = 0;
            int startPos = cursor;
            ArrayList unrecognizedCustomParams = new ArrayList();
            object obj = null;
            PARAM_RfOpResponses theParam = new PARAM_RfOpResponses();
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
                // Rewinds so the caller can try a different parameter type at the same position.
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
            // Vendor and subtype must both match, since many custom parameters share the same LLRP
            // type number.
            if ((theParam.VendorIdentifier != tmpVendorID) ||
                (theParam.ParameterSubtype != tmpSubType))
            {
                cursor = startPos;
                return null;
            }

            // Throws instead of returning null: once the identity matched, running past the buffer
            // or the declared length means truncated input.
            if (cursor > length || cursor > nextParamStart) throw new Exception("Input data is not a complete LLRP message");
   			// Reads the 16-bit element count written before the array; the elements follow at 32
   			// bits each.
   			fieldLength = Util.DetermineFieldLength(ref bit_array, ref cursor);
			
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt32Array), fieldLength);
			theParam.MeasureIntrinsics = (UInt32Array) obj;
		if (cursor > length || cursor > nextParamStart) throw new Exception("Input data is not a complete LLRP message");
   			fieldLength = Util.DetermineFieldLength(ref bit_array, ref cursor);
			
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt32Array), fieldLength);
			theParam.Read = (UInt32Array) obj;
		// process custom parameters
		while (cursor < nextParamStart)
                {
                    int tmpCursor;
                    tmpCursor = cursor;
                    ICustom_Parameter myCustomParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                    // only exit if we run out of custom parameters that we understand
                    // some parameters are supported but not in the v1.0.1 standard
                    // This will work if custom parameters ALWAYS have length
                    if ((myCustomParam != null) &&
                        (cursor <= nextParamStart))
                    {
                        if (!theParam.AddCustomParameter(myCustomParam))
                        {
                            // Rewinds to the start of the rejected parameter so the enclosing
                            // decoder can consume it.
                            cursor = tmpCursor;
                            break;
                        }
                    }
                    else if (myCustomParam == null)
                        break;
                }

            return theParam;
        } //end of FromBitArray()




        public override string ToString()
        {
            string tmpS = "";
            // The element carries its own namespace and schema declarations so the fragment can
            // stand alone as XML.
            tmpS = "<EvreviaInt:RfOpResponses";
            tmpS = tmpS + "\r\n";
            tmpS = tmpS + string.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            tmpS = tmpS + string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            tmpS = tmpS + "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            tmpS = tmpS + string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
            tmpS = tmpS + "\r\n";

		if (MeasureIntrinsics != null) {
			tmpS = tmpS + "  <EvreviaInt:MeasureIntrinsics>" + Util.ConvertArrayTypeToString((Object) MeasureIntrinsics, "u32v" , "") + "</EvreviaInt:MeasureIntrinsics>";			tmpS = tmpS + "\r\n" ;
		}
		if (Read != null) {
			tmpS = tmpS + "  <EvreviaInt:Read>" + Util.ConvertArrayTypeToString((Object) Read, "u32v" , "") + "</EvreviaInt:Read>";			tmpS = tmpS + "\r\n" ;
		}
		if (Custom != null) {
			int length_custom = Custom.Length;
			for (int i = 0; i < length_custom; i++)
			{				tmpS = tmpS + Util.Indent(Custom[i].ToString());			}
		}
            tmpS = tmpS + "</EvreviaInt:RfOpResponses>";
            tmpS = tmpS + "\r\n";
            return tmpS;
        }



        public static PARAM_RfOpResponses FromXmlNode(System.Xml.XmlNode node)
        {
		string strVal;
	        ArrayList seenNodes = new ArrayList();
		XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
		nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		nsmgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
		PARAM_RfOpResponses theParam = new PARAM_RfOpResponses();
		// Child elements are looked up by local name; the results feed ParseArrayTypeFromString as
		// u32v values.
		strVal = XmlUtil.GetNodeValue(node, "MeasureIntrinsics");
	    theParam.MeasureIntrinsics = (UInt32Array) Util.ParseArrayTypeFromString(strVal, "u32v", "");
		strVal = XmlUtil.GetNodeValue(node, "Read");
	    theParam.Read = (UInt32Array) Util.ParseArrayTypeFromString(strVal, "u32v", "");
	        // No namespaces are marked known, so GetXmlNodeCustomChildren decides alone which
	        // children count as custom.
	        string[] knownNamespaces = new string[0];
	        ArrayList unrecognizedList = 
		XmlUtil.GetXmlNodeCustomChildren(node, knownNamespaces, nsmgr);
        // also attempt to decode any custom parameters embedded
            if (unrecognizedList != null)
            {
                    for (int i = 0; i < unrecognizedList.Count; i++)
                    {
                        // seenNodes keeps a node from being added twice if the list holds it more
                        // than once.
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
