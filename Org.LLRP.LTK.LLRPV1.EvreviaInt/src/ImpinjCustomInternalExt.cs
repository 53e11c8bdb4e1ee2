/*
 * Three vendor custom LLRP parameters in the EvreviaInt namespace, each converting between an
 * object, LLRP binary bit arrays and an XML element. Each class carries a fixed vendor identifier
 * and subtype, one field (a 16-bit dwell time, or a command or response string) and a list of
 * nested custom parameters. The encoders write the header, vendor identifier, subtype, field and
 * then each nested parameter. Because the total length is only known at the end, they leave the
 * 16-bit length slot blank and patch it last. The static FromBitArray and FromXmlNode decoders
 * build a fresh instance and pass every nested parameter through AddCustomParameter, which decides
 * whether it is kept.
 */
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    /// <summary>
    /// Definition of parameter ImpinjAntennaDwellTime.
    /// </summary>
    /// <remarks>Extension Point: C1G2InventoryCommand | Uplink</remarks>
    public class PARAM_ImpinjAntennaDwellTime : PARAM_Custom , 
        IC1G2InventoryCommand_Custom_Param , ICustom_Parameter
    {
        /// <summary>
        /// Returns the vendor ID of a custom parameter. 
        /// </summary>
        public UInt32 VENDOR_ID
        {
            get
            {
                // Returns the identifier the constructor set, which is the same value the encoders
                // write and FromBitArray compares against.
                return VendorIdentifier;
            }
        }
        /// <summary>
        /// Returns the vendor specific subtype of a custom parameter. 
        /// </summary>
        public UInt32 SUB_TYPE
        {
            get
            {
                // Returns the subtype the constructor set, which is what tells this parameter
                // apart from the other two classes sharing the same vendor identifier.
                return ParameterSubtype;
            }
        }

        /// <summary>
        /// The one fixed field, carried as 16 bits right after the subtype in both the binary and
        /// XML forms.
        /// </summary>
        public UInt16 DwellTime;
        /// <summary>
        /// Passed as the length argument to the Util object conversions when DwellTime is encoded.
        /// </summary>
        private Int16 DwellTime_len;

        /// <summary>
        /// Nested custom parameters, encoded after DwellTime in list order. The decoders fill it
        /// only through AddCustomParameter.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		
        /// <summary>
        /// PARAM constructor
        /// </summary>
        public PARAM_ImpinjAntennaDwellTime()
		    {
            // The decoders compare incoming values with these two, so a parameter with a different
            // vendor identifier or subtype is rejected and the cursor is restored.
            VendorIdentifier = 25882U;
            ParameterSubtype = 1026U;
		    }

        /// <summary>
        /// Add a custom parameter in encoder format to the custom parameter parameter list.
        /// </summary>
        /// <param name="param"></param>
        public Boolean AddCustomParameter(ICustom_Parameter param)
        {
           // Accepts any parameter carrying this class's marker interface, or an object whose
           // exact type is PARAM_Custom; subclasses of PARAM_Custom without the marker are
           // refused. A false result makes FromBitArray rewind and stop, and makes FromXmlNode
           // skip the node.
           if (param is IImpinjAntennaDwellTime_Custom_Param)
                this.Custom.Add(param);
            else if (param.GetType() == typeof(PARAM_Custom))
                this.Custom.Add(param);
            else
                return false;
            return true;
        }

        /// <summary>
        ///    Encode this message to binary array 
        /// </summary>
        /// <param name="bArr">the target to append on </param>
        public override void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            // Start of this parameter in the buffer; it is used to find the length slot and to
            // compute the byte count once everything is appended.
            int current = bArr.Length;
            if (this.tvCoding)
            {
                // TV form: one set bit followed by a 7-bit type, with no length field, so the
                // backfill below is skipped.
                int index0 = bArr.Length; bArr.Length = bArr.Length + 1; bArr[index0] = true;
                Util.AppendIntToBitArray((UInt32)this.typeID, 7, bArr);
            }
            else
            {
                // TLV form: six reserved zero bits, then the 10-bit type.
                bArr.Length = bArr.Length + 6;
                Util.AppendIntToBitArray((UInt32)this.typeID, 10, bArr);
                // Reserves the 16-bit length slot at bits current+16 to current+31; it stays zero
                // until the backfill after the nested parameters.
                bArr.Length = bArr.Length + 16;
            }
            // Vendor identifier and subtype, 32 bits each, always follow the header, which puts
            // the field at 96 bits past the start in TLV form.
            Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);
            Util.AppendIntToBitArray(this.ParameterSubtype, 32, bArr);
            if (DwellTime != null)
            {
                try
                {
                    // Any exception from the conversion is caught, so the field is left out and
                    // encoding carries on with the nested parameters.
                    Util.AppendObjToBitArray(this.DwellTime, DwellTime_len, bArr);
                }
                catch { }
            }
            if (this.Custom != null)
            {
                // Each nested parameter appends its own header, body and length, so this
                // parameter's length below includes all of them.
                int Custom_count = this.Custom.Length;
                for (int i = 0; i < Custom_count; i++)
                {
                    ((IParameter)Custom[i]).AppendToBitArray(bArr);
                }
            }
            if (!this.tvCoding)
            {
                // Length in bytes covers everything from the header onward. For example, 112 bits
                // appended since current give 14. Integer division drops any partial byte.
                BitArray length1 = Util.ConvertIntToBitArray((UInt32)((uint)((bArr.Length - current) / 8)), 16);
                for (int index1 = 0; index1 < length1.Length; index1++)
                {
                    // Overwrites the reserved slot in place, 16 bits after the start, just past
                    // the reserved bits and the type.
                    bArr[current + 16 + index1] = length1[index1];
                }
            }

            return;
        }

        /// <summary>
        ///    Encode this message to binary array 
        /// </summary>
        /// <param name="bit_array">Encoded target </param>
        /// <param name="cursor">bit_array index to write to </param> 
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // Same layout as AppendToBitArray, but written into a caller-sized bool array. The
            // array must already be large enough, because nothing here grows it.
            int current = cursor;
            if (this.tvCoding)
            {
                bit_array[cursor] = true; cursor += 1;
                Util.ConvertIntToBitArray(this.typeID, 7).CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // Skips the reserved bits, writes the type, and then jumps over the 16-bit length
                // slot that is filled at the end.
                cursor += 6;
                Util.ConvertIntToBitArray(this.typeID, 10).CopyTo(bit_array, cursor);
                cursor += 10;
                cursor += 16;
            }
            Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            if (DwellTime != null)
            {
                try
                {
                    // The converted field is copied at the cursor, and the cursor advances by
                    // however many bits the conversion produced.
                    BitArray temp = Util.ConvertObjToBitArray(this.DwellTime, DwellTime_len);
                    temp.CopyTo(bit_array, cursor);
                    cursor += temp.Length;
                }
                catch { }
            }
            if (this.Custom != null)
            {
                int Custom_count = this.Custom.Length;
                for (int i = 0; i < Custom_count; i++)
                {
                    ((IParameter)this.Custom[i]).ToBitArray(ref bit_array, ref cursor);
                }
            }

            if (!this.tvCoding)
            {
                // Fills the skipped length slot at current+16 with the byte count; for instance,
                // cursor - current = 112 writes 14.
                Util.ConvertIntToBitArray((UInt32)(cursor - current) / 8, 16).CopyTo(bit_array, current + 16);
            }

            return;
        }

        /// <summary>
        ///  Decode the given binary array 
        /// </summary>
        /// <param name="bit_array">encoded array </param>
        /// <param name="cursor">index in the array </param>
        /// <param name="length">array bit length </param>
        /// <returns>decoded message. null if the itemType is not consistent with the type of this parameter instance </returns>
        public static PARAM_ImpinjAntennaDwellTime FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // Returns null without consuming anything when the cursor is already at or past the
            // end of the data.
            if (cursor >= length) return null;

            int len;
            int current = cursor; // if the current ubit_array has not enough length for TLV or TV format decoding, 
            // restore the cursor to this index and return null; 
            object fieldValue = null;
            // Instance a new object representing the encoded parameter
            PARAM_ImpinjAntennaDwellTime newParameter = new PARAM_ImpinjAntennaDwellTime();
            // begin to decode
            newParameter.tvCoding = bit_array[cursor];
            // Only the TLV form is decoded. The cursor has not moved yet, so returning null leaves
            // it where the caller had it.
            if (newParameter.tvCoding)
            {
                return null;
            }
			
            cursor += 6;
            // Reads the 10-bit type after the six reserved bits and rewinds if it is not this
            // parameter's type, so the caller can try another decoder.
            if (((UInt16)Util.CalculateVal(ref bit_array, ref cursor, 10)) != newParameter.TypeID)
            {
                cursor = current;
                return null;
            }
			
            // The length field counts bytes from the start of the header. For example, with
            // current = 0 and length 14, current_endpos is 112.
            newParameter.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
            int current_endpos = current + newParameter.length * 8;
            UInt32 VendorIdentifier_value = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 ParameterSubtype_value = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            // A matching type alone is not enough; the vendor identifier and subtype must also
            // equal the constructor's values, or the cursor is restored and null returned.
            if (newParameter.VendorIdentifier != VendorIdentifier_value ||
                newParameter.ParameterSubtype != ParameterSubtype_value)
            {
                cursor = current;
                return null;
            }
			
            // After the 96 header, vendor and subtype bits, the cursor must not exceed either the
            // data or the declared length. Otherwise the input is treated as truncated and an
            // exception is thrown rather than null returned.
            if (cursor > length || cursor > current_endpos)
            {
                throw (new Exception("Input data is not a complete LLRP message"));
            }
			
            // extract field values, add joined optional data.
			
            len = 16;
            // The dwell time is read as a fixed 16 bits, independent of DwellTime_len.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref fieldValue, typeof(UInt16), len);
            newParameter.DwellTime = (UInt16)fieldValue;

            // Whatever remains before the declared end is read as a sequence of nested custom
            // parameters.
            while (cursor < current_endpos)
            {
                int subStartPosition = cursor;
                ICustom_Parameter custom;
                custom = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                // A nested parameter that runs past this parameter's end is left out; one that
                // decodes to null ends the loop.
                if (custom != null && cursor <= current_endpos)
                {
                    // A nested parameter this class refuses puts the cursor back to where that
                    // parameter began and ends the loop, so the caller sees those bits undecoded.
                    if (!newParameter.AddCustomParameter(custom)) { cursor = subStartPosition; break; }
                }
                else if (custom == null) break;
            }
            // The returned instance keeps the TLV flag and the decoded length.
            return newParameter;
        }

        /// <summary>
        ///   Returns the custom parameter in its XML format.
        /// <returns> string, represents the Custom parameter in its XML format </returns>
        /// </summary>
        public override string ToString()
        {
            // Builds an XML element with default and EvreviaInt namespace declarations, then one
            // child per field, then the nested parameters, and a closing tag.
            string retStr = "<EvreviaInt:ImpinjAntennaDwellTime";
            retStr += "\r\n";
            retStr += string.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retStr += string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retStr += string.Format("    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n");
            retStr += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
            retStr += ("\r\n");

            if (DwellTime != null)
            {
                // The value is rendered through the u16 formatter, the same format FromXmlNode
                // parses back.
                retStr += "  <EvreviaInt:DwellTime>"
                  + Util.ConvertValueTypeToString(DwellTime, 
                  "u16", "")
                  + "</EvreviaInt:DwellTime>";
                retStr += ("\r\n");
            }

            if (Custom != null)
            {
                int len = Custom.Length;
                for (int i = 0; i < len; i++)
                {
                    // Each nested parameter's own XML is indented one level under this element.
                    retStr += Util.Indent(Custom[i].ToString());
                }
            }

            retStr += "</EvreviaInt:ImpinjAntennaDwellTime>";
            retStr += ("\r\n");
            return retStr;
        }

        /// <summary>
        /// Rebuilds the parameter from an XML element, which must belong to a document because its
        /// name table is used.
        /// </summary>
        public static PARAM_ImpinjAntennaDwellTime FromXmlNode(XmlNode node)
        {
            ArrayList appliedCustomNodes = new ArrayList();
            string fieldString;
            // Maps the empty prefix and llrp to the core LLRP namespace, and EvreviaInt to the
            // extension namespace, for finding custom children.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
       
            PARAM_ImpinjAntennaDwellTime newParameter = new PARAM_ImpinjAntennaDwellTime();
            fieldString = XmlUtil.GetNodeValue(node, "DwellTime");
            // Parses the DwellTime child text as u16; a missing or non-numeric value fails in the
            // parse or the cast.
            newParameter.DwellTime = (UInt16)Util.ParseValueTypeFromString(fieldString, "u16", "");
            // With no known names, every custom child found is handed to the custom decode
            // factory.
            string[] knownCustomNames = new string[] { };
            ArrayList unknownCustoms = XmlUtil.GetXmlNodeCustomChildren(node, knownCustomNames, nsmgr);
            if (unknownCustoms != null)
            {
                for (int i = 0; i < unknownCustoms.Count; i++)
                {
                    // Tracks nodes already taken so that a node listed twice is added only once.
                    if (!appliedCustomNodes.Contains(unknownCustoms[i]))
                    {
                        ICustom_Parameter custom;
                        custom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)unknownCustoms[i]);
                        if (custom != null)
                        {
                            // A node the factory decodes but AddCustomParameter refuses is dropped
                            // silently and not recorded.
                            if (newParameter.AddCustomParameter(custom)) appliedCustomNodes.Add(unknownCustoms[i]);
                        }
                    }
                }
            }
            return newParameter;
        }

    }
}
  
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{

    /// <summary>
    /// Definition of parameter ImpinjTestMicrocontrollerCmd.
    /// </summary>
    public class PARAM_ImpinjTestMicrocontrollerCmd : PARAM_Custom
    {
        /// <summary>
        /// Returns the vendor ID of a custom parameter. 
        /// </summary>
        public UInt32 VENDOR_ID
        {
            get
            {
                return VendorIdentifier;
            }
        }
        /// <summary>
        /// Returns the vendor specific subtype of a custom parameter. 
        /// </summary>
        public UInt32 SUB_TYPE
        {
            get
            {
                return ParameterSubtype;
            }
        }

        /// <summary>
        /// The command text; it starts empty rather than null, so the encoders always write its
        /// count prefix.
        /// </summary>
        public string MicrocontrollerCmd = string.Empty;
        /// <summary>
        /// Passed as the length argument when the command string is converted to bits.
        /// </summary>
        private Int16 MicrocontrollerCmd_len;

        /// <summary>
        /// Nested custom parameters, encoded after the command string and filled during decoding
        /// only through AddCustomParameter.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		
        /// <summary>
        /// PARAM constructor
        /// </summary>
        public PARAM_ImpinjTestMicrocontrollerCmd()
		    {
            VendorIdentifier = 25882U;
            // Same vendor identifier as the other two classes; only this subtype distinguishes the
            // command parameter during decoding.
            ParameterSubtype = 1034U;
		    }

        /// <summary>
        /// Add a custom parameter in encoder format to the custom parameter parameter list.
        /// </summary>
        /// <param name="param"></param>
        public Boolean AddCustomParameter(ICustom_Parameter param)
        {
           // Keeps parameters carrying the command marker interface or of exact type PARAM_Custom,
           // and returns false for anything else so decoding can stop.
           if (param is IImpinjTestMicrocontrollerCmd_Custom_Param)
                this.Custom.Add(param);
            else if (param.GetType() == typeof(PARAM_Custom))
                this.Custom.Add(param);
            else
                return false;
            return true;
        }

        /// <summary>
        ///    Encode this message to binary array 
        /// </summary>
        /// <param name="bArr">the target to append on </param>
        public override void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            // Remembered so the length slot 16 bits later can be patched once the string and
            // nested parameters are in place.
            int current = bArr.Length;
            if (this.tvCoding)
            {
                // TV form is one set bit and a 7-bit type; no length is written for it.
                int index0 = bArr.Length; bArr.Length = bArr.Length + 1; bArr[index0] = true;
                Util.AppendIntToBitArray((UInt32)this.typeID, 7, bArr);
            }
            else
            {
                // TLV header: reserved bits, 10-bit type, and a blank 16-bit length slot.
                bArr.Length = bArr.Length + 6;
                Util.AppendIntToBitArray((UInt32)this.typeID, 10, bArr);
                bArr.Length = bArr.Length + 16;
            }
            Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);
            Util.AppendIntToBitArray(this.ParameterSubtype, 32, bArr);
            if (MicrocontrollerCmd != null)
            {
                try
                {
                    // The string goes out as a 16-bit count of its characters followed by the
                    // converted text; for example, "AB" writes a count of 2. If the conversion
                    // throws, whatever was already appended stays.
                    Util.AppendIntToBitArray((UInt32)this.MicrocontrollerCmd.Length, 16, bArr);
                    Util.AppendObjToBitArray(this.MicrocontrollerCmd, MicrocontrollerCmd_len, bArr);
                }
                catch { }
            }
            if (this.Custom != null)
            {
                int Custom_count = this.Custom.Length;
                // Nested parameters follow the string, each writing its own header and length.
                for (int i = 0; i < Custom_count; i++)
                {
                    ((IParameter)Custom[i]).AppendToBitArray(bArr);
                }
            }
            if (!this.tvCoding)
            {
                // Byte length from the header start to the current end, including the string and
                // all nested parameters.
                BitArray length1 = Util.ConvertIntToBitArray((UInt32)((uint)((bArr.Length - current) / 8)), 16);
                for (int index1 = 0; index1 < length1.Length; index1++)
                {
                    bArr[current + 16 + index1] = length1[index1];
                }
            }

            return;
        }

        /// <summary>
        ///    Encode this message to binary array 
        /// </summary>
        /// <param name="bit_array">Encoded target </param>
        /// <param name="cursor">bit_array index to write to </param> 
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // Writes the same layout as AppendToBitArray into a preallocated bool array, and
            // advances the shared cursor.
            int current = cursor;
            if (this.tvCoding)
            {
                bit_array[cursor] = true; cursor += 1;
                Util.ConvertIntToBitArray(this.typeID, 7).CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                cursor += 6;
                Util.ConvertIntToBitArray(this.typeID, 10).CopyTo(bit_array, cursor);
                cursor += 10;
                cursor += 16;
            }
            Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            if (MicrocontrollerCmd != null)
            {
                try
                {
                    // Count prefix first, then the string bits, matching the order
                    // DetermineFieldLength and ConvertBitArrayToObj read them in FromBitArray.
                    Util.ConvertIntToBitArray((UInt32)this.MicrocontrollerCmd.Length, 16).CopyTo(bit_array, cursor);
                    cursor += 16;
                    BitArray temp = Util.ConvertObjToBitArray(this.MicrocontrollerCmd, MicrocontrollerCmd_len);
                    temp.CopyTo(bit_array, cursor);
                    cursor += temp.Length;
                }
                catch { }
            }
            if (this.Custom != null)
            {
                int Custom_count = this.Custom.Length;
                // Nested parameters write at the shared cursor and move it forward.
                for (int i = 0; i < Custom_count; i++)
                {
                    ((IParameter)this.Custom[i]).ToBitArray(ref bit_array, ref cursor);
                }
            }

            if (!this.tvCoding)
            {
                // Backfills the length slot at current+16 with the number of whole bytes written.
                Util.ConvertIntToBitArray((UInt32)(cursor - current) / 8, 16).CopyTo(bit_array, current + 16);
            }

            return;
        }

        /// <summary>
        ///  Decode the given binary array 
        /// </summary>
        /// <param name="bit_array">encoded array </param>
        /// <param name="cursor">index in the array </param>
        /// <param name="length">array bit length </param>
        /// <returns>decoded message. null if the itemType is not consistent with the type of this parameter instance </returns>
        public static PARAM_ImpinjTestMicrocontrollerCmd FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // No bits are left to read, so null is returned without moving the cursor.
            if (cursor >= length) return null;

            int  fieldLen;
            int current = cursor; // if the current ubit_array has not enough length for TLV or TV format decoding, 
            // restore the cursor to this index and return null; 
            object fieldValue = null;
            // Instance a new object representing the encoded parameter
            PARAM_ImpinjTestMicrocontrollerCmd newParameter = new PARAM_ImpinjTestMicrocontrollerCmd();
            // begin to decode
            newParameter.tvCoding = bit_array[cursor];
            // TV-coded input is not decoded here; the cursor is still at its starting bit.
            if (newParameter.tvCoding)
            {
                return null;
            }
			
            cursor += 6;
            // Rewinds to the start on a type mismatch so other decoders can try the same bits.
            if (((UInt16)Util.CalculateVal(ref bit_array, ref cursor, 10)) != newParameter.TypeID)
            {
                cursor = current;
                return null;
            }
			
            // The declared byte length fixes where this parameter ends in the bit array.
            newParameter.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
            int current_endpos = current + newParameter.length * 8;
            UInt32 VendorIdentifier_value = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 ParameterSubtype_value = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            // Vendor identifier or subtype mismatch restores the cursor and yields null, leaving
            // the bits for another custom decoder.
            if (newParameter.VendorIdentifier != VendorIdentifier_value ||
                newParameter.ParameterSubtype != ParameterSubtype_value)
            {
                cursor = current;
                return null;
            }
			
            // The header must fit both the available data and the declared length; otherwise an
            // exception is thrown.
            if (cursor > length || cursor > current_endpos)
            {
                throw (new Exception("Input data is not a complete LLRP message"));
            }
			
            // extract field values, add joined optional data.
			
            fieldLen = Util.DetermineFieldLength(ref bit_array, ref cursor);
            // fieldLen is the count read from the 16-bit prefix, and it tells the conversion how
            // much text follows.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref fieldValue, typeof(string), fieldLen);
            newParameter.MicrocontrollerCmd = (string)fieldValue;

            // Remaining bits up to the declared end are decoded as nested custom parameters.
            while (cursor < current_endpos)
            {
                int subStartPosition = cursor;
                ICustom_Parameter custom;
                custom = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (custom != null && cursor <= current_endpos)
                {
                    // A refused nested parameter is rewound and ends decoding of this parameter's
                    // children.
                    if (!newParameter.AddCustomParameter(custom)) { cursor = subStartPosition; break; }
                }
                else if (custom == null) break;
            }
            return newParameter;
        }

        /// <summary>
        ///   Returns the custom parameter in its XML format.
        /// <returns> string, represents the Custom parameter in its XML format </returns>
        /// </summary>
        public override string ToString()
        {
            string retStr = "<EvreviaInt:ImpinjTestMicrocontrollerCmd";
            retStr += "\r\n";
            retStr += string.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retStr += string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retStr += string.Format("    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n");
            retStr += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
            retStr += ("\r\n");

            if (MicrocontrollerCmd != null)
            {
                // The string is written with the utf8v formatter, which FromXmlNode reverses.
                retStr += "  <EvreviaInt:MicrocontrollerCmd>"
                  + Util.ConvertArrayTypeToString(MicrocontrollerCmd, 
                  "utf8v", "")
                  + "</EvreviaInt:MicrocontrollerCmd>";
                retStr += ("\r\n");
            }

            if (Custom != null)
            {
                int len = Custom.Length;
                for (int i = 0; i < len; i++)
                {
                    // Nested parameters appear after the command element, indented.
                    retStr += Util.Indent(Custom[i].ToString());
                }
            }

            retStr += "</EvreviaInt:ImpinjTestMicrocontrollerCmd>";
            retStr += ("\r\n");
            return retStr;
        }

        /// <summary>
        /// Reads the command text and any custom child elements from an element that belongs to an
        /// XmlDocument.
        /// </summary>
        public static PARAM_ImpinjTestMicrocontrollerCmd FromXmlNode(XmlNode node)
        {
            ArrayList appliedCustomNodes = new ArrayList();
            string fieldString;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
       
            PARAM_ImpinjTestMicrocontrollerCmd newParameter = new PARAM_ImpinjTestMicrocontrollerCmd();
            fieldString = XmlUtil.GetNodeValue(node, "MicrocontrollerCmd");
            // The MicrocontrollerCmd child text is parsed as utf8v and cast to string.
            newParameter.MicrocontrollerCmd = (string)Util.ParseArrayTypeFromString(fieldString, "utf8v", "");
            string[] knownCustomNames = new string[] { };
            // Every custom child is a candidate, since the list of known names is empty.
            ArrayList unknownCustoms = XmlUtil.GetXmlNodeCustomChildren(node, knownCustomNames, nsmgr);
            if (unknownCustoms != null)
            {
                for (int i = 0; i < unknownCustoms.Count; i++)
                {
                    if (!appliedCustomNodes.Contains(unknownCustoms[i]))
                    {
                        ICustom_Parameter custom;
                        custom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)unknownCustoms[i]);
                        if (custom != null)
                        {
                            // Only nodes that were both decoded and accepted are remembered as
                            // applied.
                            if (newParameter.AddCustomParameter(custom)) appliedCustomNodes.Add(unknownCustoms[i]);
                        }
                    }
                }
            }
            return newParameter;
        }

    }
}
  
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{

    /// <summary>
    /// Definition of parameter ImpinjTestMicrocontrollerRsp.
    /// </summary>
    public class PARAM_ImpinjTestMicrocontrollerRsp : PARAM_Custom
    {
        /// <summary>
        /// Returns the vendor ID of a custom parameter. 
        /// </summary>
        public UInt32 VENDOR_ID
        {
            get
            {
                return VendorIdentifier;
            }
        }
        /// <summary>
        /// Returns the vendor specific subtype of a custom parameter. 
        /// </summary>
        public UInt32 SUB_TYPE
        {
            get
            {
                return ParameterSubtype;
            }
        }

        /// <summary>
        /// The response text; it defaults to empty, so its count prefix is always written.
        /// </summary>
        public string MicrocontrollerRsp = string.Empty;
        /// <summary>
        /// Passed as the length argument when the response string is converted.
        /// </summary>
        private Int16 MicrocontrollerRsp_len;

        /// <summary>
        /// Nested custom parameters that follow the response string in every encoding.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
		
        /// <summary>
        /// PARAM constructor
        /// </summary>
        public PARAM_ImpinjTestMicrocontrollerRsp()
		    {
            VendorIdentifier = 25882U;
            // The subtype that separates the response parameter from the command parameter with
            // the same vendor identifier.
            ParameterSubtype = 1035U;
		    }

        /// <summary>
        /// Add a custom parameter in encoder format to the custom parameter parameter list.
        /// </summary>
        /// <param name="param"></param>
        public Boolean AddCustomParameter(ICustom_Parameter param)
        {
           // Keeps parameters carrying the response marker interface or of exact type
           // PARAM_Custom; anything else makes the decoders stop.
           if (param is IImpinjTestMicrocontrollerRsp_Custom_Param)
                this.Custom.Add(param);
            else if (param.GetType() == typeof(PARAM_Custom))
                this.Custom.Add(param);
            else
                return false;
            return true;
        }

        /// <summary>
        ///    Encode this message to binary array 
        /// </summary>
        /// <param name="bArr">the target to append on </param>
        public override void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            // Start offset, used for the length backfill.
            int current = bArr.Length;
            if (this.tvCoding)
            {
                int index0 = bArr.Length; bArr.Length = bArr.Length + 1; bArr[index0] = true;
                Util.AppendIntToBitArray((UInt32)this.typeID, 7, bArr);
            }
            else
            {
                bArr.Length = bArr.Length + 6;
                Util.AppendIntToBitArray((UInt32)this.typeID, 10, bArr);
                // Leaves the 16-bit length slot blank until the whole parameter is appended.
                bArr.Length = bArr.Length + 16;
            }
            Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);
            Util.AppendIntToBitArray(this.ParameterSubtype, 32, bArr);
            if (MicrocontrollerRsp != null)
            {
                try
                {
                    // 16-bit character count of the response, then its converted text.
                    Util.AppendIntToBitArray((UInt32)this.MicrocontrollerRsp.Length, 16, bArr);
                    Util.AppendObjToBitArray(this.MicrocontrollerRsp, MicrocontrollerRsp_len, bArr);
                }
                catch { }
            }
            if (this.Custom != null)
            {
                int Custom_count = this.Custom.Length;
                for (int i = 0; i < Custom_count; i++)
                {
                    ((IParameter)Custom[i]).AppendToBitArray(bArr);
                }
            }
            if (!this.tvCoding)
            {
                // Total bytes from this parameter's header to the end of its last nested
                // parameter.
                BitArray length1 = Util.ConvertIntToBitArray((UInt32)((uint)((bArr.Length - current) / 8)), 16);
                for (int index1 = 0; index1 < length1.Length; index1++)
                {
                    bArr[current + 16 + index1] = length1[index1];
                }
            }

            return;
        }

        /// <summary>
        ///    Encode this message to binary array 
        /// </summary>
        /// <param name="bit_array">Encoded target </param>
        /// <param name="cursor">bit_array index to write to </param> 
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int current = cursor;
            if (this.tvCoding)
            {
                bit_array[cursor] = true; cursor += 1;
                Util.ConvertIntToBitArray(this.typeID, 7).CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                cursor += 6;
                Util.ConvertIntToBitArray(this.typeID, 10).CopyTo(bit_array, cursor);
                cursor += 10;
                cursor += 16;
            }
            Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            if (MicrocontrollerRsp != null)
            {
                try
                {
                    // Writes the count prefix before the text, the order FromBitArray expects.
                    Util.ConvertIntToBitArray((UInt32)this.MicrocontrollerRsp.Length, 16).CopyTo(bit_array, cursor);
                    cursor += 16;
                    BitArray temp = Util.ConvertObjToBitArray(this.MicrocontrollerRsp, MicrocontrollerRsp_len);
                    temp.CopyTo(bit_array, cursor);
                    cursor += temp.Length;
                }
                catch { }
            }
            if (this.Custom != null)
            {
                int Custom_count = this.Custom.Length;
                for (int i = 0; i < Custom_count; i++)
                {
                    ((IParameter)this.Custom[i]).ToBitArray(ref bit_array, ref cursor);
                }
            }

            if (!this.tvCoding)
            {
                // Length slot written last, once the cursor has passed all nested parameters.
                Util.ConvertIntToBitArray((UInt32)(cursor - current) / 8, 16).CopyTo(bit_array, current + 16);
            }

            return;
        }

        /// <summary>
        ///  Decode the given binary array 
        /// </summary>
        /// <param name="bit_array">encoded array </param>
        /// <param name="cursor">index in the array </param>
        /// <param name="length">array bit length </param>
        /// <returns>decoded message. null if the itemType is not consistent with the type of this parameter instance </returns>
        public static PARAM_ImpinjTestMicrocontrollerRsp FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // Returns null at or past the end of the data.
            if (cursor >= length) return null;

            int  fieldLen;
            int current = cursor; // if the current ubit_array has not enough length for TLV or TV format decoding, 
            // restore the cursor to this index and return null; 
            object fieldValue = null;
            // Instance a new object representing the encoded parameter
            PARAM_ImpinjTestMicrocontrollerRsp newParameter = new PARAM_ImpinjTestMicrocontrollerRsp();
            // begin to decode
            newParameter.tvCoding = bit_array[cursor];
            // Only TLV encodings are accepted; nothing has been consumed yet.
            if (newParameter.tvCoding)
            {
                return null;
            }
			
            cursor += 6;
            // Type mismatch restores the cursor and returns null.
            if (((UInt16)Util.CalculateVal(ref bit_array, ref cursor, 10)) != newParameter.TypeID)
            {
                cursor = current;
                return null;
            }
			
            newParameter.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // End position in bits is the start plus the declared byte length times eight.
            int current_endpos = current + newParameter.length * 8;
            UInt32 VendorIdentifier_value = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 ParameterSubtype_value = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            if (newParameter.VendorIdentifier != VendorIdentifier_value ||
                newParameter.ParameterSubtype != ParameterSubtype_value)
            {
                cursor = current;
                return null;
            }
			
            // Throws when the vendor identifier and subtype already reach past the data or the
            // declared length.
            if (cursor > length || cursor > current_endpos)
            {
                throw (new Exception("Input data is not a complete LLRP message"));
            }
			
            // extract field values, add joined optional data.
			
            fieldLen = Util.DetermineFieldLength(ref bit_array, ref cursor);
            // Reads the response text whose count came from the 16-bit prefix just consumed.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref fieldValue, typeof(string), fieldLen);
            newParameter.MicrocontrollerRsp = (string)fieldValue;

            while (cursor < current_endpos)
            {
                int subStartPosition = cursor;
                ICustom_Parameter custom;
                custom = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (custom != null && cursor <= current_endpos)
                {
                    // Stops at the first nested parameter this class refuses, with the cursor
                    // rewound to it.
                    if (!newParameter.AddCustomParameter(custom)) { cursor = subStartPosition; break; }
                }
                else if (custom == null) break;
            }
            // Returned with the TLV flag and the decoded length kept from the input.
            return newParameter;
        }

        /// <summary>
        ///   Returns the custom parameter in its XML format.
        /// <returns> string, represents the Custom parameter in its XML format </returns>
        /// </summary>
        public override string ToString()
        {
            // XML form: namespace declarations, the response child, then indented nested
            // parameters.
            string retStr = "<EvreviaInt:ImpinjTestMicrocontrollerRsp";
            retStr += "\r\n";
            retStr += string.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retStr += string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            retStr += string.Format("    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n");
            retStr += string.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
            retStr += ("\r\n");

            if (MicrocontrollerRsp != null)
            {
                // Rendered with utf8v, the format that FromXmlNode parses.
                retStr += "  <EvreviaInt:MicrocontrollerRsp>"
                  + Util.ConvertArrayTypeToString(MicrocontrollerRsp, 
                  "utf8v", "")
                  + "</EvreviaInt:MicrocontrollerRsp>";
                retStr += ("\r\n");
            }

            if (Custom != null)
            {
                int len = Custom.Length;
                for (int i = 0; i < len; i++)
                {
                    retStr += Util.Indent(Custom[i].ToString());
                }
            }

            retStr += "</EvreviaInt:ImpinjTestMicrocontrollerRsp>";
            retStr += ("\r\n");
            return retStr;
        }

        /// <summary>
        /// Parses the response text and any custom children from a node inside an XmlDocument.
        /// </summary>
        public static PARAM_ImpinjTestMicrocontrollerRsp FromXmlNode(XmlNode node)
        {
            ArrayList appliedCustomNodes = new ArrayList();
            string fieldString;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
       
            PARAM_ImpinjTestMicrocontrollerRsp newParameter = new PARAM_ImpinjTestMicrocontrollerRsp();
            fieldString = XmlUtil.GetNodeValue(node, "MicrocontrollerRsp");
            // The MicrocontrollerRsp child is parsed as utf8v.
            newParameter.MicrocontrollerRsp = (string)Util.ParseArrayTypeFromString(fieldString, "utf8v", "");
            string[] knownCustomNames = new string[] { };
            ArrayList unknownCustoms = XmlUtil.GetXmlNodeCustomChildren(node, knownCustomNames, nsmgr);
            if (unknownCustoms != null)
            {
                for (int i = 0; i < unknownCustoms.Count; i++)
                {
                    if (!appliedCustomNodes.Contains(unknownCustoms[i]))
                    {
                        ICustom_Parameter custom;
                        custom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)unknownCustoms[i]);
                        if (custom != null)
                        {
                            // Nested nodes that AddCustomParameter refuses are skipped; accepted
                            // ones are recorded so that a node listed twice is added only once.
                            if (newParameter.AddCustomParameter(custom)) appliedCustomNodes.Add(unknownCustoms[i]);
                        }
                    }
                }
            }
            return newParameter;
        }

    }
}
