using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using EvreviaInt = Org.LLRP.LTK.LLRPV1.EvreviaInt;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
	/// <summary>
	/// Definition of Custom Parameter PARAM_ImpinjTestContinuousTxSpec
	/// </summary>
	public class PARAM_ImpinjTestContinuousTxSpec : PARAM_Custom,
		ISpecParameter_Custom_Param,
		ICustom_Parameter,
		IParameter
	{

		public ENUM_ImpinjContinuousTxMode ContinuousTxMode; // 8 bits
		   private Int16 ContinuousTxMode_len = 8;

		public UInt16 InternalReaderMode; // 16 bits
		   private Int16 InternalReaderMode_len;

		public UInt16 AntennaID; // 16 bits
		   private Int16 AntennaID_len;

		public UInt16 ChannelIndex; // 16 bits
		   private Int16 ChannelIndex_len;

		public UInt16 TransmitPowerIndex; // 16 bits
		   private Int16 TransmitPowerIndex_len;

		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();


		public UInt32 VENDOR_ID
		{
		   get
		   {
              return VendorIdentifier;
           }
		}

		public UInt32 SUB_TYPE
		{
		   get
		   {
		      return ParameterSubtype;
		   }
		}

		public PARAM_ImpinjTestContinuousTxSpec()
		{
			// The vendor identifier and subtype identify this parameter on the wire. FromBitArray
			// rejects any input whose two 32-bit words after the header do not equal these values.
			VendorIdentifier = 25882;
			ParameterSubtype = 1004;
		}

		/// <summary>
		/// Parameter Name: Customer Parameter List
		/// </summary>
		/// <param name="param">Custom_parameter</param>
		/// <returns>bool</returns>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			// Only parameters marked as allowed inside this one are accepted. The exact base type
			// PARAM_Custom is also taken, as a generic carrier for custom data that no specific
			// class decoded; its subclasses do not match this second test. Anything else returns
			// false and is not stored.
			if ((param is IImpinjTestContinuousTxSpec_Custom_Param) == true)
			{
				Custom.Add(param);
				return true;
			}
			else if (param.GetType() == typeof(PARAM_Custom)) {
				Custom.Add(param);
				return true;
			}

			return false;
		}



		/// <summary>
		/// AppendToBitArray
		/// Append the binary form of the parameter to the BitArray
		/// The LSB (==rightmost==last==bit 0 of value) of binary form of parameter is rightmost
		/// [ LLRP Ver 1.1 Spec.pdf (June 27, 2007) Section 16.3.1.1 Para 3]
		/// [ LLRP Ver 1.1 Spec.pdf (June 27, 2007) Section 16.3.1.1 Para 5 Binary Encoding Format]
		/// </summary>
		public override void AppendToBitArray(AutoGrowingBitArray bArr)
		{
				int oppoCount;
			Int32 orgLen = bArr.Length;

			/// Header
			if (this.tvCoding == true)
			{ // TV Coding
			      // TV header: the single leading bit is set to 1 to mark TV coding, and the type
			      // follows in 7 bits.
			      int insert_idx = bArr.Length;
			      bArr.Length += 1;
				bArr[insert_idx] = true;
				Util.AppendIntToBitArray(this.typeID, 7, bArr); // Type - the TV coding has one less bit for Type than the TLV coding
			}
			else
			{ // TLV Coding
			   // TLV header: 6 zero bits come first and then the 10-bit type, so the type ends on
			   // an octet boundary. The next 16 bits are left blank and are filled with the length
			   // once the whole body is known.
			   bArr.Length += 6; // 6 bits to round up to octet
				Util.AppendIntToBitArray(this.typeID, 10, bArr);
				bArr.Length += 16;	// reserve space for the length field
			}

			/// Vendor Identifier 
			Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);

			/// Subtype 
			Util.AppendIntToBitArray(this.ParameterSubtype, 32, bArr);

			/// ContinuousTxMode 
			if (ContinuousTxMode != null)
			   try
                {
					Util.AppendObjToBitArray(this.ContinuousTxMode, this.ContinuousTxMode_len, bArr);
                }
                catch
                {
                }

			/// InternalReaderMode 
			if (InternalReaderMode != null)
			   try
                {
					Util.AppendObjToBitArray(this.InternalReaderMode, this.InternalReaderMode_len, bArr);
                }
                catch
                {
                }

			/// AntennaID 
			if (AntennaID != null)
			   try
                {
					Util.AppendObjToBitArray(this.AntennaID, this.AntennaID_len, bArr);
                }
                catch
                {
                }

			/// ChannelIndex 
			if (ChannelIndex != null)
			   try
                {
					Util.AppendObjToBitArray(this.ChannelIndex, this.ChannelIndex_len, bArr);
                }
                catch
                {
                }

			/// TransmitPowerIndex 
			if (TransmitPowerIndex != null)
			   try
                {
					Util.AppendObjToBitArray(this.TransmitPowerIndex, this.TransmitPowerIndex_len, bArr);
                }
                catch
                {
                }

			// Nested custom parameters are written after the fixed fields, in list order. The
			// length written below therefore includes them.
			if (Custom != null)
			{
					oppoCount = Custom.Length;
				for (int i = 0; i < oppoCount; i++)
				{
				      ((IParameter)Custom[i]).AppendToBitArray(bArr);
				}	// end for
			}


			if (!this.tvCoding)
			{ // the the TLV coding - fill in length
				/// find length of message and write it at the position reserved for it.
				BitArray lenBfrReserved = Util.ConvertIntToBitArray((uint)(bArr.Length - orgLen) / 8, 16);
				// The length goes 16 bits past the start, after the 6 zero bits and the 10-bit
				// type, into the slot reserved above.
				for (int i = 0; i < lenBfrReserved.Length; i++)
					bArr[orgLen + 16 + i] = lenBfrReserved[i];
			}


		}  // end AppendToBitArray


		/// <summary>
		/// ToBitArray
		/// convert message into bit-level binary form
		/// Binary Encoding Format:
		/// [ LLRP Ver 1.1 Spec.pdf (June 27, 2007) Section 16.3.1.1 Para 5 ]
		/// 
		/// Called by ENCODER ONLY
		/// </summary>
		/// <param name="bit_array">The bits that represent the message</param>
		/// <param name="cursor">Since each Param_Or_Field is to be constructed from sequential bits in the bitstream, the cursor tell the FromBitArray method where to start decoding.</param>
		/// <exception cref="System.Exception">If the content of the bitstream does not match the parameter's defintion an exception is thrown.</exception>
		/// <seealso cref="T:System.Exception"/>
		public override void ToBitArray(ref bool[] bit_array, ref int cursor)
		{ // overrides method in base class
				int oppoCount;
			// The start position is kept so the length field can be located and its value computed
			// once every field has been written.
			Int32 orgCursor = cursor;

			if (this.tvCoding)
			{ // TV Coding
			      // The caller must size bit_array large enough for the whole parameter. The array
			      // is written in place and does not grow.
			      bit_array[cursor] = true; // Type - 1 bit for the TV coding
				cursor += 1;
				Util.ConvertIntToBitArray(this.typeID, 7).CopyTo(bit_array, cursor);	// the TV coding has one less bit for Type than the TLV coding
				cursor += 7;
			}
			else
			{ // all non-TV is TLV coding - write the Type, and reserve space for length
			   cursor += 6; // 6 bits to round up to octet
				Util.ConvertIntToBitArray(this.typeID, 10).CopyTo(bit_array, cursor);
				cursor += 10;
				cursor += 16;	// reserve space for length
			}


			/// Vendor Identifier 
			Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
			cursor += 32;

			/// Subtype 
			Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
			cursor += 32;

			/// ContinuousTxMode 
			if (ContinuousTxMode != null)
			   try
                {
				BitArray  ContinuousTxMode_bit_array = Util.ConvertObjToBitArray(this.ContinuousTxMode, this.ContinuousTxMode_len);
				ContinuousTxMode_bit_array.CopyTo(bit_array, cursor);
				cursor += ContinuousTxMode_bit_array.Length;
                }
                catch
                {
                }

			/// InternalReaderMode 
			if (InternalReaderMode != null)
			   try
                {
				BitArray  InternalReaderMode_bit_array = Util.ConvertObjToBitArray(this.InternalReaderMode, this.InternalReaderMode_len);
				InternalReaderMode_bit_array.CopyTo(bit_array, cursor);
				cursor += InternalReaderMode_bit_array.Length;
                }
                catch
                {
                }

			/// AntennaID 
			if (AntennaID != null)
			   try
                {
				BitArray  AntennaID_bit_array = Util.ConvertObjToBitArray(this.AntennaID, this.AntennaID_len);
				AntennaID_bit_array.CopyTo(bit_array, cursor);
				cursor += AntennaID_bit_array.Length;
                }
                catch
                {
                }

			/// ChannelIndex 
			if (ChannelIndex != null)
			   try
                {
				BitArray  ChannelIndex_bit_array = Util.ConvertObjToBitArray(this.ChannelIndex, this.ChannelIndex_len);
				ChannelIndex_bit_array.CopyTo(bit_array, cursor);
				cursor += ChannelIndex_bit_array.Length;
                }
                catch
                {
                }

			/// TransmitPowerIndex 
			if (TransmitPowerIndex != null)
			   try
                {
				BitArray  TransmitPowerIndex_bit_array = Util.ConvertObjToBitArray(this.TransmitPowerIndex, this.TransmitPowerIndex_len);
				TransmitPowerIndex_bit_array.CopyTo(bit_array, cursor);
				cursor += TransmitPowerIndex_bit_array.Length;
                }
                catch
                {
                }

			if (Custom != null)
			{
					oppoCount = Custom.Length;
				for (int i = 0; i < oppoCount; i++)
				{
				      ((IParameter)Custom[i]).ToBitArray(ref bit_array, ref cursor);
				}	// end for
			}

			if (!this.tvCoding)
			{ // the the TLV coding - fill reserved space for length
				// Here the length is the number of bits the cursor has advanced, divided by 8 to
				// give bytes. It is written at orgCursor + 16, the slot skipped over in the
				// header.
				Util.ConvertIntToBitArray((uint)(cursor - orgCursor) / 8, 16).CopyTo(bit_array, orgCursor + 16);
			}
		} // end ToBitArray


		public static PARAM_ImpinjTestContinuousTxSpec FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			// If no input is left, the method returns null and does not throw.
			if (cursor >= (length))
			  return null;

			int dbgFieldWidth = 0;
			int orgCursor = cursor;
			ArrayList optionalFields = new ArrayList();
			System.Object val = null;
			PARAM_ImpinjTestContinuousTxSpec obj = new PARAM_ImpinjTestContinuousTxSpec();

			// The first bit tells TV coding from TLV coding. This parameter can only be decoded
			// from TLV, so a set bit returns null.
			obj.tvCoding = bit_array[cursor];
			if (obj.tvCoding == true)
			   return null; // Dec Error: expecting binary (not TV) coding
			// This skips the TV bit together with the 5 reserved bits that follow it, which leaves
			// the cursor on the 10-bit type.
			cursor += 6; // using 6 bits to round up to a byte

			//make sure Type is PARAM_ImpinjTestContinuousTxSpec
			if ((UInt32) Util.CalculateVal(ref bit_array, ref cursor, 10) != obj.TypeID)
			{
			  // The cursor is put back to the start, so the caller can try another parameter type
			  // on the same bits.
			  cursor = orgCursor;
			  return null;
			}

			obj.length = (UInt16) Util.DetermineFieldLength(ref bit_array, ref cursor);
			// lenCursor is the bit just past the end of this parameter. A length of 21, for
			// example, ends 168 bits after orgCursor. Fields and nested parameters must not read
			// beyond it.
			int lenCursor = orgCursor + obj.length*8;

			UInt32 v1, v2;


			/// Vendor Identifier 
			v1 = (UInt32) Util.CalculateVal(ref bit_array, ref cursor, 32);
			v2 = (UInt32) Util.CalculateVal(ref bit_array, ref cursor, 32);

			if (obj.VendorIdentifier != v1 || obj.ParameterSubtype != v2)
			{ // not the right Par
			  // A custom parameter with the right type can still belong to another vendor or
			  // subtype. The cursor is restored so the caller can keep probing other decoders.
			  cursor = orgCursor;
			  return null;
			}

			// Before each field is read, the cursor is checked against both the end of the input
			// and the declared parameter length. A truncated parameter throws instead of returning
			// a partial object.
			if ((cursor > length) || (cursor > lenCursor))
			  throw new Exception("Input data is not a complete LLRP message");


			/// ContinuousTxMode
			dbgFieldWidth = 8;
			// The 8-bit value is read as UInt32 and then cast to the enum. Numbers with no named
			// member are kept as they are.
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref val, typeof(UInt32), dbgFieldWidth);
			obj.ContinuousTxMode = (ENUM_ImpinjContinuousTxMode)(UInt32)val;


			if ((cursor > length) || (cursor > lenCursor))
			  throw new Exception("Input data is not a complete LLRP message");


			/// InternalReaderMode
			dbgFieldWidth = 16;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref val, typeof(UInt16), dbgFieldWidth);
			obj.InternalReaderMode = (UInt16)val;


			if ((cursor > length) || (cursor > lenCursor))
			  throw new Exception("Input data is not a complete LLRP message");


			/// AntennaID
			dbgFieldWidth = 16;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref val, typeof(UInt16), dbgFieldWidth);
			obj.AntennaID = (UInt16)val;


			if ((cursor > length) || (cursor > lenCursor))
			  throw new Exception("Input data is not a complete LLRP message");


			/// ChannelIndex
			dbgFieldWidth = 16;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref val, typeof(UInt16), dbgFieldWidth);
			obj.ChannelIndex = (UInt16)val;


			if ((cursor > length) || (cursor > lenCursor))
			  throw new Exception("Input data is not a complete LLRP message");


			/// TransmitPowerIndex
			dbgFieldWidth = 16;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref val, typeof(UInt16), dbgFieldWidth);
			obj.TransmitPowerIndex = (UInt16)val;


		
			// Whatever remains before lenCursor is treated as a sequence of nested custom
			// parameters.
			while (cursor < lenCursor)
			{   // try to decode each custom parameter
				int privOldCursor = cursor;
				ICustom_Parameter custParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
				if (custParam != null)
				{
					// If a nested parameter runs past the parent's declared end, decoding stops
					// and that nested parameter is not added.
					if (cursor > lenCursor)
						break;

					if (obj.AddCustomParameter(custParam) == false)
					{
						// A nested parameter this type does not accept is pushed back by rewinding
						// the cursor. It is left unconsumed for the caller, and decoding of this
						// parameter ends.
						cursor = privOldCursor;
						break;
					}
				}
				else
					break;
			} // end while

			return obj;
		} // end FromBitArray


		public override String ToString()
		{
				 int oppoCount;
			String MesgAsStr = "<EvreviaInt:ImpinjTestContinuousTxSpec";
			MesgAsStr += "\r\n";
			// ToString writes XML text that declares the same namespace both as the default and
			// under the EvreviaInt prefix, the prefix FromXmlNode looks up.
			MesgAsStr += String.Format("    xmlns=\"{0}\"\n", "http://vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			MesgAsStr += String.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			MesgAsStr += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			MesgAsStr += String.Format("    xsi:schemaLocation=\"{0} {0}/ImpinjInternal.xsd\"", "http://vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44") + "\r\n>";
			MesgAsStr += "\r\n";

			/// ContinuousTxMode 
			if (ContinuousTxMode != null)
			   MesgAsStr += "  <EvreviaInt:ContinuousTxMode>" + ContinuousTxMode.ToString() + "</EvreviaInt:ContinuousTxMode>";
			MesgAsStr += "\r\n";

			/// InternalReaderMode 
			if (InternalReaderMode != null)
			   MesgAsStr += "  <EvreviaInt:InternalReaderMode>" + Util.ConvertValueTypeToString(InternalReaderMode, "u16", @"") + "</EvreviaInt:InternalReaderMode>";
			MesgAsStr += "\r\n";

			/// AntennaID 
			if (AntennaID != null)
			   MesgAsStr += "  <EvreviaInt:AntennaID>" + Util.ConvertValueTypeToString(AntennaID, "u16", @"") + "</EvreviaInt:AntennaID>";
			MesgAsStr += "\r\n";

			/// ChannelIndex 
			if (ChannelIndex != null)
			   MesgAsStr += "  <EvreviaInt:ChannelIndex>" + Util.ConvertValueTypeToString(ChannelIndex, "u16", @"") + "</EvreviaInt:ChannelIndex>";
			MesgAsStr += "\r\n";

			/// TransmitPowerIndex 
			if (TransmitPowerIndex != null)
			   MesgAsStr += "  <EvreviaInt:TransmitPowerIndex>" + Util.ConvertValueTypeToString(TransmitPowerIndex, "u16", @"") + "</EvreviaInt:TransmitPowerIndex>";
			MesgAsStr += "\r\n";

			if (Custom != null)
			{
					oppoCount = Custom.Length;
				for (int i = 0; i < oppoCount; i++)
				{
				      // Each nested parameter produces its own XML fragment, which is indented one
				      // level under this element.
				      MesgAsStr += Util.Indent(Custom[i].ToString());
				}
			}
			MesgAsStr += "</EvreviaInt:ImpinjTestContinuousTxSpec>";
			MesgAsStr += "\r\n";
			return MesgAsStr;
		} // END ToString

		/// <summary>
		/// FromXmlNode(XmlNode node) 
		/// Call by UserApp.
		/// </summary>
		/// <param name="node">XmlNode</param>
		/// <returns>PARAM_ImpinjTestContinuousTxSpec</returns>
		public static PARAM_ImpinjTestContinuousTxSpec FromXmlNode(XmlNode node)
		{
		   ArrayList ChildrenProcessed = new ArrayList();
		   string param_val;
		   // Create a namespace manager and add the namespace.
		   XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
		   // The empty prefix and "llrp" both map to the core LLRP namespace, and "EvreviaInt" maps to
		   // the vendor schema. The child lookup below relies on these prefixes to find custom
		   // child elements.
		   nsMgr.AddNamespace(string.Empty, "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		   nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		   nsMgr.AddNamespace("EvreviaInt", "http://vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

		   PARAM_ImpinjTestContinuousTxSpec obj = new PARAM_ImpinjTestContinuousTxSpec();

		   ///  ContinuousTxMode
		   param_val = XmlUtil.GetNodeValue(node, "ContinuousTxMode"); // 8 bits
		   // Enum.Parse accepts either a member name or a numeric string. It throws if the text
		   // matches neither, and it throws on null, so the ContinuousTxMode element must be
		   // present.
		   obj.ContinuousTxMode = (ENUM_ImpinjContinuousTxMode)Enum.Parse(typeof(ENUM_ImpinjContinuousTxMode), param_val);

		   ///  InternalReaderMode
		   param_val = XmlUtil.GetNodeValue(node, "InternalReaderMode"); // 16 bits
		   // A missing or malformed numeric field fails here. No default value is substituted.
		   obj.InternalReaderMode = (UInt16)Util.ParseValueTypeFromString(param_val, "u16","");

		   ///  AntennaID
		   param_val = XmlUtil.GetNodeValue(node, "AntennaID"); // 16 bits
		   obj.AntennaID = (UInt16)Util.ParseValueTypeFromString(param_val, "u16","");

		   ///  ChannelIndex
		   param_val = XmlUtil.GetNodeValue(node, "ChannelIndex"); // 16 bits
		   obj.ChannelIndex = (UInt16)Util.ParseValueTypeFromString(param_val, "u16","");

		   ///  TransmitPowerIndex
		   param_val = XmlUtil.GetNodeValue(node, "TransmitPowerIndex"); // 16 bits
		   obj.TransmitPowerIndex = (UInt16)Util.ParseValueTypeFromString(param_val, "u16","");

		   // An empty exclusion list means every custom child element is offered to the decode
		   // factory.
		   String[] except = new string[0];
		   
		   ArrayList Custom = XmlUtil.GetXmlNodeCustomChildren(node, except, nsMgr);
		   if (Custom != null)
		   {
				for (int i = 0; i < Custom.Count; i++)
				{
					// ChildrenProcessed keeps a node that has already been accepted from being
					// added a second time. Children that fail to decode or are rejected are
					// skipped without an error.
					if (!ChildrenProcessed.Contains(Custom[i]))
					{
						ICustom_Parameter customObj = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)Custom[i]);
						if (customObj != null && obj.AddCustomParameter(customObj) == true)
						{
							ChildrenProcessed.Add(Custom[i]);
						}
					}	// end if !Found

				} // end for i
		   } // end if number > 0
		   return obj;
		} // END FromXmlNode


	}  // end class PARAM_ImpinjTestContinuousTxSpec

	/// <summary>
	/// Definition of Custom Parameter PARAM_ImpinjForkliftReadCmd
	/// </summary>
	public class PARAM_ImpinjForkliftReadCmd : PARAM_Custom
	{

		public Byte Address; // 8 bits
		   private Int16 Address_len;

		public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();


		public UInt32 VENDOR_ID
		{
		   get
		   {
              return VendorIdentifier;
           }
		}

		public UInt32 SUB_TYPE
		{
		   get
		   {
		      return ParameterSubtype;
		   }
		}

		public PARAM_ImpinjForkliftReadCmd()
		{
			VendorIdentifier = 25882;
			// Subtype 1005 is what separates this parameter from the continuous-transmit one,
			// which shares the same vendor identifier.
			ParameterSubtype = 1005;
		}

		/// <summary>
		/// Parameter Name: Customer Parameter List
		/// </summary>
		/// <param name="param">Custom_parameter</param>
		/// <returns>bool</returns>
		public bool AddCustomParameter(ICustom_Parameter param)
		{
			// Same rule as the other parameter: marked nested types, or exactly PARAM_Custom, are
			// stored. Anything else returns false.
			if ((param is IImpinjForkliftReadCmd_Custom_Param) == true)
			{
				Custom.Add(param);
				return true;
			}
			else if (param.GetType() == typeof(PARAM_Custom)) {
				Custom.Add(param);
				return true;
			}

			return false;
		}



		/// <summary>
		/// AppendToBitArray
		/// Append the binary form of the parameter to the BitArray
		/// The LSB (==rightmost==last==bit 0 of value) of binary form of parameter is rightmost
		/// [ LLRP Ver 1.1 Spec.pdf (June 27, 2007) Section 16.3.1.1 Para 3]
		/// [ LLRP Ver 1.1 Spec.pdf (June 27, 2007) Section 16.3.1.1 Para 5 Binary Encoding Format]
		/// </summary>
		public override void AppendToBitArray(AutoGrowingBitArray bArr)
		{
				int oppoCount;
			Int32 orgLen = bArr.Length;

			/// Header
			if (this.tvCoding == true)
			{ // TV Coding
			      int insert_idx = bArr.Length;
			      bArr.Length += 1;
				// The TV flag bit is set first, and the 7-bit type follows it.
				bArr[insert_idx] = true;
				Util.AppendIntToBitArray(this.typeID, 7, bArr); // Type - the TV coding has one less bit for Type than the TLV coding
			}
			else
			{ // TLV Coding
			   // The 6 zero bits plus the 10-bit type end on an octet boundary. The next 16 bits
			   // are reserved for the length.
			   bArr.Length += 6; // 6 bits to round up to octet
				Util.AppendIntToBitArray(this.typeID, 10, bArr);
				bArr.Length += 16;	// reserve space for the length field
			}

			/// Vendor Identifier 
			Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);

			/// Subtype 
			Util.AppendIntToBitArray(this.ParameterSubtype, 32, bArr);

			/// Address 
			if (Address != null)
			   try
                {
					Util.AppendObjToBitArray(this.Address, this.Address_len, bArr);
                }
                catch
                {
                }

			if (Custom != null)
			{
					oppoCount = Custom.Length;
				for (int i = 0; i < oppoCount; i++)
				{
				      ((IParameter)Custom[i]).AppendToBitArray(bArr);
				}	// end for
			}


			if (!this.tvCoding)
			{ // the the TLV coding - fill in length
				/// find length of message and write it at the position reserved for it.
				BitArray lenBfrReserved = Util.ConvertIntToBitArray((uint)(bArr.Length - orgLen) / 8, 16);
				// The length is written 16 bits past the start, into the slot reserved in the
				// header.
				for (int i = 0; i < lenBfrReserved.Length; i++)
					bArr[orgLen + 16 + i] = lenBfrReserved[i];
			}


		}  // end AppendToBitArray


		/// <summary>
		/// ToBitArray
		/// convert message into bit-level binary form
		/// Binary Encoding Format:
		/// [ LLRP Ver 1.1 Spec.pdf (June 27, 2007) Section 16.3.1.1 Para 5 ]
		/// 
		/// Called by ENCODER ONLY
		/// </summary>
		/// <param name="bit_array">The bits that represent the message</param>
		/// <param name="cursor">Since each Param_Or_Field is to be constructed from sequential bits in the bitstream, the cursor tell the FromBitArray method where to start decoding.</param>
		/// <exception cref="System.Exception">If the content of the bitstream does not match the parameter's defintion an exception is thrown.</exception>
		/// <seealso cref="T:System.Exception"/>
		public override void ToBitArray(ref bool[] bit_array, ref int cursor)
		{ // overrides method in base class
				int oppoCount;
			Int32 orgCursor = cursor;

			if (this.tvCoding)
			{ // TV Coding
			      bit_array[cursor] = true; // Type - 1 bit for the TV coding
				cursor += 1;
				Util.ConvertIntToBitArray(this.typeID, 7).CopyTo(bit_array, cursor);	// the TV coding has one less bit for Type than the TLV coding
				cursor += 7;
			}
			else
			{ // all non-TV is TLV coding - write the Type, and reserve space for length
			   cursor += 6; // 6 bits to round up to octet
				Util.ConvertIntToBitArray(this.typeID, 10).CopyTo(bit_array, cursor);
				cursor += 10;
				cursor += 16;	// reserve space for length
			}


			/// Vendor Identifier 
			Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
			cursor += 32;

			/// Subtype 
			Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
			cursor += 32;

			/// Address 
			if (Address != null)
			   try
                {
				BitArray  Address_bit_array = Util.ConvertObjToBitArray(this.Address, this.Address_len);
				Address_bit_array.CopyTo(bit_array, cursor);
				cursor += Address_bit_array.Length;
                }
                catch
                {
                }

			if (Custom != null)
			{
					oppoCount = Custom.Length;
				for (int i = 0; i < oppoCount; i++)
				{
				      ((IParameter)Custom[i]).ToBitArray(ref bit_array, ref cursor);
				}	// end for
			}

			if (!this.tvCoding)
			{ // the the TLV coding - fill reserved space for length
				// The bits advanced since orgCursor are divided by 8 to give the byte length,
				// which goes into the slot at orgCursor + 16.
				Util.ConvertIntToBitArray((uint)(cursor - orgCursor) / 8, 16).CopyTo(bit_array, orgCursor + 16);
			}
		} // end ToBitArray


		public static PARAM_ImpinjForkliftReadCmd FromBitArray(ref BitArray bit_array, ref int cursor, int length)
		{
			if (cursor >= (length))
			  return null;

			int dbgFieldWidth = 0;
			int orgCursor = cursor;
			ArrayList optionalFields = new ArrayList();
			System.Object val = null;
			PARAM_ImpinjForkliftReadCmd obj = new PARAM_ImpinjForkliftReadCmd();

			// Only TLV coding is accepted. A set first bit returns null without moving the cursor.
			obj.tvCoding = bit_array[cursor];
			if (obj.tvCoding == true)
			   return null; // Dec Error: expecting binary (not TV) coding
			cursor += 6; // using 6 bits to round up to a byte

			//make sure Type is PARAM_ImpinjForkliftReadCmd
			if ((UInt32) Util.CalculateVal(ref bit_array, ref cursor, 10) != obj.TypeID)
			{
			  // The cursor is restored so that other parameter decoders can try the same position.
			  cursor = orgCursor;
			  return null;
			}

			obj.length = (UInt16) Util.DetermineFieldLength(ref bit_array, ref cursor);
			// lenCursor marks the bit just past this parameter. Nested parameters are only decoded
			// before it.
			int lenCursor = orgCursor + obj.length*8;

			UInt32 v1, v2;


			/// Vendor Identifier 
			v1 = (UInt32) Util.CalculateVal(ref bit_array, ref cursor, 32);
			v2 = (UInt32) Util.CalculateVal(ref bit_array, ref cursor, 32);

			if (obj.VendorIdentifier != v1 || obj.ParameterSubtype != v2)
			{ // not the right Par
			  // A vendor identifier or subtype mismatch means the bits belong to a different
			  // custom parameter. The cursor is rewound and null is returned.
			  cursor = orgCursor;
			  return null;
			}

			// Input that ends before the header or the Address field is complete is rejected with
			// an exception.
			if ((cursor > length) || (cursor > lenCursor))
			  throw new Exception("Input data is not a complete LLRP message");


			/// Address
			dbgFieldWidth = 8;
			Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref val, typeof(Byte), dbgFieldWidth);
			obj.Address = (Byte)val;


		
			// Any bits left before lenCursor are decoded as nested custom parameters, one after
			// another.
			while (cursor < lenCursor)
			{   // try to decode each custom parameter
				int privOldCursor = cursor;
				ICustom_Parameter custParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
				if (custParam != null)
				{
					// A nested parameter that extends past this parameter's end is discarded, and
					// the loop stops.
					if (cursor > lenCursor)
						break;

					if (obj.AddCustomParameter(custParam) == false)
					{
						// The cursor is rewound so that a rejected nested parameter stays unread.
						cursor = privOldCursor;
						break;
					}
				}
				else
					break;
			} // end while

			return obj;
		} // end FromBitArray


		public override String ToString()
		{
				 int oppoCount;
			String MesgAsStr = "<EvreviaInt:ImpinjForkliftReadCmd";
			MesgAsStr += "\r\n";
			MesgAsStr += String.Format("    xmlns=\"{0}\"\n", "http://vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			MesgAsStr += String.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
			MesgAsStr += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
			MesgAsStr += String.Format("    xsi:schemaLocation=\"{0} {0}/ImpinjInternal.xsd\"", "http://vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44") + "\r\n>";
			MesgAsStr += "\r\n";

			/// Address 
			if (Address != null)
			   MesgAsStr += "  <EvreviaInt:Address>" + Util.ConvertValueTypeToString(Address, "u8", @"Hex") + "</EvreviaInt:Address>";
			MesgAsStr += "\r\n";

			if (Custom != null)
			{
					oppoCount = Custom.Length;
				for (int i = 0; i < oppoCount; i++)
				{
				      MesgAsStr += Util.Indent(Custom[i].ToString());
				}
			}
			MesgAsStr += "</EvreviaInt:ImpinjForkliftReadCmd>";
			MesgAsStr += "\r\n";
			return MesgAsStr;
		} // END ToString

		/// <summary>
		/// FromXmlNode(XmlNode node) 
		/// Call by UserApp.
		/// </summary>
		/// <param name="node">XmlNode</param>
		/// <returns>PARAM_ImpinjForkliftReadCmd</returns>
		public static PARAM_ImpinjForkliftReadCmd FromXmlNode(XmlNode node)
		{
		   ArrayList ChildrenProcessed = new ArrayList();
		   string param_val;
		   // Create a namespace manager and add the namespace.
		   XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
		   nsMgr.AddNamespace(string.Empty, "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		   nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
		   nsMgr.AddNamespace("EvreviaInt", "http://vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

		   PARAM_ImpinjForkliftReadCmd obj = new PARAM_ImpinjForkliftReadCmd();

		   ///  Address
		   param_val = XmlUtil.GetNodeValue(node, "Address"); // 8 bits
		   // The Address text is parsed as hex, as ToString writes it. A value that does not fit
		   // in 8 bits or is not valid hex fails here.
		   obj.Address = (Byte)Util.ParseValueTypeFromString(param_val, "u8","Hex");

		   String[] except = new string[0];
		   
		   ArrayList Custom = XmlUtil.GetXmlNodeCustomChildren(node, except, nsMgr);
		   if (Custom != null)
		   {
				for (int i = 0; i < Custom.Count; i++)
				{
					if (!ChildrenProcessed.Contains(Custom[i]))
					{
						// Each custom child is decoded on its own. A null result or a rejected
						// parameter leaves that node out without raising an error.
						ICustom_Parameter customObj = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)Custom[i]);
						if (customObj != null && obj.AddCustomParameter(customObj) == true)
						{
							ChildrenProcessed.Add(Custom[i]);
						}
					}	// end if !Found

				} // end for i
		   } // end if number > 0
		   return obj;
		} // END FromXmlNode

	}  // end class PARAM_ImpinjForkliftReadCmd

} // end Namespace
