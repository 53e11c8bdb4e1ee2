/*
 * Encodes and decodes one vendor-specific LLRP custom parameter that carries a one-byte command
 * status, a one-byte data value and any nested custom parameters. AppendToBitArray and ToBitArray
 * write the same layout, and both fill in the byte length only after the children are written.
 * FromBitArray reads that layout back. It returns null and rewinds the cursor when the bits belong
 * to another parameter, so a caller can try other decoders. ToString and FromXmlNode handle the
 * XML form, and both decoders store children only through AddCustomParameter.
 */
using System;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
	/// <summary>
	/// LLRPParameter - Immediate response to CUSTOM(ImpinjForkliftReadCmd)
	/// </summary>
	public class PARAM_ImpinjForkliftReadRsp : PARAM_Custom
	{
		public byte CmdStatus;
		/// <summary>
		/// This is the bit width handed to Util when CmdStatus is encoded. FromBitArray ignores it
		/// and always reads 8 bits.
		/// </summary>
		private short CmdStatus_len;
		public byte Data;
		private short Data_len;
		public uint VENDOR_ID
		{
			get { return VendorIdentifier; }
		}
		public uint SUB_TYPE
		{
			get { return ParameterSubtype; }
		}
		/// <summary>
		/// Holds nested parameters in insertion order. It is readonly and created here, so it is
		/// never null, and each encoder writes its items after Data.
		/// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		/// <summary>
		/// FromBitArray compares incoming bits against this vendor identifier and subtype 1006 to
		/// recognise the parameter.
		/// </summary>
		public PARAM_ImpinjForkliftReadRsp(){VendorIdentifier = 0x0000651A;ParameterSubtype = 1006;}
		/// <summary>
		/// A child is accepted if it implements this parameter's marker interface or if its runtime
		/// type is exactly PARAM_Custom; a subclass of PARAM_Custom fails the second test. Anything
		/// else returns false and is not stored. A null argument fails the first test and then
		/// throws on GetType.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if(param is IImpinjForkliftReadRsp_Custom_Param)
			{
				Custom.Add(param);
				return true;
			}
			if(param.GetType() == typeof(PARAM_Custom))
			{
				Custom.Add(param);
				return true;
			}
			return false;
		}
		public override void AppendToBitArray(AutoGrowingBitArray bArr)
		{
			// This is a bit position, not a byte count, and the length patch at the end is written
			// relative to it.
			int start_byte_count = bArr.Length;
			if (tvCoding)
			{
				int old_len = bArr.Length;
				bArr.Length += 1;
				bArr[old_len] = true;
				Util.AppendIntToBitArray((uint)this.typeID, 7, bArr);
			}
			else
			{
				// In TLV form, 6 reserved bits are left false, then the 10-bit type is written,
				// then 16 placeholder bits are reserved for the length. TV form has a marker bit
				// and a 7-bit type, with no length.
				bArr.Length += 6;
				Util.AppendIntToBitArray((uint)this.typeID, 10, bArr);
				bArr.Length += 16;
			}
			Util.AppendIntToBitArray(VendorIdentifier, 32, bArr);
			Util.AppendIntToBitArray(ParameterSubtype, 32, bArr);
			// Any exception from the helper is swallowed and encoding moves on to the next field.
			try{Util.AppendObjToBitArray(CmdStatus, CmdStatus_len, bArr);}catch{}
			try{Util.AppendObjToBitArray(Data, Data_len, bArr);}catch{}
            if (Custom != null)
            {
				int Custom_count = Custom.Length;
				for (int Custom_c=0; Custom_c<Custom_count; Custom_c++)
				    Custom[Custom_c].AppendToBitArray(bArr);
            }

			// The length is the whole parameter in bytes, header included. Example: if each byte
			// field takes 8 bits and there are no children, 6+10+16+32+32+8+8 = 112 bits gives 14.
			if (!tvCoding)
			{
				BitArray headerBitArr = Util.ConvertIntToBitArray(((uint)(bArr.Length - start_byte_count)) / 8, 16);
				for (int bit_count = 0; bit_count < headerBitArr.Length; bit_count++)
					bArr[(start_byte_count + 16) + bit_count] = headerBitArr[bit_count];
			}
		}

		/// <summary>
		/// Uses the same layout as AppendToBitArray, but writes into a caller-sized bool array and
		/// advances cursor; nothing here grows the array.
		/// </summary>
		public override void ToBitArray(ref bool[] bit_array, ref int cursor)
		{
			int start_byte_idx = cursor;
			if( tvCoding )
			{
			    bit_array[cursor] = true;
			    cursor = cursor + 1;
			    Util.ConvertIntToBitArray((uint)this.typeID, 7).CopyTo(bit_array, cursor);
			    cursor = cursor + 7 ;
			}
			else
			{
			    cursor = cursor + 6 ;
			    Util.ConvertIntToBitArray((uint)this.typeID, 10).CopyTo(bit_array, cursor);
			    cursor = cursor + 10 ;
			    cursor = cursor + 16 ; // length
			}
			Util.ConvertIntToBitArray(VendorIdentifier, 32).CopyTo(bit_array, cursor);
			cursor = cursor + 32;
			Util.ConvertIntToBitArray(ParameterSubtype, 32).CopyTo(bit_array, cursor);
			cursor = cursor + 32;
			try{{BitArray bA = Util.ConvertObjToBitArray(CmdStatus, CmdStatus_len);bA.CopyTo(bit_array, cursor);cursor = cursor + bA.Length;}}catch{}
			try{{BitArray bA = Util.ConvertObjToBitArray(Data, Data_len);bA.CopyTo(bit_array, cursor);cursor = cursor + bA.Length;}}catch{}

            if (Custom != null)
            {
				int Custom_count = Custom.Length;
				for (int Custom_c=0; Custom_c<Custom_count; Custom_c++)
				    Custom[Custom_c].ToBitArray(ref bit_array, ref cursor);
            }
			if (!tvCoding)
			{
			    // Writes the byte count at start_byte_idx + 16, just after the reserved bits and
			    // the type. Integer division drops any bits beyond a whole byte.
			    Util.ConvertIntToBitArray((uint)(cursor - start_byte_idx) / 8, 16).CopyTo(bit_array, start_byte_idx + 16);
			}
		}
		static public PARAM_ImpinjForkliftReadRsp FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
            if (cursor >= length)
				return null;
            int field_length = 0;
            int paraStart = cursor;
            object val;
			PARAM_ImpinjForkliftReadRsp tmpInst = new PARAM_ImpinjForkliftReadRsp();
			// The first bit separates TV from TLV. Only TLV is accepted, and this null leaves
			// cursor unmoved.
			tmpInst.tvCoding = bit_array[cursor];
			if( tmpInst.tvCoding )
				return null;  // param is encoded in tv so it cannot be ImpinjForkliftReadRsp
			cursor = cursor + 6;
			// A different type number rewinds cursor to paraStart so the caller can try another
			// decoder.
			if(((uint)Util.CalculateVal(ref bit_array, ref cursor, 10)) != tmpInst.TypeID)
			{
				cursor = paraStart;
				return null;
			}
			tmpInst.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
			// paraEnd is measured in bits, so a length of 14 gives paraStart + 112.
			int paraEnd = paraStart + (tmpInst.length * 8);
			uint valVendorIdentifier = ((uint)Util.CalculateVal(ref bit_array, ref cursor, 32));
			uint valParameterSubtype = ((uint)Util.CalculateVal(ref bit_array, ref cursor, 32));
			if (tmpInst.VendorIdentifier != valVendorIdentifier || tmpInst.ParameterSubtype != valParameterSubtype)
			{
				cursor = paraStart;
				return null;
			}
			// Running past the buffer or the declared length before a field throws instead of
			// returning null.
			if(cursor > length || cursor > paraEnd) {throw new Exception("Input data is not a complete LLRP message");}
			field_length = 8;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out val, typeof(byte), field_length);
			 tmpInst.CmdStatus = (byte)val; 
			if(cursor > length || cursor > paraEnd) {throw new Exception("Input data is not a complete LLRP message");}
			field_length = 8;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out val, typeof(byte), field_length);
			 tmpInst.Data = (byte)val; 

            // The bits left before paraEnd are taken as nested custom parameters. One that decodes
            // but is refused rewinds the cursor and ends the loop. A null result also rewinds the
            // cursor and ends the loop.
            while (cursor < paraEnd)
            {
                int custStart = cursor;
                ICustom_Parameter val_custom = CustomParamDecodeFactory.DecodeCustomParameter(
                    ref bit_array, ref cursor, length);
                // A child that decodes but ends past paraEnd is not added and cursor stays after
                // it. The loop then stops because cursor is no longer below paraEnd.
                if (val_custom == null || (cursor <= paraEnd &&
                    tmpInst.AddCustomParameter(val_custom) == false))
                {
                    cursor = custStart;
                    break;
                }
            }

			return tmpInst;
		}

		/// <summary>
		/// Renders XML in the EvreviaInt namespace; Data is written in hex and CmdStatus in decimal.
		/// </summary>
		public override string ToString()
		{
			int Custom_count = 0;
			string s = "<EvreviaInt:ImpinjForkliftReadRsp";
			s = s + "\r\n";
			s = s + string.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			s = s + string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			s = s + string.Format("    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n");
			s = s + string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
			s = s + "\r\n";
			s = s + "  <EvreviaInt:CmdStatus>" + Util.ConvertValueTypeToString(CmdStatus, "u8", "") + "</EvreviaInt:CmdStatus>";//byte
			s = s + "\r\n";
			s = s + "  <EvreviaInt:Data>" + Util.ConvertValueTypeToString(Data, "u8", "Hex") + "</EvreviaInt:Data>";//byte
			s = s + "\r\n";
            if (Custom != null)
            {
				Custom_count = Custom.Length;
				// Each child renders its own XML, which Util.Indent shifts before it is appended
				// inside this element.
				for (int Custom_c=0; Custom_c<Custom_count; Custom_c++)
					s = s + Util.Indent(Custom[Custom_c].ToString());
            }
			s = s + "</EvreviaInt:ImpinjForkliftReadRsp>";
			s = s + "\r\n";
			return s;
		}

public static PARAM_ImpinjForkliftReadRsp FromXmlNode(XmlNode node)
{
    System.Collections.ArrayList aListElems = new System.Collections.ArrayList();
    string value;

	// node.OwnerDocument must be non-null. The empty and llrp prefixes map to the core schema, and
	// EvreviaInt maps to its own schema.
	XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
	ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
	ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
	ns.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

	PARAM_ImpinjForkliftReadRsp prm = new PARAM_ImpinjForkliftReadRsp();
	value = XmlUtil.GetNodeValue(node, "CmdStatus");
	prm.CmdStatus = (byte)Util.ParseValueTypeFromString(value, "u8", "");
	value = XmlUtil.GetNodeValue(node, "Data");
	// Data is parsed as hex and CmdStatus as plain decimal, the same formats ToString writes.
	prm.Data = (byte)Util.ParseValueTypeFromString(value, "u8", "Hex");
	string[] Custom_tags = {};
	ArrayList Custom_nodeList = XmlUtil.GetXmlNodeCustomChildren(node, Custom_tags, ns);
	if (Custom_nodeList != null)
	{
		// aListElems records nodes already accepted, so a node listed twice is decoded once. Nodes
		// that fail to decode or are refused are dropped without error.
		for (int i = 0; i < Custom_nodeList.Count; i++)
			if (!aListElems.Contains(Custom_nodeList[i]))
			{
				ICustom_Parameter val_child;
				val_child = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)Custom_nodeList[i]);
				if (val_child != null && prm.AddCustomParameter(val_child))
				{
					aListElems.Add(Custom_nodeList[i]);
				}
			}
	}
	return prm;
}
	}
}
