/*
 * Holds one vendor-specific LLRP custom parameter that carries a 16-bit OpSpecID, a 16-bit retry
 * count and any nested custom sub-parameters, and converts it between objects, LLRP binary and
 * XML. AppendToBitArray and ToBitArray write the same layout, one into a growing bit array and one
 * into a caller-sized bool array. Both write the header first and fill in the 16-bit byte length
 * only after the body is written. FromBitArray reads that layout back, checking type, vendor
 * identifier and subtype before it reads any field. ToString and FromXmlNode do the same round
 * trip for XML text, and both decoders admit sub-parameters only through AddCustomParameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
	/// <summary>
	/// PARAM_ImpinjOpSpecNumRetries
	/// </summary>
	public class PARAM_ImpinjOpSpecNumRetries : PARAM_Custom, ITagReportData_Custom_Param, ICustom_Parameter
	{
		/// <summary>
		/// Read from binary as a 16-bit unsigned field and written to XML with the u16 format.
		/// </summary>
		public ushort OpSpecID;
		short OpSpecID_len;
		public ushort OpSpecNumRetries;
		short OpSpecNumRetries_len;
		/// <summary>
		/// Returns the vendor identifier that the constructor sets and that FromBitArray checks.
		/// </summary>
		public uint VENDOR_ID
		{
			get { return this.VendorIdentifier; }
		}

		public uint SUB_TYPE
		{
			get { return this.ParameterSubtype; }
		}

		/// <summary>
		/// Nested custom sub-parameters, encoded after the two fixed fields in list order and
		/// indented inside the XML element.
		/// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

		/// <summary>
		/// These two values identify this parameter on the wire; FromBitArray rejects any input
		/// whose vendor identifier or subtype differs from them.
		/// </summary>
		public PARAM_ImpinjOpSpecNumRetries()
		{
			VendorIdentifier = 25882;
			ParameterSubtype = 1020;
		}

		/// <summary>
		/// Accepts a parameter that implements IImpinjOpSpecNumRetries_Custom_Param, or whose
		/// runtime type is exactly PARAM_Custom (a subclass of PARAM_Custom fails the GetType
		/// test); returns false otherwise, and the binary decoder then stops reading
		/// sub-parameters.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if (param is IImpinjOpSpecNumRetries_Custom_Param)
			{
				Custom.Add(param);
				return true;
			}
			else if (param.GetType() == typeof (PARAM_Custom))
			{
				Custom.Add(param);
				return true;
			}

			return false;
		}
				
		/// <summary>
		/// encode this parameter into AutoGrowingBitArray
		/// </summary>
		/// <param name="bArr">AutoGrowingBitArray to be serialized into</param>
		public override void AppendToBitArray(AutoGrowingBitArray bArr)
		{
			// The start position is kept so the length field can be located and the total size
			// worked out once the body is appended.
			int bArr_length_orig = bArr.Length;
			// TV coding writes a 1 flag bit and a 7-bit type with no length field; TLV coding
			// writes 6 reserved bits, a 10-bit type and a 16-bit length slot to be filled later.
			if (tvCoding)
			{
				int bArr_pos = bArr.Length;
				bArr.Length += 1;
				bArr[bArr_pos] = true;
				//Internal function calls enocde binary directly into bit array
				Util.AppendIntToBitArray((UInt32)typeID, 7, bArr);
			}
			else
			{
				//first 6 bits are reserved, already set to zero
				bArr.Length += 6;
				//Internal function calls enocde binary directly into bit array
				Util.AppendIntToBitArray((UInt32)typeID, 10, bArr);
				//set this cursor position to the length of the message
				bArr.Length += 16;
			}
			// Vendor identifier and subtype follow the header as two 32-bit fields, before any
			// field of this parameter.
			Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);
			Util.AppendIntToBitArray(this.ParameterSubtype, 32, bArr);
			if (OpSpecID != null)
			{
				try
				{
					Util.AppendObjToBitArray(OpSpecID, OpSpecID_len, bArr);
				}
				catch
				{
				}
			}
			if (OpSpecNumRetries != null)
			{
				try
				{
					Util.AppendObjToBitArray(OpSpecNumRetries, OpSpecNumRetries_len, bArr);
				}
				catch
				{
				}
			}
			// Each sub-parameter appends its own header and length, so this loop needs no size
			// bookkeeping.
			if (Custom != null)
			{
				// This is a list of sub-parameters.
				int nCount = Custom.Length;
				for (int nIndex = 0; nIndex < nCount; nIndex++)
				{
					((IParameter)Custom[nIndex]).AppendToBitArray(bArr);
				}
			}

			// The byte length covers the whole parameter, header included, and is written 16 bits
			// after the start, just past the reserved and type bits; the bit count is divided by 8
			// with integer division.
			if (!tvCoding)
			{
				//add the length into the length field
				BitArray tempBA = Util.ConvertIntToBitArray((UInt32)((bArr.Length - bArr_length_orig)/8), 16);
				for (int i = 0; i < tempBA.Length; i++)
					bArr[bArr_length_orig + 16 + i] = tempBA[i];
			}
		}

		/// <summary>
		/// serialize this parameter into a bit array
		/// </summary>
		/// <param name="bit_array">bit array to be serialized into</param>
		/// <param name="cursor">write position</param>
		public override void ToBitArray(ref bool[] bit_array, ref int cursor)
		{
			// Writes the same layout as AppendToBitArray, but into a fixed array, so the caller
			// must size bit_array to hold the whole parameter from cursor onward.
			int cursor_orig = cursor;
			if (tvCoding)
			{
				bit_array[cursor] = true;
				cursor = cursor + 1;
				Util.ConvertIntToBitArray((UInt32)typeID, 7).CopyTo(bit_array, cursor);
				cursor = cursor + 7;
			}
			else
			{
				cursor = cursor + 6;
				Util.ConvertIntToBitArray((UInt32)typeID, 10).CopyTo(bit_array, cursor);
				cursor = cursor + 10;
				// Leaves the 16-bit length slot in place; it is filled after the body, once cursor
				// shows how far writing went.
				cursor = cursor + 16;
			}
			Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
			cursor = cursor + 32;
			Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
			cursor = cursor + 32;
			if (OpSpecID != null)
			{
				try
				{
					BitArray tempBA = Util.ConvertObjToBitArray(OpSpecID, OpSpecID_len);
					tempBA.CopyTo( bit_array, cursor);
					cursor = cursor + tempBA.Length;
				}
				catch
				{
				}
			}
			if (OpSpecNumRetries != null)
			{
				try
				{
					BitArray tempBA = Util.ConvertObjToBitArray(OpSpecNumRetries, OpSpecNumRetries_len);
					tempBA.CopyTo( bit_array, cursor);
					cursor = cursor + tempBA.Length;
				}
				catch
				{
				}
			}
			if (Custom != null)
			{
				// This is a list of sub-parameters.
				int nCount = Custom.Length;
				for (int nIndex = 0; nIndex < nCount; nIndex++)
				{
					((IParameter)Custom[nIndex]).ToBitArray(ref bit_array, ref cursor);
				}
			}
			// Length in bytes is (cursor - cursor_orig) / 8, copied to cursor_orig + 16.
			if (!tvCoding)
			{
				//write the length of the parameter into the length field
				Util.ConvertIntToBitArray((UInt32)((cursor - cursor_orig)/8), 16).CopyTo(bit_array, cursor_orig + 16);
			}
		}

		/// <summary>
		/// instantiate from a bit array
		/// </summary>
		/// <param name="bit_array">bit array to be parsed</param>
		/// <param name="cursor">start position</param>
		/// <param name="length">length of the bit array</param>
		/// <returns>				the parsed PARAM_ImpinjOpSpecNumRetries or null if not valid</returns>
		public static PARAM_ImpinjOpSpecNumRetries FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			// Returns null with the cursor unchanged when no bits remain.
			if (cursor >= length) return null;
			int fieldLength = 0;
			int cursor_orig = cursor;
			ArrayList tmpPars = new ArrayList();
			Object outObj = null;

			//create an instance of PARAM_ImpinjOpSpecNumRetries
			PARAM_ImpinjOpSpecNumRetries x = new PARAM_ImpinjOpSpecNumRetries();
			//set tvParameter
			x.tvCoding = bit_array[cursor];
			//if it is an TV coding, then exit
			if (x.tvCoding) return null;
			//skip reserved bits
			cursor = cursor + 6;

			// A different 10-bit type puts the cursor back at the start and returns null, leaving
			// the input unconsumed.
			if ((UInt32)(UInt64)Util.CalculateVal(ref bit_array, ref cursor, 10) != x.TypeID) 
			{
				cursor = cursor_orig;
				return null;
			}
			
			x.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
			// x.length is in bytes, so a length of 16 puts the end 128 bits past the start: 32
			// header bits, 64 for vendor identifier and subtype, and the two 16-bit fields below,
			// leaving no room for sub-parameters.
			int cursor_oldspace = cursor_orig + (x.length * 8);
			UInt32 oldspaceVendorIdentifier = (UInt32)(UInt64)Util.CalculateVal(ref bit_array, ref cursor, 32);
			UInt32 oldspaceParameterSubtype = (UInt32)(UInt64)Util.CalculateVal(ref bit_array, ref cursor, 32);

			// Same type but another vendor or subtype means another custom parameter, so the
			// cursor is restored before returning null.
			if (x.VendorIdentifier != oldspaceVendorIdentifier || x.ParameterSubtype != oldspaceParameterSubtype)
			{
				cursor = cursor_orig;
				return null;
			}


			// Before each field the cursor must lie inside both the input and this parameter's
			// declared length; otherwise the data is treated as truncated and an exception is
			// thrown.
			if (cursor > length || cursor > cursor_oldspace) {throw new Exception("Input data is not a complete LLRP message");}
			fieldLength = 16;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref outObj, typeof(UInt16), fieldLength);
			x.OpSpecID = (UInt16) outObj;
			if (cursor > length || cursor > cursor_oldspace) {throw new Exception("Input data is not a complete LLRP message");}
			fieldLength = 16;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref outObj, typeof(UInt16), fieldLength);
			x.OpSpecNumRetries = (UInt16) outObj;

			// Decodes sub-parameters until this parameter's declared end is reached.
			while(cursor < cursor_oldspace)
			{
				int cursor_cust = cursor;
				ICustom_Parameter custpar = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
				// A decoded sub-parameter that AddCustomParameter refuses, or a failed decode,
				// restores the cursor to where that sub-parameter began and ends the loop.
				if(custpar != null && cursor <= cursor_oldspace)
				{
					if(!x.AddCustomParameter(custpar))
					{
						cursor = cursor_cust;
						break;
					}
				}
				else if(custpar == null)
				{
					cursor = cursor_cust;
					break;
				}
			}


			return x;
		}

		/// <summary>
		/// Builds the XML element with its namespace declarations, one line per field and the
		/// sub-parameters indented beneath it.
		/// </summary>
		public override string ToString()
		{
			string outXmlString = "";
			string attrstr = "";
			outXmlString = outXmlString + "<EvreviaInt:ImpinjOpSpecNumRetries";
			outXmlString = outXmlString + "\r\n";
			outXmlString = outXmlString + string.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			outXmlString = outXmlString + string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			outXmlString = outXmlString + "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			outXmlString = outXmlString + string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n" + ">";
			outXmlString = outXmlString+ "\r\n";

			if (OpSpecID != null)
			{
				outXmlString = outXmlString + "  <EvreviaInt:OpSpecID" + attrstr + ">" + Util.ConvertValueTypeToString(OpSpecID, "u16", "") + "</EvreviaInt:OpSpecID>";
			}
			outXmlString = outXmlString+ "\r\n";
			if (OpSpecNumRetries != null)
			{
				outXmlString = outXmlString + "  <EvreviaInt:OpSpecNumRetries" + attrstr + ">" + Util.ConvertValueTypeToString(OpSpecNumRetries, "u16", "") + "</EvreviaInt:OpSpecNumRetries>";
			}
			outXmlString = outXmlString+ "\r\n";
			if (Custom != null)
			{
				// This is a list of sub-parameters.
				int nCount = Custom.Length;
				for (int nIndex = 0; nIndex < nCount; nIndex++)
				{
					// Each sub-parameter renders its own element; Util.Indent shifts it to nest
					// under this element.
					outXmlString = outXmlString + Util.Indent(Custom[nIndex].ToString());
				}
			}
			outXmlString = outXmlString + "</EvreviaInt:ImpinjOpSpecNumRetries>";
			outXmlString = outXmlString+ "\r\n";
			return outXmlString;
		}

		/// <summary>
		/// Parses both fields from child elements named OpSpecID and OpSpecNumRetries, then adds
		/// any custom child elements.
		/// </summary>
		public static PARAM_ImpinjOpSpecNumRetries FromXmlNode(System.Xml.XmlNode node)
		{
			ArrayList tmpPars = new ArrayList();
			String strVal = "";

			// The namespace manager maps the default and llrp prefixes to the LLRP core namespace,
			// which GetXmlNodeCustomChildren uses to pick out custom children.
			XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nsMgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsMgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			PARAM_ImpinjOpSpecNumRetries x = new PARAM_ImpinjOpSpecNumRetries();


			// Child text is parsed with the u16 format and cast to UInt16.
			strVal = XmlUtil.GetNodeValue(node, "OpSpecID");
			x.OpSpecID = (UInt16)Util.ParseValueTypeFromString(strVal, "u16", "");

			strVal = XmlUtil.GetNodeValue(node, "OpSpecNumRetries");
			x.OpSpecNumRetries = (UInt16)Util.ParseValueTypeFromString(strVal, "u16", "");

			String[] excludeCustSpec = {};
			ArrayList listXmlNodeCustom = XmlUtil.GetXmlNodeCustomChildren(node, excludeCustSpec, nsMgr);
			if(listXmlNodeCustom != null)
			{
				for (int i = 0; i < listXmlNodeCustom.Count; i++) 
				{
					// tmpPars holds nodes already accepted, so a node listed twice is added once;
					// rejected nodes are not recorded.
					if (!tmpPars.Contains(listXmlNodeCustom[i])) 
					{
						ICustom_Parameter custom_par = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((System.Xml.XmlNode) listXmlNodeCustom[i]);
						if (custom_par != null)
						{
							if(x.AddCustomParameter(custom_par))
							{
								tmpPars.Add(listXmlNodeCustom[i]);
							}
						}

					}
				}
			}


			return x;
		}
	}
}
