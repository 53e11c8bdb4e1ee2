using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
	/// <summary>
	/// Vendor-specific setting carried inside an inventory command. It holds an on/off flag and
	/// nested custom parameters, and round-trips through the binary and XML forms.
	/// </summary>
	public class PARAM_ImpinjHiddenS1Boost : PARAM_Custom 
		, IC1G2InventoryCommand_Custom_Param
		, ICustom_Parameter
	{
		public bool Enable;
		private short Enable_len;
		/// <summary>
		/// Count of pad bits that follow the one-bit Enable flag, so the flag fills a whole byte.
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
		/// The vendor identifier and subtype are what FromBitArray matches against. Changing either
		/// stops previously encoded data from decoding as this type.
		/// </summary>
		public PARAM_ImpinjHiddenS1Boost() {
			VendorIdentifier = 0x0000651aU;
			ParameterSubtype = 0x000003ffU;
		}

		/// <summary>
		/// Only children marked for this parameter, or a plain PARAM_Custom of exactly that type
		/// (not a subclass), are accepted. A false return lets the decoder rewind and leave the
		/// bytes to the enclosing parameter.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if(param is IImpinjHiddenS1Boost_Custom_Param)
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
		/// Appends the full parameter and then back-fills the 16-bit length field. With no children
		/// the size is 6+10+16+32+32+1+7 = 104 bits, so the length is 13.
		/// </summary>
		public override void AppendToBitArray(Org.LLRP.LTK.LLRPV1.DataType.AutoGrowingBitArray bArr) {
			// The start offset is kept so the length can be computed and patched in after the
			// children are written.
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
                // The length is not known yet; these 16 bits are overwritten at the end.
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
            // Pads the flag out to a full byte so the children start byte-aligned and the length
            // divides evenly by 8.
            bArr.Length+=7; //reserved
			if (this.Custom != null) {
				for (int i = 0; i < this.Custom.Length; i++) {
					((IParameter)Custom[i]).AppendToBitArray(bArr);
				}
			}

            if (!tvCoding)
            {
                // The length is in bytes and counts everything from the start of this parameter,
                // including its header and any children.
                BitArray temp = Util.ConvertIntToBitArray((UInt32)(bArr.Length - bit_array_len_total) / 8, 16);
                for (int i = 0; i < temp.Length; i++)
                {
                    // The length field sits 16 bits after the start, after the 6 reserved bits and
                    // the 10-bit type.
                    bArr[bit_array_len_total + 16 + i] = temp[i];
                }

            }
		}

		/// <summary>
		/// Same layout as AppendToBitArray, but writes into a preallocated array at the cursor. The
		/// array must be large enough for the whole parameter and its children.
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
                // Back-fills the byte length at prev_cursor+16, once the cursor has passed every
                // child.
                Util.ConvertIntToBitArray((UInt32)(cursor - prev_cursor) / 8, 16).CopyTo(bit_array, prev_cursor + 16);
            }
		}

		/// <summary>
		/// Returns null, with the cursor back at its starting value, when the data at the cursor is
		/// not this parameter. The caller can then try another decoder.
		/// </summary>
		public static PARAM_ImpinjHiddenS1Boost FromBitArray(ref BitArray bit_array, ref int cursor, int length) {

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

			PARAM_ImpinjHiddenS1Boost obj = new PARAM_ImpinjHiddenS1Boost();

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
			// Upper bound for nested decoding. For example, a length of 13 puts the bound at
			// orig_cursor+104, right after the pad bits.
			int custom_param_final_bit = orig_cursor + (obj.length * 8);	/* to avoid reading more than the length of this parameter says exists, if the values of the contained parameters are messed up */
			UInt32 vendorId = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
			UInt32 subtype = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
			// A type of 1023 only marks a generic custom parameter. The vendor and subtype must
			// also match before this type claims the bytes.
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

			// Skips the pad bits, mirroring the encoder.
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
                    // A child this parameter does not accept is left for the enclosing parameter
                    // to decode.
                    if (!obj.AddCustomParameter(o))
                    {
                        cursor = pos; /* push cursor back so it can be decoded again elsewhere */
                        break;
                    }
                }
                else
                {
                    cursor = pos;
                    break;
                }

		    }

            return obj;


		}


		public override String ToString() {
			string str = "<EvreviaInt:ImpinjHiddenS1Boost";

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
			str += "</EvreviaInt:ImpinjHiddenS1Boost>";
			str += "\r\n";
			return str;
		}

		/// <summary>
		/// Builds the parameter from XML. The Enable child is parsed as a one-bit unsigned value.
		/// </summary>
		public static PARAM_ImpinjHiddenS1Boost FromXmlNode(XmlNode node) {
			ArrayList nodesParsedList = new ArrayList();
			string nodeValue;
			XmlNamespaceManager nm = new XmlNamespaceManager(node.OwnerDocument.NameTable);
			nm.AddNamespace("","http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nm.AddNamespace("llrp","http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
			nm.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

			object o;
			PARAM_ImpinjHiddenS1Boost newParam = new PARAM_ImpinjHiddenS1Boost();

			nodeValue = XmlUtil.GetNodeValue(node, "Enable");
            o = Util.ParseValueTypeFromString(nodeValue, "u1", "");
			newParam.Enable = (bool) o;


			// fetch the child custom parameters, if any
			string[] childNames = {};
			ArrayList customChildren = XmlUtil.GetXmlNodeCustomChildren(node, childNames, nm);
			if (customChildren != null) {
			for (int i = 0; i < customChildren.Count; i++) {
					// Tracks which nodes were accepted, so a node is never added twice.
					if(!nodesParsedList.Contains(customChildren[i])) {
						ICustom_Parameter o2 = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customChildren[i]);
						if(o2 != null)
						{
							// Nodes that are rejected here are simply not added to this parameter.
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
