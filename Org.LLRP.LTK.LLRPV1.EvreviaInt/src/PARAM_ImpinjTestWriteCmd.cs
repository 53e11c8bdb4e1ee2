/*
 * Holds a custom LLRP parameter that carries a memory-space selector, a 32-bit address, an array
 * of 16-bit words and any nested custom parameters, and converts it between objects, LLRP binary
 * and XML text. AppendToBitArray and ToBitArray write the same layout in this order: the header,
 * vendor identifier, subtype, MemorySpace, Address, a 16-bit count followed by Data, and then each
 * nested parameter. Both writers then patch the byte length into the header. FromBitArray reads
 * that layout back, and FromXmlNode reads the element form that ToString writes. Both decoders
 * pass nested parameters through AddCustomParameter, so only accepted kinds are kept.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
	/// <summary>
	/// Impinj-specific custom (vendor/subtype) LLRP parameters.
	/// </summary>
	public class PARAM_ImpinjTestWriteCmd : PARAM_Custom
	{

		public ENUM_ImpinjTestMemorySpace MemorySpace ;
		public UInt32 Address ;
		/// <summary>
		/// Bit width used to write MemorySpace; FromBitArray reads MemorySpace through this same
		/// field, so the writers and the reader change together.
		/// </summary>
		private short MemorySpace_len = 8;
		private short Address_len ;
		public Org.LLRP.LTK.LLRPV1.DataType.UInt16Array Data = new Org.LLRP.LTK.LLRPV1.DataType.UInt16Array();
		private short Data_len ;
		public uint VENDOR_ID
		{
			get { return this.VendorIdentifier; }
		}
		public uint SUB_TYPE
		{
			get { return this.ParameterSubtype; }
		}
		/// <summary>
		/// Nested custom parameters, kept in the order they are encoded and printed; both decoders
		/// fill it only through AddCustomParameter.
		/// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		
		/// <summary>
		/// Fixes the vendor identifier and subtype that FromBitArray compares against the incoming
		/// bits, so a new instance already identifies itself as this parameter kind.
		/// </summary>
		public PARAM_ImpinjTestWriteCmd()
		{
			VendorIdentifier = 25882;
			ParameterSubtype = 1002;
		}

		/// <summary>
		/// Accepts an object that implements IImpinjTestWriteCmd_Custom_Param, or one whose exact
		/// type is PARAM_Custom; a subclass of PARAM_Custom fails the GetType test. A rejected
		/// parameter is not added and the method returns false. A null argument reaches
		/// param.GetType() and throws NullReferenceException.
		/// </summary>
		public Boolean AddCustomParameter(ICustom_Parameter param)
		{
			if ((param) is IImpinjTestWriteCmd_Custom_Param)
			{
			}
			else if (param.GetType() == typeof(PARAM_Custom))
			{
			}
			else
			{
				return false;
			}

			Custom.Add(param);
			return true;
		}
		
		/// <summary>
		/// Convert this Message to binary and append it to the supplied BitArray
		/// </summary>
		/// <param name="bit_array">
		/// </param>
		public override void AppendToBitArray(AutoGrowingBitArray bArr)
		{			
			// nLen marks where this parameter starts, so the final length can be measured from it
			// and written 16 bits past it.
			int i, nLen = bArr.Length;

			// 22.1 If TV encoded, add the type number marker.  Else, esrve the bits for the field length.
			if (this.tvCoding)
			{
				int intBase = bArr.Length ;
				bArr.Length = intBase +1;
				bArr[intBase]=true;
				Util.AppendIntToBitArray(this.TypeID, 7, bArr);
			}
			else
			{
				// TLV header: 6 reserved bits, a 10-bit type and 16 bits held open for the length,
				// 32 bits in all before the vendor identifier.
				bArr.Length += 6;
				Util.AppendIntToBitArray(this.TypeID, 10, bArr);
				// Push the length back, we'll fill it in at the end.
				bArr.Length += 16;
			}

			Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);
			Util.AppendIntToBitArray(this.ParameterSubtype, 32, bArr);

			if (this.MemorySpace != null)
			{
				try
				{
					Util.AppendObjToBitArray(this.MemorySpace, this.MemorySpace_len, bArr);
				}
				catch {}
			}

			if (this.Address != null)
			{
				try
				{
					Util.AppendObjToBitArray(this.Address, this.Address_len, bArr);
				}
				catch {}
			}

			if (this.Data != null)
			{
				try
				{
					// The element count goes first so a reader knows how many words follow; an
					// empty array writes a count of 0.
					Util.AppendIntToBitArray((uint)this.Data.Count, 16, bArr);
					Util.AppendObjToBitArray(this.Data, this.Data_len, bArr);
				}
				catch {}
			}

			if (this.Custom != null)
			{
				int num = this.Custom.Length;
				for (i = 0;i < num;i++)
				{
					((IParameter)Custom[i]).AppendToBitArray(bArr);
				}
			}

			// 22.1 If this is version-coded, then insert the length into the reserved location, behind the typeID.
			if (tvCoding == false)
			{
				BitArray bLength;
				// Byte length from the start of this parameter to the current end, nested
				// parameters included; a parameter ending 184 bits after nLen gets 184/8 = 23. The
				// length goes into the slot at nLen + 16, just after the reserved bits and the
				// type.
				bLength = Util.ConvertIntToBitArray((UInt32) (bArr.Length - nLen)/8, 16);
				for (int ic = 0; ic < bLength.Length; ic++)
				{
					bArr[nLen + 16 + ic] = bLength[ic];
				}
			}
		}

		/// <summary>
		/// Convert this Message to binary and copy it to the supplied bit array
		/// </summary>
		/// <param name="bit_array">The array of bits to copy to.</param>
		/// <param name="cursor">Current cursor position in 'bit_array' - it will be updated to point after the encoded field.</param>
		public override void ToBitArray(ref Boolean[] bit_array, ref int cursor)
		{
			int i;

			// nStart anchors both the length measurement and the back-patch at nStart + 16.
			int nStart = cursor;

			if (this.tvCoding)
			{
				// TV form: a set marker bit and a 7-bit type, with no length field to patch later.
				bit_array[cursor] = true;
				cursor = cursor +1;
				Util.ConvertIntToBitArray(this.TypeID, 7).CopyTo(bit_array, cursor);
				cursor = cursor + 7;
			}
			else
			{
				// The 6 reserved bits are skipped, not written.
				cursor = cursor +6;
				Util.ConvertIntToBitArray(this.TypeID, 10).CopyTo(bit_array, cursor);
				cursor = cursor + 10;
				// Move the cursor past the length.  We'll push it back later with the real length.
				cursor = cursor +16;
			}

			Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
			cursor = cursor + 32;
			Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
			cursor = cursor + 32;

			if (this.MemorySpace!= null)
			{
				try
				{
					BitArray bitArray_MemorySpace = Util.ConvertObjToBitArray(this.MemorySpace, MemorySpace_len);
					bitArray_MemorySpace.CopyTo(bit_array, cursor);
					cursor = cursor + bitArray_MemorySpace.Length;
				}
				catch {}
			}
			if (this.Address!= null)
			{
				try
				{
					BitArray bitArray_Address = Util.ConvertObjToBitArray(this.Address, Address_len);
					bitArray_Address.CopyTo(bit_array, cursor);
					cursor = cursor + bitArray_Address.Length;
				}
				catch {}
			}
			if (this.Data!= null)
			{
				try
				{
					// Same count-then-words order as AppendToBitArray, so both writers produce
					// identical bits.
					BitArray bitArray_Data = Util.ConvertIntToBitArray((uint)this.Data.Count, 16);
					bitArray_Data.CopyTo(bit_array, cursor);
					cursor = cursor + 16;
					bitArray_Data = Util.ConvertObjToBitArray(this.Data, Data_len);
					bitArray_Data.CopyTo(bit_array, cursor);
					cursor = cursor + bitArray_Data.Length;
				}
				catch {}
			}
			if (this.Custom != null)
			{
				int num = this.Custom.Length;
				for (i = 0;i < num;i++)
				{
					((IParameter)Custom[i]).ToBitArray(ref bit_array, ref cursor);
				}
			}

			// Insert the actual length, if this is a version-coded parameter/message.
			if (!this.tvCoding)
			{
				BitArray bLength;
				// Same byte-length rule as AppendToBitArray, measured with the cursor. The
				// caller's array must already be large enough to hold this parameter and all of
				// its nested parameters.
				bLength = Util.ConvertIntToBitArray((UInt32) (cursor - nStart)/8, 16);
				bLength.CopyTo(bit_array, nStart + 16);
			}
		}

		/// <summary>
		/// Static method to create an instance of PARAM_ImpinjTestWriteCmd from shared bit zone
		/// </summary>
		/// <param name="bit_array">
		/// bit zone
		/// </param>
		/// <param name="cursor">
		/// index of start pos
		/// </param>
		/// <returns>
		/// PARAM_ImpinjTestWriteCmd
		/// </returns>
		public static PARAM_ImpinjTestWriteCmd FromBitArray(ref BitArray bit_array
		                                                    , ref int cursor
		                                                    , int length)
		{
			// When no bits remain, the method returns null and does not move the cursor.
			if (cursor >= length)
			{
				return null;
			}


			int tmpLen;
			// backup lets a non-matching parameter be rejected with the cursor restored, so the
			// caller can try another decoder at the same spot.
			int backup = cursor;
			ArrayList copyOfCustomParameters = new ArrayList();
			object temp = null;


			PARAM_ImpinjTestWriteCmd result = new PARAM_ImpinjTestWriteCmd();
			// Only the TLV form is decoded; a set first bit returns null before the cursor has
			// moved.
			result.tvCoding = bit_array[cursor];
			if (result.tvCoding)
			{
				return null;
			}
			cursor += 6;

			// A different 10-bit type rewinds the cursor to backup and returns null instead of
			// throwing.
			if (Util.CalculateVal(ref bit_array, ref cursor, 10) != result.TypeID)
			{
				cursor = backup;
				return null;
			}

			result.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);

			// End of this parameter in bits; with backup 0 and a length of 23, parsing stops at
			// bit 184. Each field read is checked against both this limit and length, and an
			// overrun throws instead of returning a partial object.
			int stopParsingAt = backup + result.length*8;

			UInt32 vendorId =  (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
			UInt32 paramSubtype =  (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
			// Custom parameters share one type number, so the vendor identifier and the subtype
			// must both match before any field is read.
			if (result.VendorIdentifier != vendorId
			    || result.ParameterSubtype != paramSubtype)
				{
					cursor = backup;
					return null;
				}

				if (cursor > length || cursor > stopParsingAt)
				{
					throw new Exception("Input data is not a complete LLRP message");
				}
			tmpLen = result.MemorySpace_len;
			// The 8-bit value is cast to the enum; the cast does not throw, so a number with no
			// named member is kept as a raw enum value.
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref temp, typeof(UInt32), tmpLen);
			result.MemorySpace = (ENUM_ImpinjTestMemorySpace)(UInt32)temp;

						if (cursor > length || cursor > stopParsingAt)
			{
				throw new Exception("Input data is not a complete LLRP message");
			}
			tmpLen = 32;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref temp, typeof(UInt32), tmpLen);
			result.Address = (UInt32)temp;

						if (cursor > length || cursor > stopParsingAt)
			{
				throw new Exception("Input data is not a complete LLRP message");
			}
			// The length read here is passed as the size of Data, matching the 16-bit count that
			// both writers put ahead of the words.
			tmpLen = Util.DetermineFieldLength(ref bit_array, ref cursor);
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref temp, typeof(Org.LLRP.LTK.LLRPV1.DataType.UInt16Array), tmpLen);
			result.Data = (Org.LLRP.LTK.LLRPV1.DataType.UInt16Array)temp;

						//decode all Parameters
			while (cursor < stopParsingAt)
			{
				int decodeStart = cursor;
				ICustom_Parameter par =
					CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
				if (par != null && cursor <= stopParsingAt)
				{
					if (!result.AddCustomParameter(par))
					{
						cursor = decodeStart;
						break;
					}
				}
				else
				{
					break;
				}
			}

			// The cursor is left after the last accepted nested parameter, which can fall short of
			// stopParsingAt.
			return result;
			
		}
		
		/// <summary>
		/// Convert this parameter instance to a String
		/// </summary>
		public override String ToString()
		{
			int i;
									
			String str;
			// The output uses the EvreviaInt element names and the value formats that FromXmlNode
			// parses back.
			str  = "<EvreviaInt:ImpinjTestWriteCmd";
			str += "\r\n";
			str += String.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			str += String.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
			str += "\r\n";
			if (this.MemorySpace!= null)
			{
				str += "  <EvreviaInt:MemorySpace>" +MemorySpace.ToString()+ "</EvreviaInt:MemorySpace>";
				str += "\r\n";
			}

			if (this.Address!= null)
			{
				// Address is printed as u32 in hex, the format FromXmlNode parses.
				str += "  <EvreviaInt:Address>" + Util.ConvertValueTypeToString(this.Address,"u32", "Hex") + "</EvreviaInt:Address>";
				str += "\r\n";
			}

			if (this.Data!= null)
			{
				str += "  <EvreviaInt:Data>" + Util.ConvertArrayTypeToString(this.Data,"u16v", "Hex") + "</EvreviaInt:Data>";
				str += "\r\n";
			}

			if (this.Custom!= null)
			{
				int num = this.Custom.Length;
				for (i = 0;i < num;i++)
				{
					// Each nested parameter's own XML is indented under this element.
					str += Util.Indent(Custom[i].ToString());
				}
			}

			str += "</EvreviaInt:ImpinjTestWriteCmd>";
			str += "\r\n";
			return str;
		}
		
				public static PARAM_ImpinjTestWriteCmd FromXmlNode(XmlNode node)
		{
			ArrayList reUsedNodes = new ArrayList();
						
			String val;
			
			// set up namespace manager for Xpath processing
			XmlNamespaceManager nsMngr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			// prefix "" -> default for this application
			nsMngr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsMngr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsMngr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			PARAM_ImpinjTestWriteCmd tmp = new PARAM_ImpinjTestWriteCmd();
			
			
			val = XmlUtil.GetNodeValue(node, "MemorySpace");
			// Enum.Parse accepts a member name or a number and throws on other text, which stops
			// the whole parse.
			tmp.MemorySpace = (ENUM_ImpinjTestMemorySpace)Enum.Parse(typeof(ENUM_ImpinjTestMemorySpace), val);

			val = XmlUtil.GetNodeValue(node, "Address");
			tmp.Address = (UInt32) Util.ParseValueTypeFromString(val, "u32", "Hex");

			val = XmlUtil.GetNodeValue(node, "Data");
			// Data is read as a hex u16v list, the same form ToString prints.
			tmp.Data = (Org.LLRP.LTK.LLRPV1.DataType.UInt16Array) Util.ParseArrayTypeFromString(val, "u16v", "Hex");
						
			string[] unMatchingNodeNames = new string[]{};
						
			// reUsedNodes records each node already accepted, so a node listed twice is added only
			// once. Nodes that fail to decode or that AddCustomParameter rejects are dropped
			// without error.
			System.Collections.ArrayList encByRefs = XmlUtil.GetXmlNodeCustomChildren(node, unMatchingNodeNames, nsMngr);
			if (encByRefs != null)
			{
				for (int j = 0;j < encByRefs.Count; j++)
				{
					if (!reUsedNodes.Contains(encByRefs[j]))
					{
						ICustom_Parameter encByRefsNode =		CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)(encByRefs[j]));
						if (encByRefsNode != null)
						{
							if (tmp.AddCustomParameter(encByRefsNode))
							{
								reUsedNodes.Add(encByRefs[j]);
							}
							
						}
						
					}
					
				}
				
			}

			return tmp;
		}
		
	}
}
