using System;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt {
/// <summary>Impinj Internal Extensions Custom Parameter for the LLRP Toolkit </summary>
public class PARAM_ImpinjAISpecStopTrigger : PARAM_Custom, IAISpec_Custom_Param {
/// <summary>field accessor for VENDOR_ID</summary>
	public uint VENDOR_ID { get {return VendorIdentifier ;}}
/// <summary>field accessor for SUB_TYPE</summary>
	public uint SUB_TYPE { get {return ParameterSubtype ;}}
/// <summary>field TriggerType</summary>
	public ENUM_ImpinjAISpecStopTriggerType TriggerType;
	/// <summary>
	/// TriggerType always occupies 8 bits in both binary encoders, and the decoder reads it back as
	/// 8 bits.
	/// </summary>
	private short TriggerType_len = 8;/// <summary>field accessor for Custom</summary>
	  public  readonly CustomParameterArrayList Custom = 
	   new CustomParameterArrayList();
	/// <summary>
	/// The vendor and subtype set here are the identity FromBitArray compares against. If either
	/// differs from what an encoder wrote, decoding returns null instead of an instance.
	/// </summary>
	public PARAM_ImpinjAISpecStopTrigger()  {
		VendorIdentifier =  0x651A;
		ParameterSubtype =  0x000003fd;
	}
	/// <summary>
	/// This accepts only parameters marked as allowed inside this one, plus plain PARAM_Custom. A
	/// false return lets the decoders stop on a custom parameter that belongs to an enclosing
	/// parameter.
	/// </summary>
	public bool AddCustomParameter(ICustom_Parameter param) {
		if (param is IImpinjAISpecStopTrigger_Custom_Param) {
			Custom.Add(param);
			return true;
		}
		// This is an exact type test, not "is". Subclasses of PARAM_Custom are accepted only
		// through the interface check above.
		if  (param.GetType() == typeof(PARAM_Custom)) {
			Custom.Add(param);
			return true;
		}
		return false;
	}
	/// <summary>Encodes the given binary array with the binary encoded data of this PARAM_ImpinjAISpecStopTrigger</summary>
	/// <param name="bArr">Binary Array object with the encoded PARAM_ImpinjAISpecStopTrigger binary data</param>
	public override void AppendToBitArray(AutoGrowingBitArray bArr) {
		// Beginning position of PARAM_ImpinjAISpecStopTrigger
		int beg_pos = bArr.Length;
		// In TV form the header is one set bit followed by a 7-bit type, and no length is written.
		if (tvCoding) { // here add typeID
		   int shift_cur = bArr.Length;
		   bArr.Length = bArr.Length + 1;
		   bArr[shift_cur] = true;
		   // append type 
		   Util.AppendIntToBitArray((uint)this.typeID, 7, bArr);
		} else {
		   // Six reserved bits and a 10-bit type are followed by 16 bits left blank for the
		   // length. The length is patched in at the end, once the total size is known.
		   bArr.Length = bArr.Length + 6;
		   // append type 
		   Util.AppendIntToBitArray((uint)this.typeID, 10, bArr);
		   // keep space for length
		   bArr.Length = bArr.Length + 16;
		}
		// Append VendorIdentifier
		Util.AppendIntToBitArray((uint)this.VendorIdentifier, 32, bArr);
		// Append ParameterSubtype
		Util.AppendIntToBitArray((uint)this.ParameterSubtype, 32, bArr);
      // reading field TriggerType
      { Object val = this.TriggerType;
         try {
            Util.AppendObjToBitArray(val, 8, bArr);
         } catch (Exception e) {
         }
      }
		// Encode all custom parameters
		if (this.Custom != null) {
			// Custom parameters are written after the fixed fields, in list order, so their bytes
			// count toward this parameter's length.
			int arrLen = Custom.Length;
			for (int arrInd = 0; arrInd < arrLen; ++arrInd) {
				((IParameter)((ICustom_Parameter)this.Custom[arrInd])).AppendToBitArray(bArr);
			}
		} // end if
		// Write the length of PARAM_ImpinjAISpecStopTrigger
		if (!tvCoding) {
		   // The length is in whole bytes and covers the header, so the bit count must be a
		   // multiple of 8. With no custom parameters it is 32 + 32 + 32 + 8 = 104 bits, which
		   // gives 13.
		   BitArray lenBytes = Util.ConvertIntToBitArray(((uint)(bArr.Length - beg_pos)/8), 16);
		   for (int i = 0; i < lenBytes.Length; i++) {
			  // The length field starts 16 bits after beg_pos, just past the reserved bits and
			  // type.
			  bArr[beg_pos+16+i] = lenBytes[i];
		   }
		}
	}
	/// <summary>Encodes the provided boolean array with PARAM_ImpinjAISpecStopTrigger data</summary>
	/// <remarks>This procedure will modify the boolean array passed to it. It will append to the boolean array the encoded PARAM_ImpinjAISpecStopTrigger object data.<br/>
	/// </remarks>
	/// <param name="bit_array">the provided boolean array with PARAM_ImpinjAISpecStopTrigger data</param>
	/// <param name="cursor">points to next byte available for data in the provided boolean array</param>
	public override void ToBitArray(ref Boolean[] bit_array, ref int cursor) {
		// Beginning position of PARAM_ImpinjAISpecStopTrigger
		int beg_pos = cursor;
		// is this TV type encoding?
		if (tvCoding) {
		   // reserved bit
		   bit_array[cursor] = true;
		   // The caller must size bit_array to hold the whole encoding, because this method writes
		   // by index and does not grow the array.
		   cursor = cursor + 1;
		   // write Type
		   Util.ConvertIntToBitArray((uint)this.typeID,  7).CopyTo(bit_array, cursor);
		   cursor = cursor + 7;
		} else {
		   // reserved bits
		   cursor = cursor + 6;
		   // write Type
		   Util.ConvertIntToBitArray((uint)this.typeID, 10).CopyTo(bit_array, cursor);
		   // The cursor skips over the 16 length bits without writing them. They are filled once
		   // the custom parameters have been written.
		   cursor = cursor + 10;
		   // skip Length
		   cursor = cursor + 16;
		}
		// Encode VendorIdentifier
		Util.ConvertIntToBitArray((uint)this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
		cursor = cursor + 32; // next available bit
		// Encode ParameterSubtype
		Util.ConvertIntToBitArray((uint)this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
		cursor = cursor + 32; // next available bit
      // writing field TriggerType
      { Object val = this.TriggerType;
         try {
               BitArray ba001 = Util.ConvertObjToBitArray(val, 8);
               ba001.CopyTo(bit_array, cursor);
               // The cursor advances by the width actually produced, expected to be 8 bits.
               cursor = cursor + ba001.Length;
         } catch {
         }
      }
		// Encode all custom parameters
		if (this.Custom != null) {
			int arrLen = Custom.Length;
			for (int arrInd = 0; arrInd < arrLen; ++arrInd) {
				((IParameter)((ICustom_Parameter)this.Custom[arrInd])).ToBitArray(ref bit_array, ref cursor);
			}
		} // end if
		// Write the length of PARAM_ImpinjAISpecStopTrigger
		if (!tvCoding) {
		   // The length is written last because it depends on the final cursor. It counts bytes
		   // from beg_pos, header included.
		   Util.ConvertIntToBitArray((uint)(cursor - beg_pos)/8, 16).CopyTo(bit_array, beg_pos + 16);
		}
	}
	// Decodes LLRP binary data into an instance of PARAM_ImpinjAISpecStopTrigger
	/// <param name="bit_array">binary array with the binary encoded PARAM_ImpinjAISpecStopTrigger data</param>
	/// <param name="cursor">index at which the decoding begins</param>
	/// <param name="length">Length of the bit array in bits</param>
	/// <returns>PARAM_ImpinjAISpecStopTrigger instance, decoded from the given bit array</returns>
	public static PARAM_ImpinjAISpecStopTrigger FromBitArray(ref BitArray bit_array, ref int cursor, int length) {
		// nothing left to read so return null
		if (cursor >= length) {
		   // A null return means "not this parameter" or "no data", so callers can try other
		   // decoders.
		   return null;
		}
		int val_ind = 0;
		int save_cursor = cursor;
		Object utility_obj_val = null;
		PARAM_ImpinjAISpecStopTrigger target_instance = new PARAM_ImpinjAISpecStopTrigger();
		// is TV encoding expected?
		target_instance.tvCoding = bit_array[cursor];
		if (target_instance.tvCoding) {
		   // this is TV encoding, return null to indicate failure
		   return null;
		}
		cursor = cursor + 6; //reserved bits
		// read and check Type since this is TLV encoding
		if ((uint)Util.CalculateVal(ref bit_array, ref cursor, 10) != target_instance.TypeID) {
			// reset just in case.
			cursor = save_cursor;
			// The cursor is restored so the caller can try another decoder at the same position.
			return null;
		}
		// Find length of PARAM_ImpinjAISpecStopTrigger
		target_instance.length = (ushort) Util.DetermineFieldLength(ref bit_array, ref cursor);
		// end_pos bounds the fixed fields and the custom parameters. A length of 13 starting at
		// bit 0 gives end_pos 104.
		int end_pos = save_cursor + target_instance.length * 8;
		// Decode VendorIdentifier
		uint VendorIdentifier_impinj = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
		// Decode ParameterSubtype
		uint ParameterSubtype_impinj = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
		// Validate VendorIdentifier and ParameterSubtype
		if (target_instance.VendorIdentifier != VendorIdentifier_impinj || target_instance.ParameterSubtype != ParameterSubtype_impinj) {
		   // reset just in case.
		    cursor = save_cursor;
		    // A matching type with a different vendor or subtype belongs to another custom
		    // parameter, so the cursor is rewound and null is returned.
		    return null;
		}
		// make sure data available for decoding
		if ((cursor > length) || (cursor > end_pos)) {
		   // This throws rather than returning null, because the header has already identified
		   // this parameter.
		   throw new Exception("Input data is not a complete LLRP message");
		}
		val_ind = 8;
		Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref utility_obj_val, typeof(uint), val_ind);
		// The raw 8-bit value is cast without range checking, so unknown numbers survive as
		// undefined enum values.
		target_instance.TriggerType = (ENUM_ImpinjAISpecStopTriggerType)((uint)utility_obj_val);
		// parse all CustomParameters
		while (cursor < end_pos) {
			int var_save_cursor = cursor;
			// Decode a Custom parameter
			ICustom_Parameter custom_var = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
			if (custom_var == null) {
			    // A custom parameter that cannot be decoded ends the loop and keeps what has
			    // already been parsed.
			    break;
			}
			if (cursor > end_pos) {
			  break;
			}
			if (!target_instance.AddCustomParameter(custom_var)) {
				// This rewinds so the rejected parameter's bits stay unread for the enclosing
				// decoder.
				cursor = var_save_cursor;
				break;
			}
		} // end of while loop for Custom
		return target_instance;
	}
	/// <summary>This method provides an XML encoding for the PARAM_ImpinjAISpecStopTrigger instance</summary>
	/// <returns>Formatted XML text represenation for the PARAM_ImpinjAISpecStopTrigger instance</returns>
	public override String ToString() {
	int arrLen;
	// XML encoded output string
	   String strRet = "<EvreviaInt:ImpinjAISpecStopTrigger";
       strRet += "\r\n";
       // The default namespace and the EvreviaInt prefix point to the same schema, so the child
       // elements bind whether or not they carry a prefix.
       strRet += string.Format("    xmlns=\"{0}\"\n",  "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
	   strRet += string.Format("    xmlns:{0}=\"{1}\"\n",  "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
	   strRet += @"    xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""" +"\n";
	   strRet += string.Format(@"    xsi:schemaLocation=""{0} {1}""", 
	       "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44" , 
	       "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd")
	       + "\r\n>";
       strRet += "\r\n";		// write TriggerType
		// The enum is written by name, and FromXmlNode parses it back by name with Enum.Parse.
		strRet = strRet + "  <EvreviaInt:TriggerType>" + TriggerType.ToString() + "</EvreviaInt:TriggerType>";
		strRet = strRet + "\r\n" ;
		if (this.Custom != null) {
			arrLen = Custom.Length;
			for (int objCount = 0; objCount < arrLen; objCount++) {
				// Each custom parameter's own XML is indented and nested inside this element.
				strRet = strRet + Util.Indent(Custom[objCount].ToString());
			}
		} // end if
		strRet = strRet + "</EvreviaInt:ImpinjAISpecStopTrigger>";
		strRet = strRet + "\r\n";
		return strRet;
	}
	public static PARAM_ImpinjAISpecStopTrigger FromXmlNode(XmlNode node) {
		ArrayList doneParseNodeList = new ArrayList();
		string strVal;
		XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
		// The empty prefix maps to the core LLRP namespace for the lookups done with this manager.
		nsMgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		nsMgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
		PARAM_ImpinjAISpecStopTrigger target_instance = new PARAM_ImpinjAISpecStopTrigger();// reading field TriggerType from XML
		strVal = XmlUtil.GetNodeValue(node, "TriggerType");
		// Enum.Parse is case-sensitive here, and it throws on a missing or unknown name.
		target_instance.TriggerType = (ENUM_ImpinjAISpecStopTriggerType)Enum.Parse(typeof(ENUM_ImpinjAISpecStopTriggerType), strVal);
		// Parse custom parameters
		string[] retVal = { };
		ArrayList custom = XmlUtil.GetXmlNodeCustomChildren(node, retVal, nsMgr);
		if (custom != null) {
			for (int c = 0; c < custom.Count; c++) {
				// doneParseNodeList records each node that was added, so the same node is never
				// added twice.
				if (!doneParseNodeList.Contains(custom[c])) {
					ICustom_Parameter customPameter =
						CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)(custom[c]));
					if (customPameter == null) {
						// Nodes that no known custom decoder recognises are skipped without error.
						continue;
					}
					if (target_instance.AddCustomParameter(customPameter)) {
						doneParseNodeList.Add(custom[c]);
					}
				}	// end if contains
			}	// end for
		}	// end if
		return target_instance;
	}
}
}
