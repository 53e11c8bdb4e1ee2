using System;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt {
/// <summary>Impinj Internal Extensions Custom Parameter for the LLRP Toolkit </summary>
public class PARAM_ImpinjAISpecSwitchCommand : PARAM_Custom, ISET_READER_CONFIG_Custom_Param, IGET_READER_CONFIG_RESPONSE_Custom_Param {
/// <summary>field accessor for VENDOR_ID</summary>
	public uint VENDOR_ID { get {return VendorIdentifier ;}}
/// <summary>field accessor for SUB_TYPE</summary>
	public uint SUB_TYPE { get {return ParameterSubtype ;}}
/// <summary>field CurrentROSpecID</summary>
	public uint CurrentROSpecID;
	/// <summary>
	/// The field widths used by the two binary encoders differ. ToBitArray uses the fixed widths
	/// 32, 16, 1 and 16, while AppendToBitArray uses the _len fields declared here.
	/// </summary>
	private short CurrentROSpecID_len;
/// <summary>field CurrentSpecIndex</summary>
	public ushort CurrentSpecIndex;
	private short CurrentSpecIndex_len;
/// <summary>field MatchCurrentSpecIndex</summary>
	public bool MatchCurrentSpecIndex;
	private short MatchCurrentSpecIndex_len;
	/// <summary>
	/// Seven reserved bits follow the 1-bit MatchCurrentSpecIndex, which pads the flag out to a
	/// full byte.
	/// </summary>
	private const ushort param_reserved_len5 = 7;
/// <summary>field TargetSpecIndex</summary>
	public ushort TargetSpecIndex;
	private short TargetSpecIndex_len;/// <summary>field accessor for Custom</summary>
	  public  readonly CustomParameterArrayList Custom = 
	   new CustomParameterArrayList();
	public PARAM_ImpinjAISpecSwitchCommand()  {
		VendorIdentifier =  0x651A;
		// The subtype must match on decode, or FromBitArray returns null.
		ParameterSubtype =  0x000003fe;
	}
	/// <summary>
	/// This accepts only parameters marked as allowed inside this one, plus the exact type
	/// PARAM_Custom. A false return tells the decoders to stop.
	/// </summary>
	public bool AddCustomParameter(ICustom_Parameter param) {
		if (param is IImpinjAISpecSwitchCommand_Custom_Param) {
			Custom.Add(param);
			return true;
		}
		if  (param.GetType() == typeof(PARAM_Custom)) {
			Custom.Add(param);
			return true;
		}
		return false;
	}
	/// <summary>Encodes the given binary array with the binary encoded data of this PARAM_ImpinjAISpecSwitchCommand</summary>
	/// <param name="bArr">Binary Array object with the encoded PARAM_ImpinjAISpecSwitchCommand binary data</param>
	public override void AppendToBitArray(AutoGrowingBitArray bArr) {
		// Beginning position of PARAM_ImpinjAISpecSwitchCommand
		int beg_pos = bArr.Length;
		// The TV header is one set bit and a 7-bit type, with no length.
		if (tvCoding) { // here add typeID
		   int shift_cur = bArr.Length;
		   bArr.Length = bArr.Length + 1;
		   bArr[shift_cur] = true;
		   // append type 
		   Util.AppendIntToBitArray((uint)this.typeID, 7, bArr);
		} else {
		   // Six reserved bits and a 10-bit type are followed by a 16-bit length gap, which is
		   // filled once all fields are appended.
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
      // reading field CurrentROSpecID
      { Object val = this.CurrentROSpecID;
         try {
            Util.AppendObjToBitArray(val, CurrentROSpecID_len, bArr);
         } catch (Exception e) {
         }
      }
      // reading field CurrentSpecIndex
      { Object val = this.CurrentSpecIndex;
         try {
            Util.AppendObjToBitArray(val, CurrentSpecIndex_len, bArr);
         } catch (Exception e) {
         }
      }
      // reading field MatchCurrentSpecIndex
      { Object val = this.MatchCurrentSpecIndex;
         try {
            Util.AppendObjToBitArray(val, MatchCurrentSpecIndex_len, bArr);
         } catch (Exception e) {
         }
      }
			// The reserved bits are skipped by growing the array, so they stay at their default
			// value.
			bArr.Length = bArr.Length + 7;
      // reading field TargetSpecIndex
      { Object val = this.TargetSpecIndex;
         try {
            Util.AppendObjToBitArray(val, TargetSpecIndex_len, bArr);
         } catch (Exception e) {
         }
      }
		// Encode all custom parameters
		if (this.Custom != null) {
			int arrLen = Custom.Length;
			for (int arrInd = 0; arrInd < arrLen; ++arrInd) {
				((IParameter)((ICustom_Parameter)this.Custom[arrInd])).AppendToBitArray(bArr);
			}
		} // end if
		// Write the length of PARAM_ImpinjAISpecSwitchCommand
		if (!tvCoding) {
		   // The length is in bytes, header included. With no custom parameters it is 32 + 64 + 32
		   // + 16 + 1 + 7 + 16 = 168 bits, which gives 21.
		   BitArray lenBytes = Util.ConvertIntToBitArray(((uint)(bArr.Length - beg_pos)/8), 16);
		   for (int i = 0; i < lenBytes.Length; i++) {
			  // The patch starts 16 bits after beg_pos, where the length gap was left.
			  bArr[beg_pos+16+i] = lenBytes[i];
		   }
		}
	}
	/// <summary>Encodes the provided boolean array with PARAM_ImpinjAISpecSwitchCommand data</summary>
	/// <remarks>This procedure will modify the boolean array passed to it. It will append to the boolean array the encoded PARAM_ImpinjAISpecSwitchCommand object data.<br/>
	/// </remarks>
	/// <param name="bit_array">the provided boolean array with PARAM_ImpinjAISpecSwitchCommand data</param>
	/// <param name="cursor">points to next byte available for data in the provided boolean array</param>
	public override void ToBitArray(ref Boolean[] bit_array, ref int cursor) {
		// Beginning position of PARAM_ImpinjAISpecSwitchCommand
		int beg_pos = cursor;
		// is this TV type encoding?
		if (tvCoding) {
		   // reserved bit
		   bit_array[cursor] = true;
		   // The array must already be large enough, because fields are copied in by index.
		   cursor = cursor + 1;
		   // write Type
		   Util.ConvertIntToBitArray((uint)this.typeID,  7).CopyTo(bit_array, cursor);
		   cursor = cursor + 7;
		} else {
		   // reserved bits
		   cursor = cursor + 6;
		   // write Type
		   Util.ConvertIntToBitArray((uint)this.typeID, 10).CopyTo(bit_array, cursor);
		   cursor = cursor + 10;
		   // skip Length
		   cursor = cursor + 16;
		}
		// Encode VendorIdentifier
		Util.ConvertIntToBitArray((uint)this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
		cursor = cursor + 32; // next available bit
		// Encode ParameterSubtype
		Util.ConvertIntToBitArray((uint)this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
		// The fixed fields follow in a set order: ROSpec ID, current index, flag, reserved bits,
		// then target index. FromBitArray reads them in the same order.
		cursor = cursor + 32; // next available bit
      // writing field CurrentROSpecID
      { Object val = this.CurrentROSpecID;
         try {
               BitArray ba001 = Util.ConvertObjToBitArray(val, 32);
               ba001.CopyTo(bit_array, cursor);
               cursor = cursor + ba001.Length;
         } catch {
         }
      }
      // writing field CurrentSpecIndex
      { Object val = this.CurrentSpecIndex;
         try {
               BitArray ba001 = Util.ConvertObjToBitArray(val, 16);
               ba001.CopyTo(bit_array, cursor);
               cursor = cursor + ba001.Length;
         } catch {
         }
      }
      // writing field MatchCurrentSpecIndex
      { Object val = this.MatchCurrentSpecIndex;
         try {
               BitArray ba001 = Util.ConvertObjToBitArray(val, 1);
               ba001.CopyTo(bit_array, cursor);
               // The flag takes exactly one bit. It is the only field that is not byte-aligned on
               // its own.
               cursor = cursor + ba001.Length;
         } catch {
         }
      }
		// The cursor skips the 7 reserved bits so that TargetSpecIndex starts on a byte boundary.
		cursor = cursor + 7;
      // writing field TargetSpecIndex
      { Object val = this.TargetSpecIndex;
         try {
               BitArray ba001 = Util.ConvertObjToBitArray(val, 16);
               ba001.CopyTo(bit_array, cursor);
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
		// Write the length of PARAM_ImpinjAISpecSwitchCommand
		if (!tvCoding) {
		   // The length covers everything from beg_pos to the cursor, custom parameters included.
		   Util.ConvertIntToBitArray((uint)(cursor - beg_pos)/8, 16).CopyTo(bit_array, beg_pos + 16);
		}
	}
	// Decodes LLRP binary data into an instance of PARAM_ImpinjAISpecSwitchCommand
	/// <param name="bit_array">binary array with the binary encoded PARAM_ImpinjAISpecSwitchCommand data</param>
	/// <param name="cursor">index at which the decoding begins</param>
	/// <param name="length">Length of the bit array in bits</param>
	/// <returns>PARAM_ImpinjAISpecSwitchCommand instance, decoded from the given bit array</returns>
	public static PARAM_ImpinjAISpecSwitchCommand FromBitArray(ref BitArray bit_array, ref int cursor, int length) {
		// nothing left to read so return null
		if (cursor >= length) {
		   // A null return means there is no data or the data is not this parameter. Callers try
		   // the next decoder.
		   return null;
		}
		int val_ind = 0;
		int save_cursor = cursor;
		Object utility_obj_val = null;
		PARAM_ImpinjAISpecSwitchCommand target_instance = new PARAM_ImpinjAISpecSwitchCommand();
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
			// The cursor is rewound so another decoder can read from the same start.
			return null;
		}
		// Find length of PARAM_ImpinjAISpecSwitchCommand
		target_instance.length = (ushort) Util.DetermineFieldLength(ref bit_array, ref cursor);
		// end_pos limits both the field reads and the custom loop. A length of 21 gives end_pos =
		// save_cursor + 168.
		int end_pos = save_cursor + target_instance.length * 8;
		// Decode VendorIdentifier
		uint VendorIdentifier_impinj = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
		// Decode ParameterSubtype
		uint ParameterSubtype_impinj = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
		// Validate VendorIdentifier and ParameterSubtype
		if (target_instance.VendorIdentifier != VendorIdentifier_impinj || target_instance.ParameterSubtype != ParameterSubtype_impinj) {
		   // reset just in case.
		    cursor = save_cursor;
		    // A different vendor or subtype means another custom parameter owns these bits.
		    return null;
		}
		// make sure data available for decoding
		if ((cursor > length) || (cursor > end_pos)) {
		   // Each check runs before a read, so a truncated message throws once the header matched.
		   // The check after the last field read is the custom loop's bound.
		   throw new Exception("Input data is not a complete LLRP message");
		}
		val_ind = 32;
		Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref utility_obj_val, typeof(uint), val_ind);
		target_instance.CurrentROSpecID = (uint)utility_obj_val;
		// make sure data available for decoding
		if ((cursor > length) || (cursor > end_pos)) {
		   throw new Exception("Input data is not a complete LLRP message");
		}
		val_ind = 16;
		Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref utility_obj_val, typeof(ushort), val_ind);
		target_instance.CurrentSpecIndex = (ushort)utility_obj_val;
		// make sure data available for decoding
		if ((cursor > length) || (cursor > end_pos)) {
		   throw new Exception("Input data is not a complete LLRP message");
		}
		val_ind = 1;
		Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref utility_obj_val, typeof(bool), val_ind);
		target_instance.MatchCurrentSpecIndex = (bool)utility_obj_val;
			// The reserved bits are skipped without being checked for zero.
			cursor = cursor + 7; // reserved bits
		// make sure data available for decoding
		if ((cursor > length) || (cursor > end_pos)) {
		   throw new Exception("Input data is not a complete LLRP message");
		}
		val_ind = 16;
		Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref utility_obj_val, typeof(ushort), val_ind);
		// TargetSpecIndex is the last fixed field. Anything remaining up to end_pos is read as
		// custom parameters.
		target_instance.TargetSpecIndex = (ushort)utility_obj_val;
		// parse all CustomParameters
		while (cursor < end_pos) {
			int var_save_cursor = cursor;
			// Decode a Custom parameter
			ICustom_Parameter custom_var = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
			if (custom_var == null) {
			    // The loop stops on the first undecodable custom parameter and keeps the earlier
			    // ones.
			    break;
			}
			if (cursor > end_pos) {
			  // A parameter that ran past end_pos has already been decoded, but it is dropped and
			  // the loop ends.
			  break;
			}
			if (!target_instance.AddCustomParameter(custom_var)) {
				// The cursor is rewound so the rejected parameter remains for the enclosing
				// decoder.
				cursor = var_save_cursor;
				break;
			}
		} // end of while loop for Custom
		return target_instance;
	}
	/// <summary>This method provides an XML encoding for the PARAM_ImpinjAISpecSwitchCommand instance</summary>
	/// <returns>Formatted XML text represenation for the PARAM_ImpinjAISpecSwitchCommand instance</returns>
	public override String ToString() {
	int arrLen;
	// XML encoded output string
	   String strRet = "<EvreviaInt:ImpinjAISpecSwitchCommand";
       strRet += "\r\n";
       strRet += string.Format("    xmlns=\"{0}\"\n",  "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
	   strRet += string.Format("    xmlns:{0}=\"{1}\"\n",  "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
	   strRet += @"    xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""" +"\n";
	   strRet += string.Format(@"    xsi:schemaLocation=""{0} {1}""", 
	       "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44" , 
	       "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd")
	       + "\r\n>";
       strRet += "\r\n";		// write CurrentROSpecID
		// "u32", "u16" and "u1" choose the text form. FromXmlNode must parse each field with the
		// same format name.
		strRet = strRet + "  <EvreviaInt:CurrentROSpecID>" + Util.ConvertValueTypeToString(CurrentROSpecID, "u32", "") + "</EvreviaInt:CurrentROSpecID>";
		strRet = strRet + "\r\n" ;
		// write CurrentSpecIndex
		strRet = strRet + "  <EvreviaInt:CurrentSpecIndex>" + Util.ConvertValueTypeToString(CurrentSpecIndex, "u16", "") + "</EvreviaInt:CurrentSpecIndex>";
		strRet = strRet + "\r\n" ;
		// write MatchCurrentSpecIndex
		strRet = strRet + "  <EvreviaInt:MatchCurrentSpecIndex>" + Util.ConvertValueTypeToString(MatchCurrentSpecIndex, "u1", "") + "</EvreviaInt:MatchCurrentSpecIndex>";
		strRet = strRet + "\r\n" ;
		// write TargetSpecIndex
		strRet = strRet + "  <EvreviaInt:TargetSpecIndex>" + Util.ConvertValueTypeToString(TargetSpecIndex, "u16", "") + "</EvreviaInt:TargetSpecIndex>";
		strRet = strRet + "\r\n" ;
		if (this.Custom != null) {
			arrLen = Custom.Length;
			for (int objCount = 0; objCount < arrLen; objCount++) {
				strRet = strRet + Util.Indent(Custom[objCount].ToString());
			}
		} // end if
		strRet = strRet + "</EvreviaInt:ImpinjAISpecSwitchCommand>";
		strRet = strRet + "\r\n";
		return strRet;
	}
	public static PARAM_ImpinjAISpecSwitchCommand FromXmlNode(XmlNode node) {
		ArrayList doneParseNodeList = new ArrayList();
		string strVal;
		XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
		// The empty prefix maps to the core LLRP namespace, while EvreviaInt maps to the extension
		// schema.
		nsMgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		nsMgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
		PARAM_ImpinjAISpecSwitchCommand target_instance = new PARAM_ImpinjAISpecSwitchCommand();// reading field CurrentROSpecID from XML
		strVal = XmlUtil.GetNodeValue(node, "CurrentROSpecID");
		// The cast assumes the parser returns a boxed uint for "u32". Any other boxed type would
		// throw InvalidCastException.
		target_instance.CurrentROSpecID = (uint)Util.ParseValueTypeFromString(strVal, "u32", "");
		// reading field CurrentSpecIndex from XML
		strVal = XmlUtil.GetNodeValue(node, "CurrentSpecIndex");
		target_instance.CurrentSpecIndex = (ushort)Util.ParseValueTypeFromString(strVal, "u16", "");
		// reading field MatchCurrentSpecIndex from XML
		strVal = XmlUtil.GetNodeValue(node, "MatchCurrentSpecIndex");
		// "u1" must parse to a boxed bool for this cast to succeed.
		target_instance.MatchCurrentSpecIndex = (bool)Util.ParseValueTypeFromString(strVal, "u1", "");
		// reading field TargetSpecIndex from XML
		strVal = XmlUtil.GetNodeValue(node, "TargetSpecIndex");
		target_instance.TargetSpecIndex = (ushort)Util.ParseValueTypeFromString(strVal, "u16", "");
		// Parse custom parameters
		string[] retVal = { };
		ArrayList custom = XmlUtil.GetXmlNodeCustomChildren(node, retVal, nsMgr);
		if (custom != null) {
			for (int c = 0; c < custom.Count; c++) {
				// Nodes already added are skipped, which prevents duplicate custom entries.
				if (!doneParseNodeList.Contains(custom[c])) {
					ICustom_Parameter customPameter =
						CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)(custom[c]));
					if (customPameter == null) {
						// An unrecognised custom node is ignored rather than failing the whole
						// parse.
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
