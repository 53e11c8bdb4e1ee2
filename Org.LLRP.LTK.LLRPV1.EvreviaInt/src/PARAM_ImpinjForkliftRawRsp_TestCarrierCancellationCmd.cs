/*
 * Two vendor-defined custom LLRP parameters, each with a fixed vendor identifier and subtype set
 * in its constructor. The first carries a byte and a byte array, and the second carries a 16-bit
 * value and a 16-bit array; each can also hold nested custom parameters. Each class converts in
 * four ways: to binary through AppendToBitArray or ToBitArray, from binary through the static
 * FromBitArray, to XML text through ToString, and from XML through the static FromXmlNode. The
 * binary encoders write the header with an empty length slot and fill it only after the fixed
 * fields and every nested parameter are written. The decoders check type, vendor and subtype
 * before reading fields in a fixed order, then collect trailing nested parameters through
 * AddCustomParameter.
 */
using System;
using System.Xml;
using System.Collections;

using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    // EvreviaInt at version 10.44.00

    public class PARAM_ImpinjForkliftRawRsp : Org.LLRP.LTK.LLRPV1.PARAM_Custom
    {
        /// <summary>
        /// Read-only views of the vendor identifier and subtype inherited from PARAM_Custom. The
        /// constructor assigns both values.
        /// </summary>
        public uint VENDOR_ID { get { return this.VendorIdentifier; } }
        public uint SUB_TYPE { get { return this.ParameterSubtype; } }

        /// <summary>
        /// FromBitArray decodes this from exactly 8 bits. ToString and FromXmlNode format it as
        /// "u8".
        /// </summary>
        public System.Byte CmdStatus;
        private Int16 CmdStatus_len;
        /// <summary>
        /// Variable-length payload. In binary it is preceded by a 16-bit element count, and in XML
        /// it is written and parsed as hex.
        /// </summary>
        public Org.LLRP.LTK.LLRPV1.DataType.ByteArray Response = new Org.LLRP.LTK.LLRPV1.DataType.ByteArray();
        private Int16 Response_len;
        /// <summary>
        /// Holds nested custom parameters in the order they were added, and every encoder emits
        /// them in that order after the fixed fields. The decoders add to it only through
        /// AddCustomParameter, so rejected types never land here.
        /// </summary>
        public readonly Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList Custom = new Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList();

        /// <summary>
        /// Fixes the vendor identifier and subtype. FromBitArray compares decoded values against
        /// these to decide whether the bits belong to this class.
        /// </summary>
        public PARAM_ImpinjForkliftRawRsp() : base()
        {
            this.VendorIdentifier = 0x00006512;
            this.ParameterSubtype = 0x000003F2;
        }

        /// <summary>
        /// Accepts a parameter whose type implements the class-specific marker interface, or whose
        /// exact runtime type is the base PARAM_Custom. A subclass of PARAM_Custom without the
        /// interface is refused and false is returned. A null argument fails the interface test and
        /// then throws at GetType.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IImpinjForkliftRawRsp_Custom_Param)
            {
                Custom.Add(param); return true;
            }
            if (param.GetType() == typeof(Org.LLRP.LTK.LLRPV1.PARAM_Custom))
            {
                Custom.Add(param); return true;
            }
            return false;
        }

        /// <summary>
        /// Appends this parameter to a growing bit array. In TV form it writes a 1 bit and a 7-bit
        /// type. Otherwise it writes a 32-bit header: 6 reserved bits, a 10-bit type and a 16-bit
        /// length slot.
        /// </summary>
        override public void AppendToBitArray(Org.LLRP.LTK.LLRPV1.DataType.AutoGrowingBitArray bArr)
        {
            int iStartLen = bArr.Length;
            // TV form has no length field, so the length back-patch at the end is skipped for it.
            if (this.tvCoding)
            {
                int iLen = bArr.Length;
                bArr.Length++;
                bArr[iLen] = true;
                Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray(this.typeID, 7, bArr);
            }
            else
            {
                // The 6 reserved bits and the 16-bit length slot are only reserved by growing
                // Length. The length is written into them after the body is complete.
                bArr.Length += 6;
                Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray(this.typeID, 10, bArr);
                bArr.Length += 16;
            }
            // Vendor and subtype follow the header as two 32-bit words. With TLV coding the fixed
            // fields therefore start 96 bits (12 bytes) after iStartLen.
            Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray((UInt32)this.VendorIdentifier, 32, bArr);
            Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray((UInt32)this.ParameterSubtype, 32, bArr);
            if (CmdStatus != null)
            {
                try
                {
                    Org.LLRP.LTK.LLRPV1.DataType.Util.AppendObjToBitArray(CmdStatus, this.CmdStatus_len, bArr);
                }
                catch {}
            }
            if (Response != null)
            {
                try
                {
                    // The count is the number of elements, not bits. FromBitArray reads it back
                    // through DetermineFieldLength before decoding the array.
                    Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray((UInt32)Response.Count, 16, bArr);
                    Org.LLRP.LTK.LLRPV1.DataType.Util.AppendObjToBitArray(Response, this.Response_len, bArr);
                }
                catch {}
            }
            // Nested parameters append themselves to the same array, so their bits fall inside
            // this parameter's span and count toward the length patched below.
            if (Custom != null)
            {
                for (int i = 0; i < Custom.Length; i++)
                {
                    this.Custom[i].AppendToBitArray(bArr);
                }
            }
            // Total bits since iStartLen are divided by 8 to give bytes; integer division drops
            // any remainder. For example, 160 bits gives 20, which is written as 16 bits at
            // iStartLen + 16, right after the reserved and type bits.
            if (this.tvCoding == false)
            {
                BitArray barr = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)(bArr.Length - iStartLen) / 8, 16);
                for (int i = 0; i < barr.Length; i++) bArr[iStartLen + 16 + i] = barr[i];
            }
        }

        /// <summary>
        /// Writes the same layout into a preallocated bool array at cursor and advances cursor past
        /// it. The caller must size the array to fit, including all nested parameters.
        /// </summary>
        override public void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int iStartLen = cursor;
            if (this.tvCoding)
            {
                bit_array[cursor] = true; cursor++;
                Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray(this.typeID, 7).CopyTo(bit_array, cursor); cursor += 7;
            }
            else
            {
                // The cursor skips the reserved bits and the length slot instead of writing them,
                // and the final step fills in the length slot.
                cursor += 6;
                Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray(this.typeID, 10).CopyTo(bit_array, cursor); cursor += 10;
                cursor += 16;
            }
            Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)this.VendorIdentifier, 32).CopyTo(bit_array, cursor); cursor += 32;
            Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)this.ParameterSubtype, 32).CopyTo(bit_array, cursor); cursor += 32;
            if (CmdStatus != null)
            {
                try
                {
                    System.Collections.BitArray tmpBArr_CmdStatus = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertObjToBitArray(CmdStatus, this.CmdStatus_len);
                    tmpBArr_CmdStatus.CopyTo(bit_array, cursor); cursor += tmpBArr_CmdStatus.Length;
                }
                catch {}
            }
            if (Response != null)
            {
                try
                {
                    System.Collections.BitArray tmpBArr_Response = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)Response.Count, 16);
                    tmpBArr_Response.CopyTo(bit_array, cursor); cursor += 16;
                    tmpBArr_Response = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertObjToBitArray(Response, this.Response_len);
                    tmpBArr_Response.CopyTo(bit_array, cursor); cursor += tmpBArr_Response.Length;
                }
                catch {}
            }
            if (Custom != null)
            {
                for (int i = 0; i < Custom.Length; i++)
                {
                    this.Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }
            if (this.tvCoding == false)
            {
                // Patches the byte length at the same offset as AppendToBitArray, counted from
                // iStartLen to the final cursor, so it includes nested parameters.
                Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)(cursor - iStartLen) / 8, 16).CopyTo(bit_array, iStartLen + 16);
            }
        }

        #region static convert back

        /// <summary>
        /// Decodes one instance starting at cursor. It returns null when the bits do not match this
        /// class, leaving cursor at its start so a caller can try another decoder. It throws when
        /// the declared length or the input runs out mid-field.
        /// </summary>
        public static PARAM_ImpinjForkliftRawRsp FromBitArray(
            ref System.Collections.BitArray bit_array, ref int cursor, int length)
        {
            // Nothing left to read; null tells the caller no parameter is here.
            if (cursor >= length) return null;
            int iFieldLen = 0;
            int cursorStart = cursor;
            System.Collections.ArrayList processedParamList = new System.Collections.ArrayList();
            object par_val = null;

            PARAM_ImpinjForkliftRawRsp tmpParam = new PARAM_ImpinjForkliftRawRsp();

            // The first bit set means TV form. This class only decodes TLV, so it returns null;
            // cursor has not moved yet.
            tmpParam.tvCoding = bit_array[cursor];
            if (tmpParam.tvCoding == true) { return null; }

            cursor += 6;
            // Skips the 6 reserved bits, then compares the 10-bit type. On a mismatch it rewinds
            // so the same bits can be offered elsewhere.
            if ((int)(UInt64)(Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 10)) != tmpParam.TypeID)
            {
                cursor = cursorStart;
                return null;
            }

            // The length field counts bytes from the start of the parameter, header included.
            tmpParam.length = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
            // Converts that byte length into an absolute bit position bounding this parameter. For
            // example, cursorStart 0 and length 18 give a stop at bit 144.
            int iStopPosition = cursorStart + tmpParam.length * 8;

            UInt32 iVendorIdentifier = (UInt32)(UInt64)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 iParameterSubtype = (UInt32)(UInt64)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            // Another vendor's custom parameter shares the type; it is rejected with the cursor
            // rewound, just like a type mismatch.
            if ((tmpParam.VendorIdentifier != iVendorIdentifier) || (tmpParam.ParameterSubtype != iParameterSubtype))
            {
                cursor = cursorStart;
                return null;
            }
            // The header must not overrun either the whole input or this parameter's declared
            // span.
            if (cursor > length || cursor > iStopPosition)
            {
                throw new System.Exception("Input data is not a complete LLRP message");
            }

            // CmdStatus has a fixed 8-bit width, unlike Response, whose width is read from the
            // data.
            iFieldLen = 8;
            Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref par_val, typeof(System.Byte), iFieldLen);
            tmpParam.CmdStatus = (System.Byte)par_val;
            if (cursor > length || cursor > iStopPosition)
            {
                throw new System.Exception("Input data is not a complete LLRP message");
            }

            // DetermineFieldLength consumes the element count written by the encoder, and that
            // count then sizes the ByteArray read.
            iFieldLen = Org.LLRP.LTK.LLRPV1.DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
            Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref par_val, typeof(Org.LLRP.LTK.LLRPV1.DataType.ByteArray), iFieldLen);
            tmpParam.Response = (Org.LLRP.LTK.LLRPV1.DataType.ByteArray)par_val;

            // Everything between the fixed fields and iStopPosition is treated as nested custom
            // parameters, decoded one by one through the factory.
            while (cursor < iStopPosition)
            {
                int cursorTemp = cursor;
                ICustom_Parameter par_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                // A parameter the factory cannot decode, or one this class refuses, ends the loop
                // with cursor rewound to its start, so the caller sees it as unconsumed. A decoded
                // parameter that ends past iStopPosition is not added, and the loop then exits
                // with cursor where that decode left it.
                if (par_param != null && cursor <= iStopPosition)
                {
                    if (!tmpParam.AddCustomParameter(par_param))
                    {
                        cursor = cursorTemp;
                        break;
                    }
                }
                else if (par_param == null)
                {
                    cursor = cursorTemp;
                    break;
                }
            } // end while 
            // Fields absent from the bits keep the defaults set by the constructor and field
            // initializers.
            return tmpParam;
        }

        #endregion // static convert back

        #region ToString

        /// <summary>
        /// Renders an XML element in the vendor namespace with namespace and schema-location
        /// attributes. Nested custom parameters are rendered by their own ToString and indented, so
        /// the output nests.
        /// </summary>
        public override string ToString()
        {
            string strOutput = "<EvreviaInt:ImpinjForkliftRawRsp";
            strOutput += "\r\n";
            strOutput += String.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            strOutput += String.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            strOutput += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            strOutput += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd");
            strOutput += "\r\n>";
            strOutput += "\r\n";
            if (CmdStatus != null)
            {
                strOutput += "  <EvreviaInt:CmdStatus>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.CmdStatus, "u8", "") + "</EvreviaInt:CmdStatus>";
                strOutput += "\r\n";
            }
            if (Response != null)
            {
                // Uses the "Hex" format, matching the format FromXmlNode passes to
                // ParseArrayTypeFromString.
                strOutput += "  <EvreviaInt:Response>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertArrayTypeToString(this.Response, "u8v", "Hex") + "</EvreviaInt:Response>";
                strOutput += "\r\n";
            }
            if (Custom != null)
            {
                for (int i = 0; i < Custom.Length; i++)
                {
                    strOutput += Org.LLRP.LTK.LLRPV1.DataType.Util.Indent(this.Custom[i].ToString());
                }
            }
            strOutput += "</EvreviaInt:ImpinjForkliftRawRsp>";
            strOutput += "\r\n";
            return strOutput;
        }

        #endregion // ToString

        #region FromXmlNode
        /// <summary>
        /// Builds the parameter from an XML element. The default and "llrp" prefixes map to the
        /// core schema, and "EvreviaInt" maps to the vendor schema, so custom children in either
        /// namespace can be found.
        /// </summary>
        public static PARAM_ImpinjForkliftRawRsp FromXmlNode(XmlNode node)
        {
            // Records custom child nodes already added, so a node appearing twice in customNodes
            // is added only once.
            System.Collections.ArrayList processedXmlNodes = new System.Collections.ArrayList();
            string strVal;
            // The default and "llrp" prefixes map to the same core namespace, so unprefixed and
            // llrp-prefixed custom children resolve alike.
            XmlNamespaceManager manager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            manager.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            manager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            manager.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

            PARAM_ImpinjForkliftRawRsp tmpParam = new PARAM_ImpinjForkliftRawRsp();


            // GetNodeValue looks up the child element by local name, and its text is parsed with
            // the same "u8" format ToString emits.
            strVal = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetNodeValue(node, "CmdStatus");
            tmpParam.CmdStatus = (System.Byte)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strVal, "u8", "");

            strVal = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetNodeValue(node, "Response");
            tmpParam.Response = (Org.LLRP.LTK.LLRPV1.DataType.ByteArray)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseArrayTypeFromString(strVal, "u8v", "Hex");

            string[] unused = {};
            // The empty list means no child names are excluded here. Elements the factory cannot
            // turn into a custom parameter are dropped in the loop below.
            System.Collections.ArrayList customNodes = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetXmlNodeCustomChildren(node, unused, manager);
            if (customNodes != null)
            {
                for (int i = 0; i < customNodes.Count; i++)
                {
                    if (!processedXmlNodes.Contains(customNodes[i]))
                    {
                        ICustom_Parameter val = Org.LLRP.LTK.LLRPV1.CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customNodes[i]);
                        if (val != null)
                        {
                            // A node is marked processed only if this class accepted its
                            // parameter; rejected ones are skipped without error.
                            if (tmpParam.AddCustomParameter(val)) { processedXmlNodes.Add(customNodes[i]); }
                        }
                    }
                }
            }
            return tmpParam;
        }
        #endregion // FromXmlNode
    }

    /// <summary>
    /// Same encoding, decoding and XML scheme as the class above, with its own subtype and a 16-bit
    /// scalar plus a 16-bit array as fixed fields.
    /// </summary>
    public class PARAM_ImpinjTestCarrierCancellationCmd : Org.LLRP.LTK.LLRPV1.PARAM_Custom
    {
        public uint VENDOR_ID { get { return this.VendorIdentifier; } }
        public uint SUB_TYPE { get { return this.ParameterSubtype; } }

        /// <summary>
        /// Decoded from a fixed 16-bit field and formatted as "u16" in XML.
        /// </summary>
        public System.UInt16 AntennaID;
        private Int16 AntennaID_len;
        /// <summary>
        /// Array of 16-bit values. The encoders write its element count in 16 bits before the
        /// values, and the XML form uses "u16v" with no hex format.
        /// </summary>
        public Org.LLRP.LTK.LLRPV1.DataType.UInt16Array ChannelList = new Org.LLRP.LTK.LLRPV1.DataType.UInt16Array();
        private Int16 ChannelList_len;
        public readonly Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList Custom = new Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList();

        /// <summary>
        /// Shares the vendor identifier with the class above; only the subtype differs, and
        /// FromBitArray uses that to tell the two apart.
        /// </summary>
        public PARAM_ImpinjTestCarrierCancellationCmd() : base()
        {
            this.VendorIdentifier = 0x00006512;
            this.ParameterSubtype = 0x000003F3;
        }

        /// <summary>
        /// Same acceptance rule as in the class above, keyed on this class's own marker interface.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IImpinjTestCarrierCancellationCmd_Custom_Param)
            {
                Custom.Add(param); return true;
            }
            if (param.GetType() == typeof(Org.LLRP.LTK.LLRPV1.PARAM_Custom))
            {
                Custom.Add(param); return true;
            }
            return false;
        }

        /// <summary>
        /// Emits the header, vendor, subtype, AntennaID, ChannelList count and values, then nested
        /// parameters. With TLV coding it back-patches the byte length at iStartLen + 16.
        /// </summary>
        override public void AppendToBitArray(Org.LLRP.LTK.LLRPV1.DataType.AutoGrowingBitArray bArr)
        {
            int iStartLen = bArr.Length;
            if (this.tvCoding)
            {
                int iLen = bArr.Length;
                bArr.Length++;
                bArr[iLen] = true;
                Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray(this.typeID, 7, bArr);
            }
            else
            {
                bArr.Length += 6;
                Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray(this.typeID, 10, bArr);
                bArr.Length += 16;
            }
            Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray((UInt32)this.VendorIdentifier, 32, bArr);
            Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray((UInt32)this.ParameterSubtype, 32, bArr);
            if (AntennaID != null)
            {
                try
                {
                    Org.LLRP.LTK.LLRPV1.DataType.Util.AppendObjToBitArray(AntennaID, this.AntennaID_len, bArr);
                }
                catch {}
            }
            if (ChannelList != null)
            {
                try
                {
                    // The count written here is elements, not bytes. For example, three channels
                    // write 3, and the decoder reads three 16-bit values after it.
                    Org.LLRP.LTK.LLRPV1.DataType.Util.AppendIntToBitArray((UInt32)ChannelList.Count, 16, bArr);
                    Org.LLRP.LTK.LLRPV1.DataType.Util.AppendObjToBitArray(ChannelList, this.ChannelList_len, bArr);
                }
                catch {}
            }
            if (Custom != null)
            {
                for (int i = 0; i < Custom.Length; i++)
                {
                    this.Custom[i].AppendToBitArray(bArr);
                }
            }
            if (this.tvCoding == false)
            {
                BitArray barr = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)(bArr.Length - iStartLen) / 8, 16);
                for (int i = 0; i < barr.Length; i++) bArr[iStartLen + 16 + i] = barr[i];
            }
        }

        /// <summary>
        /// Array-based counterpart of AppendToBitArray with the identical bit layout; cursor ends
        /// just past the last nested parameter.
        /// </summary>
        override public void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            int iStartLen = cursor;
            if (this.tvCoding)
            {
                bit_array[cursor] = true; cursor++;
                Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray(this.typeID, 7).CopyTo(bit_array, cursor); cursor += 7;
            }
            else
            {
                cursor += 6;
                Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray(this.typeID, 10).CopyTo(bit_array, cursor); cursor += 10;
                cursor += 16;
            }
            Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)this.VendorIdentifier, 32).CopyTo(bit_array, cursor); cursor += 32;
            Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)this.ParameterSubtype, 32).CopyTo(bit_array, cursor); cursor += 32;
            if (AntennaID != null)
            {
                try
                {
                    System.Collections.BitArray tmpBArr_AntennaID = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertObjToBitArray(AntennaID, this.AntennaID_len);
                    tmpBArr_AntennaID.CopyTo(bit_array, cursor); cursor += tmpBArr_AntennaID.Length;
                }
                catch {}
            }
            if (ChannelList != null)
            {
                try
                {
                    System.Collections.BitArray tmpBArr_ChannelList = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)ChannelList.Count, 16);
                    tmpBArr_ChannelList.CopyTo(bit_array, cursor); cursor += 16;
                    tmpBArr_ChannelList = Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertObjToBitArray(ChannelList, this.ChannelList_len);
                    tmpBArr_ChannelList.CopyTo(bit_array, cursor); cursor += tmpBArr_ChannelList.Length;
                }
                catch {}
            }
            if (Custom != null)
            {
                for (int i = 0; i < Custom.Length; i++)
                {
                    this.Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }
            if (this.tvCoding == false)
            {
                // Length covers everything from iStartLen to the final cursor, nested parameters
                // included, truncated to whole bytes.
                Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertIntToBitArray((UInt32)(cursor - iStartLen) / 8, 16).CopyTo(bit_array, iStartLen + 16);
            }
        }

        #region static convert back

        /// <summary>
        /// Decodes this parameter only when type, vendor and subtype all match. Otherwise it
        /// returns null with cursor at its starting position.
        /// </summary>
        public static PARAM_ImpinjTestCarrierCancellationCmd FromBitArray(
            ref System.Collections.BitArray bit_array, ref int cursor, int length)
        {
            if (cursor >= length) return null;
            int iFieldLen = 0;
            int cursorStart = cursor;
            System.Collections.ArrayList processedParamList = new System.Collections.ArrayList();
            object par_val = null;

            PARAM_ImpinjTestCarrierCancellationCmd tmpParam = new PARAM_ImpinjTestCarrierCancellationCmd();

            tmpParam.tvCoding = bit_array[cursor];
            // TV-coded input is not decoded by this class; null is returned before cursor moves.
            if (tmpParam.tvCoding == true) { return null; }

            cursor += 6;
            if ((int)(UInt64)(Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 10)) != tmpParam.TypeID)
            {
                cursor = cursorStart;
                return null;
            }

            tmpParam.length = (UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
            // Absolute bit position where this parameter ends. Nested parameters are read only
            // while cursor stays below it.
            int iStopPosition = cursorStart + tmpParam.length * 8;

            UInt32 iVendorIdentifier = (UInt32)(UInt64)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            UInt32 iParameterSubtype = (UInt32)(UInt64)Org.LLRP.LTK.LLRPV1.DataType.Util.CalculateVal(ref bit_array, ref cursor, 32);
            if ((tmpParam.VendorIdentifier != iVendorIdentifier) || (tmpParam.ParameterSubtype != iParameterSubtype))
            {
                cursor = cursorStart;
                return null;
            }
            if (cursor > length || cursor > iStopPosition)
            {
                throw new System.Exception("Input data is not a complete LLRP message");
            }

            // AntennaID always occupies 16 bits, so with TLV coding it ends 112 bits after
            // cursorStart.
            iFieldLen = 16;
            Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref par_val, typeof(System.UInt16), iFieldLen);
            tmpParam.AntennaID = (System.UInt16)par_val;
            if (cursor > length || cursor > iStopPosition)
            {
                throw new System.Exception("Input data is not a complete LLRP message");
            }

            // Reads the element count first; ConvertBitArrayToObj then reads that many 16-bit
            // values into the UInt16Array.
            iFieldLen = Org.LLRP.LTK.LLRPV1.DataType.Util.DetermineFieldLength(ref bit_array, ref cursor);
            Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref par_val, typeof(Org.LLRP.LTK.LLRPV1.DataType.UInt16Array), iFieldLen);
            tmpParam.ChannelList = (Org.LLRP.LTK.LLRPV1.DataType.UInt16Array)par_val;

            // Collects trailing nested parameters until the declared end. A parameter that is
            // undecodable or refused stops the loop with cursor rewound to its start.
            while (cursor < iStopPosition)
            {
                int cursorTemp = cursor;
                ICustom_Parameter par_param = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (par_param != null && cursor <= iStopPosition)
                {
                    if (!tmpParam.AddCustomParameter(par_param))
                    {
                        cursor = cursorTemp;
                        break;
                    }
                }
                else if (par_param == null)
                {
                    cursor = cursorTemp;
                    break;
                }
            } // end while 
            return tmpParam;
        }

        #endregion // static convert back

        #region ToString

        /// <summary>
        /// Emits the vendor-namespaced element, AntennaID and ChannelList as text, then each nested
        /// parameter indented one level.
        /// </summary>
        public override string ToString()
        {
            string strOutput = "<EvreviaInt:ImpinjTestCarrierCancellationCmd";
            strOutput += "\r\n";
            strOutput += String.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            strOutput += String.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            strOutput += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            strOutput += String.Format("    xsi:schemaLocation=\"{0} {1}\"", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd");
            strOutput += "\r\n>";
            strOutput += "\r\n";
            if (AntennaID != null)
            {
                strOutput += "  <EvreviaInt:AntennaID>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertValueTypeToString(this.AntennaID, "u16", "") + "</EvreviaInt:AntennaID>";
                strOutput += "\r\n";
            }
            if (ChannelList != null)
            {
                // The empty format argument keeps ChannelList in the plain form that FromXmlNode
                // parses with the same empty format.
                strOutput += "  <EvreviaInt:ChannelList>" + Org.LLRP.LTK.LLRPV1.DataType.Util.ConvertArrayTypeToString(this.ChannelList, "u16v", "") + "</EvreviaInt:ChannelList>";
                strOutput += "\r\n";
            }
            if (Custom != null)
            {
                for (int i = 0; i < Custom.Length; i++)
                {
                    strOutput += Org.LLRP.LTK.LLRPV1.DataType.Util.Indent(this.Custom[i].ToString());
                }
            }
            strOutput += "</EvreviaInt:ImpinjTestCarrierCancellationCmd>";
            strOutput += "\r\n";
            return strOutput;
        }

        #endregion // ToString

        #region FromXmlNode
        /// <summary>
        /// Builds the command from XML. AntennaID and ChannelList are read by local child name, and
        /// remaining custom children go through the decode factory and AddCustomParameter.
        /// </summary>
        public static PARAM_ImpinjTestCarrierCancellationCmd FromXmlNode(XmlNode node)
        {
            System.Collections.ArrayList processedXmlNodes = new System.Collections.ArrayList();
            string strVal;
            XmlNamespaceManager manager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            manager.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            manager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            manager.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

            PARAM_ImpinjTestCarrierCancellationCmd tmpParam = new PARAM_ImpinjTestCarrierCancellationCmd();


            strVal = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetNodeValue(node, "AntennaID");
            // The child text is parsed as an unsigned 16-bit value and cast to UInt16.
            tmpParam.AntennaID = (System.UInt16)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseValueTypeFromString(strVal, "u16", "");

            strVal = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetNodeValue(node, "ChannelList");
            // The array is parsed as "u16v" with the same empty format ToString uses.
            tmpParam.ChannelList = (Org.LLRP.LTK.LLRPV1.DataType.UInt16Array)Org.LLRP.LTK.LLRPV1.DataType.Util.ParseArrayTypeFromString(strVal, "u16v", "");

            string[] unused = {};
            System.Collections.ArrayList customNodes = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetXmlNodeCustomChildren(node, unused, manager);
            if (customNodes != null)
            {
                for (int i = 0; i < customNodes.Count; i++)
                {
                    if (!processedXmlNodes.Contains(customNodes[i]))
                    {
                        ICustom_Parameter val = Org.LLRP.LTK.LLRPV1.CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customNodes[i]);
                        if (val != null)
                        {
                            // Only accepted parameters are recorded in processedXmlNodes; a node
                            // the factory decodes but this class refuses is skipped quietly.
                            if (tmpParam.AddCustomParameter(val)) { processedXmlNodes.Add(customNodes[i]); }
                        }
                    }
                }
            }
            return tmpParam;
        }
        #endregion // FromXmlNode
    }
};
