/*
 * Holds one vendor-specific LLRP custom parameter made of a single 16-bit timing-retries mode enum
 * plus optional nested custom parameters, and converts it between object, LLRP binary and XML
 * forms. Binary encoding runs through AppendToBitArray on a growing buffer or ToBitArray on a
 * fixed array with a shared cursor. Both write the header, vendor and subtype words, the mode and
 * each nested parameter, then patch the 16-bit length field. FromBitArray reverses this and
 * rewinds the cursor on a mismatch so the caller can try another type. ToString and FromXmlNode
 * form the XML pair, and both decoders route nested parameters through AddCustomParameter.
 */
using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    public class PARAM_ImpinjEnableOpSpecNumRetries : PARAM_Custom
    {
        public uint VENDOR_ID
        {
            get
            {
                return this.VendorIdentifier;
            }
        }

        public uint SUB_TYPE
        {
            get
            {
                return this.ParameterSubtype;
            }
        }

        /// <summary>
        /// Written to and read from the wire as 16 bits; FromXmlNode expects the enum member name
        /// as ToString prints it.
        /// </summary>
        public ENUM_ImpinjOpSpecNumRetriesMode OpSpecNumRetriesMode;
        /// <summary>
        /// Bit width used by both encoders; FromBitArray reads a literal 16, so the two must stay
        /// equal.
        /// </summary>
        private short OpSpecNumRetriesMode_len = 16;

        /// <summary>
        /// Nested parameters in wire order; the decoders fill it only through AddCustomParameter.
        /// </summary>
        public readonly CustomParameterArrayList Custom =
            new CustomParameterArrayList();

        /// <summary>
        /// The vendor and subtype set here are what FromBitArray compares incoming words against,
        /// so a new instance serves as the reference for matching.
        /// </summary>
        public PARAM_ImpinjEnableOpSpecNumRetries()
            : base()
        {
            this.VendorIdentifier = 25882;
            this.ParameterSubtype = 1018;
        }
        /// <summary>
        /// Accepts a parameter that implements the marker interface or whose runtime type is
        /// exactly PARAM_Custom, since GetType equality excludes subclasses. Anything else is not
        /// added and returns false, which FromBitArray uses to stop and rewind.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IImpinjEnableOpSpecNumRetries_Custom_Param)
            {
                this.Custom.Add(param);
                return true;
            }
            else if (param.GetType() == typeof (PARAM_Custom))
            {
                this.Custom.Add(param);
                return true;
            }
            return false;
        }

        public override void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            int i;
            // Start bit of this parameter, kept so the total length can be computed and patched in
            // afterwards.
            int test_len_position = bArr.Length;
            
            // TV form is one marker bit plus a 7-bit type, 8 bits in all, with no length field.
            if (this.tvCoding == true)
            {
                int temp_26 = bArr.Length;
                bArr.Length += 1;
                bArr[temp_26] = true;
                Util.AppendIntToBitArray(
                    (uint)this.typeID, 7, bArr);
            }
            else
            {
                // TLV form is 6 reserved bits, a 10-bit type and 16 bits left blank for the
                // length, which is filled in at the end.
                bArr.Length += 6;
                Util.AppendIntToBitArray(
                    (uint)this.typeID, 10, bArr);
                bArr.Length += 16;
            }
            
            Util.AppendIntToBitArray((uint) this.VendorIdentifier, 32, bArr);  // VendorIdentifier: uint32_t
            Util.AppendIntToBitArray((uint) this.ParameterSubtype, 32, bArr);  // ParameterSubtype: uint32_t
            try
            {
                Util.AppendObjToBitArray(this.OpSpecNumRetriesMode, this.OpSpecNumRetriesMode_len, bArr);
            } catch {}

            // Each nested parameter appends its own header and length after the mode, in list
            // order.
            if (this.Custom != null)
                for (i = 0; i < this.Custom.Length; i++) ((IParameter)this.Custom[i]).AppendToBitArray(bArr);

            // Set the tv or parameter length
            if (this.tvCoding != true)
            {
                // Length in bytes covers the whole parameter, header included. With no nested
                // parameters that is 6+10+16+32+32+16 = 112 bits, or 14 bytes. It lands at
                // start+16 because the reserved bits and type fill the first 16 bits.
                BitArray temp_27 = Util.ConvertIntToBitArray(
                    ((uint)((int)(bArr.Length - test_len_position) / 8)), 16);
                for (int j = 0; j < temp_27.Length; j++)
                    bArr[test_len_position + 16 + j] = temp_27[j];
            }
        }

        /// <summary>
        /// Same layout as AppendToBitArray, but into a preallocated array that must already be
        /// large enough; cursor ends just past this parameter.
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int i;
            int test_len_position = cursor;

            if (this.tvCoding == true)
            {
                bit_array[cursor] = true;
                cursor += 1;
                Util.ConvertIntToBitArray(
                    (uint)this.typeID, 7).CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // Reserved bits and the length placeholder are skipped rather than written; the
                // length is written at the end.
                cursor += 6;
                Util.ConvertIntToBitArray(
                    (uint)this.typeID, 10).CopyTo(bit_array, cursor);
                cursor += 10;
                cursor += 16;
            }
            
            Util.ConvertIntToBitArray((uint) this.VendorIdentifier, 32).CopyTo(bit_array, cursor);  // VendorIdentifier: uint32_t
            cursor += 32;
            Util.ConvertIntToBitArray((uint) this.ParameterSubtype, 32).CopyTo(bit_array, cursor);  // ParameterSubtype: uint32_t
            cursor += 32;
            try
            {
                BitArray temp_29 = Util.ConvertObjToBitArray(this.OpSpecNumRetriesMode, this.OpSpecNumRetriesMode_len);
                temp_29.CopyTo(bit_array, cursor);
                cursor += temp_29.Length;
            } catch {}

            if (this.Custom != null)
                for (i = 0; i < this.Custom.Length; i++) ((IParameter)this.Custom[i]).ToBitArray(ref bit_array, ref cursor);

            // Set the tv or parameter length
            if (this.tvCoding != true)
            {
	            // Patches the byte length at start+16, computed from how far the cursor moved.
	            Util.ConvertIntToBitArray(
                    ((uint)((int)(cursor - test_len_position) / 8)), 16).CopyTo(bit_array, test_len_position + 16);
            }
        }

        /// <summary>
        /// length is the bit index where usable input ends. Returns null with the cursor unchanged
        /// when the data is not this parameter, so callers can probe several types in turn.
        /// </summary>
        public static PARAM_ImpinjEnableOpSpecNumRetries FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            if (cursor >= length)
                return null;

            int startOfObjInBits;
            ArrayList replacementCustomParameter;
            object decodedvalue;
            startOfObjInBits = cursor;
            int temp_30;
            int endOfObjInBits;
            UInt32 vendorID;
            UInt32 subType;
            replacementCustomParameter = new ArrayList();
            decodedvalue = null;
            PARAM_ImpinjEnableOpSpecNumRetries temp_31 = new PARAM_ImpinjEnableOpSpecNumRetries();

            // Check if this is a TLV Parameter
            temp_31.tvCoding = bit_array[cursor];
            // A TV-coded parameter cannot be this type; the cursor has not moved yet, so no rewind
            // is needed.
            if (temp_31.tvCoding == true)
                 return null;

            // Move cursor past reserved bits for TLV
            cursor = cursor + 6;

            // 'type' attribute
            if ((UInt32)Util.CalculateVal(ref bit_array, ref cursor, 10) != temp_31.TypeID)
            {
                // Wrong type number: rewind to the start so the next candidate decoder sees the
                // same bits.
                cursor = startOfObjInBits;
                return null;
            }

            // Next attribute...
            temp_31.length = (UInt16) Util.DetermineFieldLength(ref bit_array, ref cursor);
            // The header length is in bytes, so a length of 14 gives an end 112 bits past the
            // start.
            endOfObjInBits = startOfObjInBits + (temp_31.length * 8);
                
            // Check VendorID and SubType
            vendorID = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            subType = (UInt32)Util.CalculateVal(ref bit_array, ref cursor, 32);
            // Same type but a different vendor or subtype belongs to another custom parameter, so
            // rewind and decline.
            if (temp_31.VendorIdentifier != vendorID ||
                temp_31.ParameterSubtype != subType)
            {
                cursor = startOfObjInBits;
                return null;
            }

            // The header must not run past the input or past the parameter's declared size.
            if (cursor > length || cursor > endOfObjInBits)
                throw new Exception("Input data is not a complete LLRP message");

            
            // The mode is read as a 16-bit unsigned value and cast to the enum; a number with no
            // named member is still stored.
            temp_30 = 16;
            Util.ConvertBitArrayToObj(
                ref bit_array, ref cursor, ref decodedvalue, typeof (System.UInt32), temp_30);
            temp_31.OpSpecNumRetriesMode =
            (ENUM_ImpinjOpSpecNumRetriesMode) (UInt32) decodedvalue;
            // Decodes nested custom parameters until the declared end. It stops when the factory
            // returns null, when a parameter overruns the end, or when AddCustomParameter rejects
            // one. A rejected parameter's bits are un-read so the caller sees them.
            while (cursor < endOfObjInBits)
            {
                int stateBeforeLastAddCustom;
                ICustom_Parameter p;
                stateBeforeLastAddCustom = cursor;
                p = CustomParamDecodeFactory.DecodeCustomParameter(
                    ref bit_array, ref cursor, length);
                if (p != null && cursor <= endOfObjInBits)
                {
                    if (!temp_31.AddCustomParameter(p))
                    {
                        cursor = stateBeforeLastAddCustom;
                        break;
                    }
                    replacementCustomParameter.Add(p);
                }
                else
                    break;
            }

            // The cursor now sits after the last accepted nested parameter, which is the declared
            // end when everything was consumed.
            return temp_31;
        }

        /// <summary>
        /// Creates a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            int i;
            string str;

            str = "<EvreviaInt:ImpinjEnableOpSpecNumRetries";
            str += "\r\n";
            str += String.Format("    xmlns=\"{0}\"\n",
                            "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            str += String.Format("    xmlns:{0}=\"{1}\"\n",
                            "EvreviaInt",
                            "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            str += String.Format("    xsi:schemaLocation=\"{0} {1}\"",
                                            "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44",
                            "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n";
            str += ">";
            str += "\r\n";
            // The enum is written by member name, the form FromXmlNode parses back.
            str += "  <EvreviaInt:OpSpecNumRetriesMode>" +
            this.OpSpecNumRetriesMode.ToString() + "</EvreviaInt:OpSpecNumRetriesMode>";
            str += "\r\n";
            // Each nested parameter prints its own element, indented one level under this one.
            if (this.Custom != null)
                for (i = 0; i < this.Custom.Length; i++)
                    str += Util.Indent(this.Custom[i].ToString());
            str += "</EvreviaInt:ImpinjEnableOpSpecNumRetries>";
            str += "\r\n";
            return str;
        }

        /// <summary>
        /// Builds the parameter from an XML element; node must belong to a document, since its name
        /// table seeds the namespace manager.
        /// </summary>
        public static PARAM_ImpinjEnableOpSpecNumRetries FromXmlNode(XmlNode node)
        {
            int i;
            string str;
            ArrayList replacementCustomParameter;
            XmlNamespaceManager nsmgr;
            ICustom_Parameter p;
            replacementCustomParameter = new ArrayList();
            // Prefix mappings used when locating custom child elements.
            nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsmgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            PARAM_ImpinjEnableOpSpecNumRetries temp_36 =
            new PARAM_ImpinjEnableOpSpecNumRetries();
            str = XmlUtil.GetNodeValue(node, "OpSpecNumRetriesMode");
            // Enum.Parse takes member names or numeric text; it throws on an unknown name and on a
            // missing child value.
            temp_36.OpSpecNumRetriesMode =
            (ENUM_ImpinjOpSpecNumRetriesMode) Enum.Parse(typeof(ENUM_ImpinjOpSpecNumRetriesMode), str);
            String[] customDefaults = new String[0];
            ArrayList customNodeList = XmlUtil.GetXmlNodeCustomChildren(node, customDefaults, nsmgr);
            if (customNodeList != null)
            {
                for (i = 0; i < customNodeList.Count; i++) {
                    // Skips a node already accepted, so duplicates in the list are added once.
                    if (!replacementCustomParameter.Contains(customNodeList[i])) {
                        p = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customNodeList[i]);
                        if (p != null) {
                            // A rejected node is simply dropped and the loop goes on, unlike
                            // binary decoding, which stops at the first rejection.
                            if (temp_36.AddCustomParameter(p)) {
                                replacementCustomParameter.Add(customNodeList[i]);
                            }
                        }
                    }
                }
            }

            return temp_36;
        }

    }
}
