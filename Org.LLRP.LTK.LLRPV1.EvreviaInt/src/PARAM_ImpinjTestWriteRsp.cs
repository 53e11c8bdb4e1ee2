/*
 * Holds a custom LLRP parameter with two 8-bit status values and any nested custom parameters, and
 * converts it between objects, LLRP binary and XML text. Both binary writers emit the header,
 * vendor identifier, subtype, RspStatus, NtfStatus and then each nested parameter, and finish by
 * patching the byte length into the header. FromBitArray reads the same order back, but only after
 * the type, vendor identifier and subtype all match. ToString and FromXmlNode write and read the
 * two statuses as u8 text under the elements RspStatus and NtfStatus. Every decoding path adds
 * nested parameters through AddCustomParameter.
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
	public class PARAM_ImpinjTestWriteRsp : PARAM_Custom
	{
		public byte RspStatus ;
		private short RspStatus_len ;
		public byte NtfStatus ;
		private short NtfStatus_len ;
		public uint VENDOR_ID
		{
			get { return this.VendorIdentifier; }
		}
		public uint SUB_TYPE
		{
			get { return this.ParameterSubtype; }
		}
		/// <summary>
		/// Nested custom parameters in encoding and printing order; only AddCustomParameter adds to
		/// it.
		/// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		
		/// <summary>
		/// Sets the identity that FromBitArray insists on; only the subtype differs from the
		/// matching command parameter.
		/// </summary>
		public PARAM_ImpinjTestWriteRsp()
		{
			VendorIdentifier = 25882;
			ParameterSubtype = 1003;
		}

		/// <summary>
		/// Accepts an IImpinjTestWriteRsp_Custom_Param, or an object whose exact type is
		/// PARAM_Custom, and returns false without adding anything else. A null argument throws
		/// NullReferenceException at param.GetType().
		/// </summary>
		public Boolean AddCustomParameter(ICustom_Parameter param)
		{
			if ((param) is IImpinjTestWriteRsp_Custom_Param)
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
			// The starting bit index is kept so the length can be computed from it and written
			// back at nLen + 16.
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
				// Reserves the 6 reserved bits, writes the 10-bit type and holds 16 bits open for
				// the length.
				bArr.Length += 6;
				Util.AppendIntToBitArray(this.TypeID, 10, bArr);
				// Push the length back, we'll fill it in at the end.
				bArr.Length += 16;
			}

			Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);
			Util.AppendIntToBitArray(this.ParameterSubtype, 32, bArr);

			if (this.RspStatus != null)
			{
				try
				{
					Util.AppendObjToBitArray(this.RspStatus, this.RspStatus_len, bArr);
				}
				catch {}
			}

			if (this.NtfStatus != null)
			{
				try
				{
					Util.AppendObjToBitArray(this.NtfStatus, this.NtfStatus_len, bArr);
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
				// Whole-byte length of this parameter with its nested parameters: 96 bits from
				// nLen gives 12. The 16-bit result overwrites the space reserved after the type.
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

			// nStart is the base for both the length and the position it is written to.
			int nStart = cursor;

			if (this.tvCoding)
			{
				// TV form: a marker bit and a 7-bit type, and no length afterwards.
				bit_array[cursor] = true;
				cursor = cursor +1;
				Util.ConvertIntToBitArray(this.TypeID, 7).CopyTo(bit_array, cursor);
				cursor = cursor + 7;
			}
			else
			{
				// Moves past the 6 reserved bits, then past the type and the length slot, which is
				// filled at the end.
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

			if (this.RspStatus!= null)
			{
				try
				{
					BitArray bitArray_RspStatus = Util.ConvertObjToBitArray(this.RspStatus, RspStatus_len);
					bitArray_RspStatus.CopyTo(bit_array, cursor);
					cursor = cursor + bitArray_RspStatus.Length;
				}
				catch {}
			}
			if (this.NtfStatus!= null)
			{
				try
				{
					BitArray bitArray_NtfStatus = Util.ConvertObjToBitArray(this.NtfStatus, NtfStatus_len);
					bitArray_NtfStatus.CopyTo(bit_array, cursor);
					cursor = cursor + bitArray_NtfStatus.Length;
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
				// Byte count from nStart to the cursor, written into the 16 bits after the type;
				// the caller's Boolean[] must be large enough for the whole parameter.
				bLength = Util.ConvertIntToBitArray((UInt32) (cursor - nStart)/8, 16);
				bLength.CopyTo(bit_array, nStart + 16);
			}
		}

		/// <summary>
		/// Static method to create an instance of PARAM_ImpinjTestWriteRsp from shared bit zone
		/// </summary>
		/// <param name="bit_array">
		/// bit zone
		/// </param>
		/// <param name="cursor">
		/// index of start pos
		/// </param>
		/// <returns>
		/// PARAM_ImpinjTestWriteRsp
		/// </returns>
		public static PARAM_ImpinjTestWriteRsp FromBitArray(ref BitArray bit_array
		                                                    , ref int cursor
		                                                    , int length)
		{
			// Returns null with the cursor untouched when the input is used up.
			if (cursor >= length)
			{
				return null;
			}


			int tmpLen;
			// Restoring backup on a mismatch leaves the input as it was for the next decoder the
			// caller tries.
			int backup = cursor;
			ArrayList copyOfCustomParameters = new ArrayList();
			object temp = null;


			PARAM_ImpinjTestWriteRsp result = new PARAM_ImpinjTestWriteRsp();
			// A set first bit means TV encoding, which this parameter does not use, so the method
			// returns null before reading further.
			result.tvCoding = bit_array[cursor];
			if (result.tvCoding)
			{
				return null;
			}
			cursor += 6;

			if (Util.CalculateVal(ref bit_array, ref cursor, 10) != result.TypeID)
			{
				cursor = backup;
				return null;
			}

			result.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);

			// Last bit of this parameter: backup plus the header's byte length times 8, so a
			// length of 12 from bit 0 stops at 96.
			int stopParsingAt = backup + result.length*8;

			UInt32 vendorId =  (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
			UInt32 paramSubtype =  (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
			// Vendor identifier and subtype must both match; otherwise the cursor is rewound and
			// the method returns null rather than throwing.
			if (result.VendorIdentifier != vendorId
			    || result.ParameterSubtype != paramSubtype)
				{
					cursor = backup;
					return null;
				}

				// From here on, running past the input or past stopParsingAt throws, because the
				// header has already claimed this parameter.
				if (cursor > length || cursor > stopParsingAt)
				{
					throw new Exception("Input data is not a complete LLRP message");
				}
			// Both statuses are read as fixed 8-bit values.
			tmpLen = 8;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref temp, typeof(byte), tmpLen);
			result.RspStatus = (byte)temp;

						if (cursor > length || cursor > stopParsingAt)
			{
				throw new Exception("Input data is not a complete LLRP message");
			}
			tmpLen = 8;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref temp, typeof(byte), tmpLen);
			result.NtfStatus = (byte)temp;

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

			// The cursor sits after the last accepted nested parameter and can be short of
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
			str  = "<EvreviaInt:ImpinjTestWriteRsp";
			str += "\r\n";
			str += String.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			str += String.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
			str += "\r\n";
			if (this.RspStatus!= null)
			{
				// Both statuses are written as u8 with an empty format string, the same arguments
				// FromXmlNode passes when parsing.
				str += "  <EvreviaInt:RspStatus>" + Util.ConvertValueTypeToString(this.RspStatus, "u8", "") + "</EvreviaInt:RspStatus>";
				str += "\r\n";
			}

			if (this.NtfStatus!= null)
			{
				str += "  <EvreviaInt:NtfStatus>" + Util.ConvertValueTypeToString(this.NtfStatus, "u8", "") + "</EvreviaInt:NtfStatus>";
				str += "\r\n";
			}

			if (this.Custom!= null)
			{
				int num = this.Custom.Length;
				for (i = 0;i < num;i++)
				{
					// Nested parameters print their own XML, indented one level under this
					// element.
					str += Util.Indent(Custom[i].ToString());
				}
			}

			str += "</EvreviaInt:ImpinjTestWriteRsp>";
			str += "\r\n";
			return str;
		}
		
				public static PARAM_ImpinjTestWriteRsp FromXmlNode(XmlNode node)
		{
			ArrayList reUsedNodes = new ArrayList();
						
			String val;
			
			// set up namespace manager for Xpath processing
			XmlNamespaceManager nsMngr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			// prefix "" -> default for this application
			nsMngr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsMngr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nsMngr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			PARAM_ImpinjTestWriteRsp tmp = new PARAM_ImpinjTestWriteRsp();
			
			
			val = XmlUtil.GetNodeValue(node, "RspStatus");
			// Each status is parsed from the child element of the same name.
			tmp.RspStatus = (byte) Util.ParseValueTypeFromString(val, "u8", "");

			val = XmlUtil.GetNodeValue(node, "NtfStatus");
			tmp.NtfStatus = (byte) Util.ParseValueTypeFromString(val, "u8", "");
						
			string[] unMatchingNodeNames = new string[]{};
						
			// A node already in reUsedNodes is skipped, so a node listed twice is added once.
			// Nodes the factory cannot decode, or that AddCustomParameter rejects, are ignored.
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
