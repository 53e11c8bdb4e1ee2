using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
	/// <summary>
	/// Vendor-specific inventory-command setting holding an on/off flag and nested custom
	/// parameters. It shares its layout with the other settings here, under its own subtype.
	/// </summary>
	public class PARAM_ImpinjTagNak : PARAM_Custom 
		, IC1G2InventoryCommand_Custom_Param
		, ICustom_Parameter
	{
		public bool Enable;
		private short Enable_len;
		/// <summary>
		/// Seven pad bits follow the one-bit flag.
		/// </summary>
		private const UInt16 param_reserved_len3 = 7;

		public UInt32 VENDOR_ID 
		{
			get { return this.VendorIdentifier; }
		}

		public UInt32 SUB_TYPE 
		{
			get { return this.ParameterSubtype; }
		}

        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		/// <summary>
		/// This vendor identifier and subtype are the key FromBitArray matches on. Both must stay
		/// stable for encoded data to decode.
		/// </summary>
		public PARAM_ImpinjTagNak() {
			VendorIdentifier = 0x0000651aU;
			ParameterSubtype = 0x00000401U;
		}

		/// <summary>
		/// Accepts only children marked for this parameter, or an exact PARAM_Custom. Returning
		/// false tells the decoder to rewind and stop.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if(param is IImpinjTagNak_Custom_Param)
			{
			    this.Custom.Add(param);
                return true;
			}
			if(param.GetType() == typeof(PARAM_Custom))
			{
			    this.Custom.Add(param);
                return true;
			}
            return false;
		}

		/// <summary>
		/// Encodes the parameter and then fills in the byte length. An empty Custom list gives 104
		/// bits, so the length is 13.
		/// </summary>
		public override void AppendToBitArray(Org.LLRP.LTK.LLRPV1.DataType.AutoGrowingBitArray bArr) {
			int bit_array_len_total = bArr.Length;
            if (tvCoding == true)
            {
                int count = bArr.Length;
                bArr.Length++;
                bArr[count] = true;
                Util.AppendIntToBitArray((UInt32)this.typeID, 7, bArr);
            }
            else
            {
                bArr.Length+=6;
                Util.AppendIntToBitArray((UInt32)this.typeID, 10, bArr);
                // Reserved for the byte length, which is patched once the size is known.
                bArr.Length+=16;    /* reserve for the length words */
            }
			Util.AppendIntToBitArray((UInt32)this.VendorIdentifier, 32, bArr); 
			Util.AppendIntToBitArray((UInt32)this.ParameterSubtype, 32, bArr); 
			if (this.Enable != null) {
				try
				{
                    Util.AppendObjToBitArray((object)this.Enable, this.Enable_len, bArr);
				}
				catch
				{
				}
			}
            // Pads to a byte boundary so the length in bytes is exact.
            bArr.Length+=7; //reserved
			if (this.Custom != null) {
				for (int i = 0; i < this.Custom.Length; i++) {
					((IParameter)Custom[i]).AppendToBitArray(bArr);
				}
			}

            if (!tvCoding)
            {
                // Bits written since the start, divided by 8. This includes the 32-bit header.
                BitArray temp = Util.ConvertIntToBitArray((UInt32)(bArr.Length - bit_array_len_total) / 8, 16);
                for (int i = 0; i < temp.Length; i++)
                {
                    bArr[bit_array_len_total + 16 + i] = temp[i];
                }

            }
		}

		/// <summary>
		/// Writes into a preallocated array. Its length must cover this parameter and all of its
		/// children.
		/// </summary>
		public override void ToBitArray(ref bool[] bit_array, ref int cursor) {
			int prev_cursor = cursor;

            if (tvCoding == true)
            {
                bit_array[cursor] = true;
                cursor += 1;
                Util.ConvertIntToBitArray((UInt32)this.typeID, 7).CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                cursor += 6;
                Util.ConvertIntToBitArray((UInt32)this.typeID, 10).CopyTo(bit_array, cursor);
                cursor += 10;
                cursor += 16;       /* Place holder for length */
            }
			Util.ConvertIntToBitArray((UInt32)this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
			cursor += 32; 
			Util.ConvertIntToBitArray((UInt32)this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
			cursor += 32; 
			if (this.Enable != null) {
				try
				{
					BitArray temp = Util.ConvertObjToBitArray((object)this.Enable, this.Enable_len);
					temp.CopyTo(bit_array, cursor);
	                cursor += temp.Length;
				}
				catch
				{
				}
			}
			cursor += 7;    /* reserved */
			if (this.Custom != null) {
				for (int i = 0; i < this.Custom.Length; i++) {
					((IParameter)Custom[i]).ToBitArray(ref bit_array, ref cursor);
				}
			}

            if (!tvCoding)
            {
                // Patches the byte length 16 bits after the start of the parameter.
                Util.ConvertIntToBitArray((UInt32)(cursor - prev_cursor) / 8, 16).CopyTo(bit_array, prev_cursor + 16);
            }
		}

		/// <summary>
		/// Returns null without consuming input when the data is not this parameter. The caller
		/// then falls back to other decoders.
		/// </summary>
		public static PARAM_ImpinjTagNak FromBitArray(ref BitArray bit_array, ref int cursor, int length) {

			// There isn't enough data for at least a custom parameter header.
			// There could also be custom parameters we don't understand that are present after this one.
			if(cursor >= length)
			{
				return null;
			}

			object val = null;
			int expected_bytes = 1;
			ArrayList tmpList = new ArrayList();
			int orig_cursor = cursor;		/* saved for resetting in case we can't deserialize this custom parameter after all */

			PARAM_ImpinjTagNak obj = new PARAM_ImpinjTagNak();

            obj.tvCoding = bit_array[cursor];
            if (obj.tvCoding == true)
            {
                // A custom parameter is never TV-encoded.  Have the complex message return a "not recognized"
                //  parameter, if applicable.
                return null;
            }
            cursor += 6; /* skip over reserved */


			// Skip past the param_type, which is 1023 (or maybe we weren't even pointed at a parameter).  If not, clean up and have the complex message return a "not recognized"
			//  parameter, if applicable.
			if ((UInt32)Util.CalculateVal(ref bit_array, ref cursor, 10) != obj.TypeID) {
				cursor = orig_cursor;
                return null;
			}

			// Decode the custom parameter (at least enough to try to match the vendor and subtype values)
			obj.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
			// Nested decoding must not pass this bit. For example, a length of 13 ends at
			// orig_cursor+104.
			int custom_param_final_bit = orig_cursor + (obj.length * 8);	/* to avoid reading more than the length of this parameter says exists, if the values of the contained parameters are messed up */
			UInt32 vendorId = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
			UInt32 subtype = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
			// Type 1023 alone is ambiguous, so the vendor and subtype confirm the match.
			if ((obj.VendorIdentifier != vendorId) || (obj.ParameterSubtype != subtype))
			{
				cursor = orig_cursor;
                return null;
			}

			// This should never happen unless the input data was broken
			if ((cursor > length) || (cursor > custom_param_final_bit))
			{
				throw new Exception("Input data is not a complete LLRP message");
			}

			expected_bytes = 1;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref val, typeof(bool), expected_bytes);
			obj.Enable = (bool)val;

			// Skips the pad bits written after Enable.
			cursor += 7; /* reserved */

			// If we get here, we're still decoding the parameter and expect to be able to decode all of these instances of other custom parameters.
		    while (cursor < custom_param_final_bit) /* ending cursor for this Custom */
		    {
			    int pos = cursor;
                ICustom_Parameter o = CustomParamDecodeFactory.DecodeCustomParameter( ref bit_array, ref cursor, length);
                if (o != null)
                {
                    if (cursor > custom_param_final_bit)
                    {
                        // We most likely don't know the length of the generic custom parameter.  Ignore it; it'll be part of the
                        // "skipped data" portion of decoding.
                        break;
                    }			
                    // A rejected child is rewound and left for an outer parameter.
                    if (!obj.AddCustomParameter(o))
                    {
                        cursor = pos; /* push cursor back so it can be decoded again elsewhere */
                        break;
                    }
                }
                else
                    break;

		    }

            return obj;


		}


		public override String ToString() {
			string str = "<EvreviaInt:ImpinjTagNak";

			str += "\r\n";
			str += String.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			str += String.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			str += String.Format("    xsi:schemaLocation=\"{0} {1}\"",
					"http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";

			str += "\r\n";
			if (this.Enable != null) {
				str += "  <EvreviaInt:Enable>" + Util.ConvertValueTypeToString(this.Enable, "u1", "") + 
						"</EvreviaInt:Enable>";
				str += "\r\n";
			}

			if (this.Custom != null) {
				for (int i = 0; i < this.Custom.Length; i++) {
					str += Util.Indent(this.Custom[i].ToString());
				}
			}
			str += "</EvreviaInt:ImpinjTagNak>";
			str += "\r\n";
			return str;
		}

		/// <summary>
		/// Reads Enable as a one-bit value, then attaches each custom child node that this
		/// parameter accepts.
		/// </summary>
		public static PARAM_ImpinjTagNak FromXmlNode(XmlNode node) {
			ArrayList nodesParsedList = new ArrayList();
			string nodeValue;
			XmlNamespaceManager nm = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nm.AddNamespace("","http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nm.AddNamespace("llrp","http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nm.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

			object o;
			PARAM_ImpinjTagNak newParam = new PARAM_ImpinjTagNak();

			nodeValue = XmlUtil.GetNodeValue(node, "Enable");
            o = Util.ParseValueTypeFromString(nodeValue, "u1", "");
			newParam.Enable = (bool) o;


			// fetch the child custom parameters, if any
			string[] childNames = {};
			ArrayList customChildren = XmlUtil.GetXmlNodeCustomChildren(node, childNames, nm);
			if (customChildren != null) {
			for (int i = 0; i < customChildren.Count; i++) {
					// Each node is added at most once.
					if(!nodesParsedList.Contains(customChildren[i])) {
						ICustom_Parameter o2 = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customChildren[i]);
						if(o2 != null)
						{
							if(newParam.AddCustomParameter(o2))
							{
								nodesParsedList.Add(customChildren[i]);
							}
						}
					}
				}
			}
			return newParam;
		}
	}
}
