/*
 * Builds, parses and prints a vendor-specific LLRP custom parameter that holds a one-byte Address,
 * a one-byte Data value and optional nested custom parameters. The two binary writers share one
 * layout and fill in the byte length after the children are written. FromBitArray checks the type,
 * then the vendor, then the subtype, and rewinds the cursor on any mismatch so other decoders can
 * try the same bits. ToString and FromXmlNode use hex text for both bytes, and every decoded child
 * passes through AddCustomParameter before it is kept.
 */
using System;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1.DataType;
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
	/// <summary>
	/// LLRPParameter - CUSTOM(ImpinjForkliftWriteCmd)
	/// </summary>
	public class PARAM_ImpinjForkliftWriteCmd : PARAM_Custom
	{
		public byte Address;
		/// <summary>
		/// This is the width given to Util when Address is encoded. Decoding ignores it and reads 8
		/// bits.
		/// </summary>
		private short Address_len;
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
		/// Holds nested parameters in insertion order. It is readonly and set here, so it is never
		/// null, and both encoders write its items after Data.
		/// </summary>
		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		/// <summary>
		/// Subtype 1007, together with this vendor identifier, is what FromBitArray requires before
		/// it reads any field.
		/// </summary>
		public PARAM_ImpinjForkliftWriteCmd(){VendorIdentifier = 0x0000651A;ParameterSubtype = 1007;}
		/// <summary>
		/// A child is kept if it implements this parameter's marker interface or if its runtime
		/// type is exactly PARAM_Custom. Other types, subclasses of PARAM_Custom included, return
		/// false unstored. A null argument throws on GetType.
		/// </summary>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			if(param is IImpinjForkliftWriteCmd_Custom_Param)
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
			// This is a bit offset, and the length is patched 16 bits after it.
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
				// Six reserved zero bits, a 10-bit type and a 16-bit length placeholder come first
				// in TLV form; TV form has only a marker bit and a 7-bit type.
				bArr.Length += 6;
				Util.AppendIntToBitArray((uint)this.typeID, 10, bArr);
				bArr.Length += 16;
			}
			Util.AppendIntToBitArray(VendorIdentifier, 32, bArr);
			Util.AppendIntToBitArray(ParameterSubtype, 32, bArr);
			// If the helper throws, the field is skipped silently and encoding continues.
			try{Util.AppendObjToBitArray(Address, Address_len, bArr);}catch{}
			try{Util.AppendObjToBitArray(Data, Data_len, bArr);}catch{}
            if (Custom != null)
            {
				int Custom_count = Custom.Length;
				for (int Custom_c=0; Custom_c<Custom_count; Custom_c++)
				    Custom[Custom_c].AppendToBitArray(bArr);
            }

			// Example: with 8 bits per byte field and no children, the header and fields total 112
			// bits, so 14 is stored as the byte length.
			if (!tvCoding)
			{
				BitArray headerBitArr = Util.ConvertIntToBitArray(((uint)(bArr.Length - start_byte_count)) / 8, 16);
				for (int bit_count = 0; bit_count < headerBitArr.Length; bit_count++)
					bArr[(start_byte_count + 16) + bit_count] = headerBitArr[bit_count];
			}
		}

		/// <summary>
		/// Mirrors AppendToBitArray over a fixed bool array. The caller must size bit_array to fit
		/// the whole parameter, children included.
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
			try{{BitArray bA = Util.ConvertObjToBitArray(Address, Address_len);bA.CopyTo(bit_array, cursor);cursor = cursor + bA.Length;}}catch{}
			try{{BitArray bA = Util.ConvertObjToBitArray(Data, Data_len);bA.CopyTo(bit_array, cursor);cursor = cursor + bA.Length;}}catch{}

            if (Custom != null)
            {
				int Custom_count = Custom.Length;
				for (int Custom_c=0; Custom_c<Custom_count; Custom_c++)
				    Custom[Custom_c].ToBitArray(ref bit_array, ref cursor);
            }
			if (!tvCoding)
			{
			    // Divides the bit span by 8 to get bytes and stores it at start_byte_idx + 16,
			    // after the reserved bits and type.
			    Util.ConvertIntToBitArray((uint)(cursor - start_byte_idx) / 8, 16).CopyTo(bit_array, start_byte_idx + 16);
			}
		}
		static public PARAM_ImpinjForkliftWriteCmd FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
            if (cursor >= length)
				return null;
            int field_length = 0;
            int paraStart = cursor;
            object val;
			PARAM_ImpinjForkliftWriteCmd tmpInst = new PARAM_ImpinjForkliftWriteCmd();
			// A set first bit means TV form, which this parameter never uses, so null is returned
			// with cursor unchanged.
			tmpInst.tvCoding = bit_array[cursor];
			if( tmpInst.tvCoding )
				return null;  // param is encoded in tv so it cannot be ImpinjForkliftWriteCmd
			cursor = cursor + 6;
			// A wrong type rewinds to paraStart and returns null so the caller can test another
			// parameter type.
			if(((uint)Util.CalculateVal(ref bit_array, ref cursor, 10)) != tmpInst.TypeID)
			{
				cursor = paraStart;
				return null;
			}
			tmpInst.length = (ushort)Util.DetermineFieldLength(ref bit_array, ref cursor);
			// The byte length times 8 gives the end in bits; a length of 14 ends at paraStart +
			// 112.
			int paraEnd = paraStart + (tmpInst.length * 8);
			uint valVendorIdentifier = ((uint)Util.CalculateVal(ref bit_array, ref cursor, 32));
			uint valParameterSubtype = ((uint)Util.CalculateVal(ref bit_array, ref cursor, 32));
			// Both values must equal the constructor's, or decoding rewinds and gives up.
			if (tmpInst.VendorIdentifier != valVendorIdentifier || tmpInst.ParameterSubtype != valParameterSubtype)
			{
				cursor = paraStart;
				return null;
			}
			// An overrun of the buffer or of the declared length throws instead of returning null.
			if(cursor > length || cursor > paraEnd) {throw new Exception("Input data is not a complete LLRP message");}
			field_length = 8;
			// Always reads 8 bits, whatever Address_len holds.
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out val, typeof(byte), field_length);
			 tmpInst.Address = (byte)val; 
			if(cursor > length || cursor > paraEnd) {throw new Exception("Input data is not a complete LLRP message");}
			field_length = 8;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, out val, typeof(byte), field_length);
			 tmpInst.Data = (byte)val; 

            // Leftover bits before paraEnd are decoded as nested custom parameters. A null result
            // or a refused child rewinds cursor and stops the loop. A child that runs past paraEnd
            // is dropped with cursor left after it, which also ends the loop.
            while (cursor < paraEnd)
            {
                int custStart = cursor;
                ICustom_Parameter val_custom = CustomParamDecodeFactory.DecodeCustomParameter(
                    ref bit_array, ref cursor, length);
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
		/// Emits Address and Data in hex within the EvreviaInt namespace; FromXmlNode parses the same
		/// format.
		/// </summary>
		public override string ToString()
		{
			int Custom_count = 0;
			string s = "<EvreviaInt:ImpinjForkliftWriteCmd";
			s = s + "\r\n";
			s = s + string.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			s = s + string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			s = s + string.Format("    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n");
			s = s + string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
			s = s + "\r\n";
			s = s + "  <EvreviaInt:Address>" + Util.ConvertValueTypeToString(Address, "u8", "Hex") + "</EvreviaInt:Address>";//byte
			s = s + "\r\n";
			s = s + "  <EvreviaInt:Data>" + Util.ConvertValueTypeToString(Data, "u8", "Hex") + "</EvreviaInt:Data>";//byte
			s = s + "\r\n";
            if (Custom != null)
            {
				Custom_count = Custom.Length;
				// Child XML is indented by Util.Indent and placed inside this element.
				for (int Custom_c=0; Custom_c<Custom_count; Custom_c++)
					s = s + Util.Indent(Custom[Custom_c].ToString());
            }
			s = s + "</EvreviaInt:ImpinjForkliftWriteCmd>";
			s = s + "\r\n";
			return s;
		}

public static PARAM_ImpinjForkliftWriteCmd FromXmlNode(XmlNode node)
{
    System.Collections.ArrayList aListElems = new System.Collections.ArrayList();
    string value;

	// node.OwnerDocument must be non-null. The empty and llrp prefixes map to the core schema, and
	// EvreviaInt maps to its own schema.
	XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
	ns.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
	ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
	ns.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

	PARAM_ImpinjForkliftWriteCmd prm = new PARAM_ImpinjForkliftWriteCmd();
	value = XmlUtil.GetNodeValue(node, "Address");
	prm.Address = (byte)Util.ParseValueTypeFromString(value, "u8", "Hex");
	value = XmlUtil.GetNodeValue(node, "Data");
	prm.Data = (byte)Util.ParseValueTypeFromString(value, "u8", "Hex");
	string[] Custom_tags = {};
	ArrayList Custom_nodeList = XmlUtil.GetXmlNodeCustomChildren(node, Custom_tags, ns);
	if (Custom_nodeList != null)
	{
		// aListElems holds nodes already accepted, so a repeated node is added once. Nodes that
		// fail to decode or are refused are ignored.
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
