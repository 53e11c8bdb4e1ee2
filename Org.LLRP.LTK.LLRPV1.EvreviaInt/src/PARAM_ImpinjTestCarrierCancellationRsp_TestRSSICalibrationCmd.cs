/*
 * Defines two vendor extension parameters for LLRP: a test response that holds an antenna, a list
 * of channels and a list of error magnitudes, and a test command that holds an antenna, a channel
 * index, a reader mode and a sample count. Each class moves between three forms. AppendToBitArray
 * (growing buffer) and ToBitArray (preallocated array with a cursor) write the binary TLV
 * encoding, and FromBitArray reads it back; ToString writes the XML form and FromXmlNode reads it.
 * Both binary writers emit the header, vendor identifier and subtype first, then the fields in
 * declaration order, then any nested custom parameters, and last back-patch the byte length. When
 * the bits belong to another parameter, the decoders rewind the cursor and return null, so a
 * caller can try the next candidate.
 */
namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    using System;
    using System.Xml;
    using Org.LLRP.LTK.LLRPV1.DataType;
    using System.Collections;

    /// <summary>
    /// Test response parameter. The constructor fixes the vendor identifier and subtype, so a fresh
    /// instance is already tagged for encoding and ready for FromBitArray's identity check.
    /// </summary>
    public class PARAM_ImpinjTestCarrierCancellationRsp :
                            PARAM_Custom
                            {        
        #region Constructors

        public PARAM_ImpinjTestCarrierCancellationRsp()
        {        
            // Both encoders write these two values right after the header. FromBitArray compares
            // the decoded pair with them and rewinds on any mismatch.
            VendorIdentifier = 0x00006512;
            ParameterSubtype = 0x000003f4;

        }

        #endregion        
        #region Fields
        public uint VENDOR_ID {
            get {
                return VendorIdentifier;
            }
        }
        public uint SUB_TYPE {
            get {
                return ParameterSubtype;
            }
        }
        public UInt16 AntennaID;
        /// <summary>
        /// Each _len field is passed as the length argument to the Util converters, together with
        /// the value it belongs to.
        /// </summary>
        private short AntennaID_len;
        /// <summary>
        /// Both lists start out empty, so the encoders and ToString can run on a new instance.
        /// FromBitArray and FromXmlNode replace them with decoded arrays.
        /// </summary>
        public UInt16Array ChannelList = new UInt16Array();
        private short ChannelList_len;
        /// <summary>
        /// This list carries its own count prefix in the binary form, so it is decoded on its own,
        /// separately from ChannelList.
        /// </summary>
        public UInt16Array ErrorMagnitude = new UInt16Array();
        private short ErrorMagnitude_len;
        /// <summary>
        /// Being readonly with an initializer, this list object is never replaced and is only
        /// filled through AddCustomParameter, so the encoders' null checks on it pass for every
        /// instance.
        /// </summary>
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
        #endregion
        #region Custom Parameter Helper Methods

        /// <summary>
        /// Decides which nested parameters this class may hold, and returns whether param was
        /// added. A null param fails the interface test and then throws when GetType is called on
        /// it.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IImpinjTestCarrierCancellationRsp_Custom_Param)
            {
                Custom.Add(param); 
                return true;
            }

            // This is an exact type comparison. A plain PARAM_Custom is accepted as a generic
            // extension, but a subclass of it gets in only through the interface test above.
            if (param.GetType().Equals(typeof(PARAM_Custom)))
            {
                Custom.Add(param);
                return true;
            }

            // A false result makes FromBitArray restore its cursor and stop, and makes FromXmlNode
            // skip the node.
            return false;
        }

        #endregion
        #region Encode Methods



        /// <summary>
        /// Appends the full encoding to a buffer that grows as bits are added. This form needs no
        /// size computed beforehand, unlike ToBitArray.
        /// </summary>
        public override void AppendToBitArray (AutoGrowingBitArray bArr)
        {
            int listLen;
            // The start position is kept so that the byte length can be computed from the bits
            // appended after it and patched in at offset +16.
            int bitArrayStart = bArr.Length;

            // TV form: one set marker bit followed by a 7-bit type, with no length field, so the
            // length back-patch at the end is skipped.
            if (tvCoding)
            {
                int l = bArr.Length;
                bArr.Length++;
                bArr[l] = true;
                Util.AppendIntToBitArray(typeID, 7, bArr);
            }
            else
            {                    
                // TLV form: skip the 6 reserved bits, write the 10-bit type, then reserve 16 bits
                // for the length, which is filled in once everything after it is appended.
                bArr.Length += 6;
                Util.AppendIntToBitArray(typeID, 10, bArr);
                bArr.Length += 16;
            }
            
            // The vendor identifier and subtype, 32 bits each, are the first things FromBitArray
            // checks after the header.
            Util.AppendIntToBitArray(VendorIdentifier, 32, bArr);
            Util.AppendIntToBitArray(ParameterSubtype, 32, bArr);

            #region Append Encoding of AntennaID
            if( AntennaID != null )
            {
                try 
                { 
                    Util.AppendObjToBitArray(AntennaID, AntennaID_len, bArr);
                } 
                catch 
                { 
                }
            } 
            #endregion
           #region Append Encoding of ChannelList

           // The list is preceded by a 16-bit element count, so an empty list still emits a count
           // of 0 and takes 16 bits.
           if (ChannelList != null)
            {
                try{

                Util.AppendIntToBitArray((uint)(ChannelList.Count), 16, bArr); 

                Util.AppendObjToBitArray(ChannelList, ChannelList_len, bArr); 
                     
                } catch{
                }
            } 
            #endregion
           #region Append Encoding of ErrorMagnitude

           if (ErrorMagnitude != null)
            {
                try{

                Util.AppendIntToBitArray((uint)(ErrorMagnitude.Count), 16, bArr); 

                Util.AppendObjToBitArray(ErrorMagnitude, ErrorMagnitude_len, bArr); 
                     
                } catch{
                }
            } 
            #endregion
            #region Append Encoding of Custom

            // Each nested parameter appends its own complete encoding after the fixed fields,
            // including its own length field.
            if (Custom != null)
             {
                listLen = Custom.Length;
                for (int i = 0; i < listLen; i++)
                {
                    Custom[i].AppendToBitArray(bArr);
                }
             }
             #endregion

             if (!tvCoding)
             {
                 // The bits appended since bitArrayStart, divided by 8, give the byte length. It
                 // is written over the 16 reserved bits just after the 6 reserved and 10 type
                 // bits; for example, 240 appended bits produce a length of 30.
                 BitArray b = Util.ConvertIntToBitArray((uint)(bArr.Length - bitArrayStart) / 8, 16);
                 for (int i = 0; i < b.Length; i++)
                 {
                     bArr[bitArrayStart + 16 + i] = b[i];
                 }
             }
        }//PARAM_ImpinjTestCarrierCancellationRsp.AppendToBitArray()

        /// <summary>
        /// Writes the same layout as AppendToBitArray into a caller-sized array, starting at
        /// cursor, and leaves cursor after the last bit written. The array must already be long
        /// enough, because BitArray.CopyTo throws when the destination is too short.
        /// </summary>
        public override void ToBitArray (ref bool[] bit_array, ref int cursor)
        {
            int listLen;
   
            int start_cursor = cursor;
        
            if (tvCoding)
            {
                bit_array[cursor++] = true;
                Util.ConvertIntToBitArray((uint)typeID, 7).CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // Skip the reserved bits, write the type, then skip the 16 length bits that are
                // filled in at the end.
                cursor += 6;
                Util.ConvertIntToBitArray((uint)typeID, 10).CopyTo(bit_array, cursor);
                cursor += 10;
                cursor += 16;
            }
            
            Util.ConvertIntToBitArray(VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            Util.ConvertIntToBitArray(ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor += 32;

            #region Encode Parameter Field AntennaID
            if( AntennaID != null )
            {
                try 
                { 
                    BitArray fArr = Util.ConvertObjToBitArray(AntennaID, AntennaID_len); 
                    fArr.CopyTo(bit_array, cursor);
                    cursor += fArr.Length;
                } 
                catch 
                { 
                }
            } 
            #endregion
            #region Encode Parameter Field ChannelList
            if (ChannelList != null)
            {
                try
                {
                    // Array values are prepended with the number of elements
                    // in the entire collection.

                    BitArray fArr = Util.ConvertIntToBitArray((uint)(ChannelList.Count), 16);
                    fArr.CopyTo(bit_array, cursor);
                    cursor += 16;

                    // Encode each element individually.
                    fArr = Util.ConvertObjToBitArray(ChannelList, ChannelList_len);

                    fArr.CopyTo(bit_array, cursor);
                    cursor += fArr.Length;
                } catch {
                }
            }
            #endregion
            #region Encode Parameter Field ErrorMagnitude
            if (ErrorMagnitude != null)
            {
                try
                {
                    // Array values are prepended with the number of elements
                    // in the entire collection.

                    BitArray fArr = Util.ConvertIntToBitArray((uint)(ErrorMagnitude.Count), 16);
                    fArr.CopyTo(bit_array, cursor);
                    cursor += 16;

                    // Encode each element individually.
                    fArr = Util.ConvertObjToBitArray(ErrorMagnitude, ErrorMagnitude_len);

                    fArr.CopyTo(bit_array, cursor);
                    cursor += fArr.Length;
                } catch {
                }
            }
            #endregion
            #region Encode Custom Field
            if (Custom != null)
            {
                listLen = Custom.Length;
                for (int i = 0; i < listLen; i++)
                {
                    // Each nested parameter moves the shared cursor forward by the size of its own
                    // encoding.
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }
            #endregion


            if (!tvCoding)
            {
                // cursor minus start_cursor is this parameter's size in bits. Divided by 8 it
                // gives the byte length, written at start_cursor+16.
                Util.ConvertIntToBitArray((uint)(cursor - start_cursor) / 8, 16).CopyTo(bit_array, start_cursor + 16);
            }
        }//PARAM_ImpinjTestCarrierCancellationRsp.ToBitArray()

        /// <summary>
        /// Decodes one parameter that starts at cursor, where length is the total number of bits
        /// available. It returns null and leaves cursor where it was when the bits hold some other
        /// parameter. It throws when the fixed fields would run past the data.
        /// </summary>
        public static PARAM_ImpinjTestCarrierCancellationRsp FromBitArray (ref BitArray bit_array, ref int cursor, int length)
        {
            // Nothing is left to read, so there is no parameter here.
            if (cursor >= length)
            {
                return null;
            }

            int lenVarBytes = 0;
            int start_cursor = cursor;
            ArrayList objArray = new ArrayList();
            Object obj = null;

            PARAM_ImpinjTestCarrierCancellationRsp e = new PARAM_ImpinjTestCarrierCancellationRsp();

            // The first bit marks TV encoding. This parameter is decoded only in TLV form, and
            // cursor has not moved yet when null is returned.
            e.tvCoding = bit_array[cursor];
            if (e.tvCoding)
            {
                return null;
            }
            // Skips the marker bit together with the other reserved bits, so the next 10 bits are
            // the type.
            cursor += 6;

            // A different type means these bits belong to another parameter. Rewinding lets the
            // caller try a different decoder on the same position.
            if ((Util.CalculateVal(ref bit_array, ref cursor, 10)) != e.TypeID)
            {
                cursor = start_cursor;
                return null;                
            }
            // Reads the length field that follows the type; it gives the parameter's size in
            // bytes, header included.
            e.length = (ushort)(Util.DetermineFieldLength(ref bit_array, ref cursor));
            
            // end_cursor marks where this parameter ends. For example, start_cursor 0 and a length
            // of 30 give end_cursor 240, and nested parameters are only read below that point.
            int end_cursor = start_cursor + ((int)(e.length) * 8);
            
            uint encodedVendor;
            uint encodedSubType;

            encodedVendor = (uint)(Util.CalculateVal(ref bit_array, ref cursor, 32));
            encodedSubType = (uint)(Util.CalculateVal(ref bit_array, ref cursor, 32));
            // Both identifiers must equal the constructor values. Otherwise the bits are a
            // different vendor extension, and the cursor is rewound.
            if ((e.VendorIdentifier != encodedVendor) || (e.ParameterSubtype != encodedSubType))
            {
                cursor = start_cursor;
                return null;
            }
            // Before each fixed field, the cursor must not be past the input end or this
            // parameter's declared end. Running past either means the data is truncated, which is
            // reported by an exception rather than by null.
            if (((cursor > length) || (cursor > end_cursor)))
            {   
                 throw new System.Exception("Input data is not a complete LLRP message");
            }
            lenVarBytes = 16;
            // AntennaID is read as a fixed 16-bit value; no length prefix comes before it.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt16), lenVarBytes);
            
            e.AntennaID = (ushort)obj;
            

            if (((cursor > length) || (cursor > end_cursor)))
            {
                throw new System.Exception("Input data is not a complete LLRP message");
            }
            // The element count prefix is read first and passed as the number of elements for the
            // array decode that follows.
            lenVarBytes = Util.DetermineFieldLength(ref bit_array, ref cursor);
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt16Array), lenVarBytes);
            e.ChannelList = (UInt16Array)obj;

            if (((cursor > length) || (cursor > end_cursor)))
            {
                throw new System.Exception("Input data is not a complete LLRP message");
            }
            lenVarBytes = Util.DetermineFieldLength(ref bit_array, ref cursor);
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt16Array), lenVarBytes);
            e.ErrorMagnitude = (UInt16Array)obj;
            // Any bits left before end_cursor are nested custom parameters. The loop ends when the
            // factory returns null. A parameter that AddCustomParameter rejects is un-read by
            // restoring the cursor before breaking.
            while (cursor < end_cursor)
            {
                int Cursorpriorto = cursor;
                ICustom_Parameter pCustom = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (pCustom != null)
                {
                  // A decoded parameter that ends past end_cursor is not added. The cursor stays
                  // beyond it, so the while test then ends the loop.
                  if (cursor <= end_cursor)
                  {
                    if (!e.AddCustomParameter(pCustom))
                    {
                        cursor = Cursorpriorto;
                        break;
                    }
                  }
                 }
                 else
                    break;
              }


            return e;
        }//PARAM_ImpinjTestCarrierCancellationRsp.FromBitArray()

        #endregion
        #region ToString overrides

        /// <summary>
        /// Builds the XML form with EvreviaInt-prefixed field elements and nested custom parameters
        /// indented inside, in the same order as the binary form.
        /// </summary>
        public override String ToString()
        {
            int listLen;
            string ret = "<EvreviaInt:ImpinjTestCarrierCancellationRsp";
            ret += "\r\n";

        // These namespace declarations put the field elements under the EvreviaInt prefix that
        // FromXmlNode registers when reading.
        ret += "    xmlns=\"" + "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44" + "\"\n";
        ret += "    xmlns:"+ "EvreviaInt" + "=\"" + "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44" + "\"\n";
        ret += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
        ret += "    xsi:schemaLocation=\"" + "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44"+ " " + "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd" + "\"" + "\r\n>";
            ret += "\r\n";
            #region Format Field AntennaID
            if( AntennaID != null )
            {
              ret += "  <EvreviaInt:AntennaID>" + Util.ConvertValueTypeToString(AntennaID, "u16", "") + "</EvreviaInt:AntennaID>";
              ret += "\r\n";
            } 
            #endregion              
            #region Format Field ChannelList
            if (ChannelList != null)
            {
            // The u16v format writes the whole list as the text of one element, and FromXmlNode
            // parses it back with the same format name.
            ret += "  <EvreviaInt:ChannelList>" + Util.ConvertArrayTypeToString(ChannelList, "u16v", "") + "</EvreviaInt:ChannelList>";
            ret += "\r\n";
            }
            #endregion              
            #region Format Field ErrorMagnitude
            if (ErrorMagnitude != null)
            {
            ret += "  <EvreviaInt:ErrorMagnitude>" + Util.ConvertArrayTypeToString(ErrorMagnitude, "u16v", "") + "</EvreviaInt:ErrorMagnitude>";
            ret += "\r\n";
            }
            #endregion              
            #region Format Field Custom
            // Each nested parameter's own XML is indented one level and placed before the closing
            // tag.
            if (Custom != null)
            {
                listLen = Custom.Length;
                for (int i = 0; i < listLen; i++)
                {ret += Util.Indent(Custom[i].ToString());
                }
            }
            #endregion
            
            ret += "</EvreviaInt:ImpinjTestCarrierCancellationRsp>";
            ret += "\r\n";
            return ret;
        }//PARAM_ImpinjTestCarrierCancellationRsp.ToString()

        #endregion
        #region XML Decode methods

        /// <summary>
        /// Builds an instance from an XML element. Each field is read by its child element name and
        /// parsed with the same format names ToString uses. Nested extension elements are then
        /// decoded and filtered through AddCustomParameter.
        /// </summary>
        public static PARAM_ImpinjTestCarrierCancellationRsp FromXmlNode(XmlNode node)
        {
            ArrayList listNodes = new ArrayList();
            string sTmp;
            // In the prefix map, the empty and llrp prefixes point at the core namespace and
            // EvreviaInt points at the extension namespace, for use when looking up custom
            // children.
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsMgr.AddNamespace(string.Empty, "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsMgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            PARAM_ImpinjTestCarrierCancellationRsp x = new PARAM_ImpinjTestCarrierCancellationRsp();

            #region Parse XML into Field AntennaID

            sTmp = XmlUtil.GetNodeValue(node, "AntennaID");
            // The parsed result is unboxed straight to UInt16, so the parser has to return exactly
            // that type for the u16 format.
            x.AntennaID = (UInt16)Util.ParseValueTypeFromString(sTmp, "u16", "");
            #endregion              

            #region Parse XML into Field ChannelList

            sTmp = XmlUtil.GetNodeValue(node, "ChannelList");
            x.ChannelList = (UInt16Array)Util.ParseArrayTypeFromString(sTmp, "u16v", "");
            #endregion              

            #region Parse XML into Field ErrorMagnitude

            sTmp = XmlUtil.GetNodeValue(node, "ErrorMagnitude");
            x.ErrorMagnitude = (UInt16Array)Util.ParseArrayTypeFromString(sTmp, "u16v", "");
            #endregion              
            string[] temnLstA = new String[ 0];
            // An empty name list is passed in. The nodes returned are the candidates for nested
            // custom parameters.
            ArrayList custXmlNodes = XmlUtil.GetXmlNodeCustomChildren(node, temnLstA, nsMgr);

            if (custXmlNodes != null)
            {
               for (int i = 0; i < custXmlNodes.Count; i++)
               {
                  // listNodes records the nodes already accepted, so a node that shows up twice in
                  // the list is added only once.
                  if (!listNodes.Contains(custXmlNodes[i]))
                  {
                     ICustom_Parameter pCustom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)custXmlNodes[i]);
                     if (pCustom != null)
                     {
                        // Nodes that decode but are refused by AddCustomParameter are skipped
                        // without an error, and the remaining nodes are still tried.
                        if (x.AddCustomParameter(pCustom))
                        {
                           listNodes.Add(custXmlNodes[i]);
                        }
                     }
                  }
               }
            }

            return x;
        }//PARAM_ImpinjTestCarrierCancellationRsp.FromXmlNode()

        #endregion


    }//PARAM_ImpinjTestCarrierCancellationRsp

    /// <summary>
    /// Test command parameter holding four 16-bit settings. It follows the same encode and decode
    /// flow as the response class above, but its fields are fixed-width and have no count prefixes.
    /// </summary>
    public class PARAM_ImpinjTestRSSICalibrationCmd :
                            PARAM_Custom
                            {        
        #region Constructors

        public PARAM_ImpinjTestRSSICalibrationCmd()
        {        
            VendorIdentifier = 0x00006512;
            // The subtype is what separates this class from the response class, which shares the
            // same vendor identifier.
            ParameterSubtype = 0x000003f5;

        }

        #endregion        
        #region Fields
        public uint VENDOR_ID {
            get {
                return VendorIdentifier;
            }
        }
        public uint SUB_TYPE {
            get {
                return ParameterSubtype;
            }
        }
        /// <summary>
        /// Four fixed 16-bit fields, written and read in this order with no prefixes between them.
        /// </summary>
        public UInt16 AntennaID;
        private short AntennaID_len;
        public UInt16 ChannelIndex;
        private short ChannelIndex_len;
        public UInt16 InternalReaderMode;
        private short InternalReaderMode_len;
        public UInt16 NumberOfSamples;
        private short NumberOfSamples_len;
        public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();
        #endregion
        #region Custom Parameter Helper Methods

        /// <summary>
        /// Same acceptance rule as the response class, but checked against this class's own
        /// custom-parameter interface. A nested parameter accepted by one class may therefore be
        /// refused by the other.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            if (param is IImpinjTestRSSICalibrationCmd_Custom_Param)
            {
                Custom.Add(param); 
                return true;
            }

            if (param.GetType().Equals(typeof(PARAM_Custom)))
            {
                Custom.Add(param);
                return true;
            }

            return false;
        }

        #endregion
        #region Encode Methods



        public override void AppendToBitArray (AutoGrowingBitArray bArr)
        {
            int listLen;
            // Start position for the length back-patch at the end.
            int bitArrayStart = bArr.Length;

            if (tvCoding)
            {
                int l = bArr.Length;
                bArr.Length++;
                bArr[l] = true;
                Util.AppendIntToBitArray(typeID, 7, bArr);
            }
            else
            {                    
                bArr.Length += 6;
                Util.AppendIntToBitArray(typeID, 10, bArr);
                bArr.Length += 16;
            }
            
            Util.AppendIntToBitArray(VendorIdentifier, 32, bArr);
            Util.AppendIntToBitArray(ParameterSubtype, 32, bArr);

            #region Append Encoding of AntennaID
            if( AntennaID != null )
            {
                try 
                { 
                    Util.AppendObjToBitArray(AntennaID, AntennaID_len, bArr);
                } 
                catch 
                { 
                }
            } 
            #endregion
            #region Append Encoding of ChannelIndex
            // Fields are appended in declaration order, which has to match the order FromBitArray
            // reads them in.
            if( ChannelIndex != null )
            {
                try 
                { 
                    Util.AppendObjToBitArray(ChannelIndex, ChannelIndex_len, bArr);
                } 
                catch 
                { 
                }
            } 
            #endregion
            #region Append Encoding of InternalReaderMode
            if( InternalReaderMode != null )
            {
                try 
                { 
                    Util.AppendObjToBitArray(InternalReaderMode, InternalReaderMode_len, bArr);
                } 
                catch 
                { 
                }
            } 
            #endregion
            #region Append Encoding of NumberOfSamples
            if( NumberOfSamples != null )
            {
                try 
                { 
                    Util.AppendObjToBitArray(NumberOfSamples, NumberOfSamples_len, bArr);
                } 
                catch 
                { 
                }
            } 
            #endregion
            #region Append Encoding of Custom

            if (Custom != null)
             {
                listLen = Custom.Length;
                for (int i = 0; i < listLen; i++)
                {
                    Custom[i].AppendToBitArray(bArr);
                }
             }
             #endregion

             if (!tvCoding)
             {
                 // The bits appended since bitArrayStart, divided by 8, give the byte length
                 // written after the type; for instance, 160 bits give 20.
                 BitArray b = Util.ConvertIntToBitArray((uint)(bArr.Length - bitArrayStart) / 8, 16);
                 for (int i = 0; i < b.Length; i++)
                 {
                     bArr[bitArrayStart + 16 + i] = b[i];
                 }
             }
        }//PARAM_ImpinjTestRSSICalibrationCmd.AppendToBitArray()

        /// <summary>
        /// Writes into a preallocated array and advances cursor, using the same layout as
        /// AppendToBitArray. The caller must size the array to hold the whole parameter.
        /// </summary>
        public override void ToBitArray (ref bool[] bit_array, ref int cursor)
        {
            int listLen;
   
            int start_cursor = cursor;
        
            if (tvCoding)
            {
                bit_array[cursor++] = true;
                Util.ConvertIntToBitArray((uint)typeID, 7).CopyTo(bit_array, cursor);
                cursor += 7;
            }
            else
            {
                // Skip the reserved bits, write the 10-bit type, then leave a 16-bit gap for the
                // length.
                cursor += 6;
                Util.ConvertIntToBitArray((uint)typeID, 10).CopyTo(bit_array, cursor);
                cursor += 10;
                cursor += 16;
            }
            
            Util.ConvertIntToBitArray(VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor += 32;
            Util.ConvertIntToBitArray(ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor += 32;

            #region Encode Parameter Field AntennaID
            if( AntennaID != null )
            {
                try 
                { 
                    BitArray fArr = Util.ConvertObjToBitArray(AntennaID, AntennaID_len); 
                    fArr.CopyTo(bit_array, cursor);
                    cursor += fArr.Length;
                } 
                catch 
                { 
                }
            } 
            #endregion
            #region Encode Parameter Field ChannelIndex
            if( ChannelIndex != null )
            {
                try 
                { 
                    BitArray fArr = Util.ConvertObjToBitArray(ChannelIndex, ChannelIndex_len); 
                    fArr.CopyTo(bit_array, cursor);
                    cursor += fArr.Length;
                } 
                catch 
                { 
                }
            } 
            #endregion
            #region Encode Parameter Field InternalReaderMode
            if( InternalReaderMode != null )
            {
                try 
                { 
                    BitArray fArr = Util.ConvertObjToBitArray(InternalReaderMode, InternalReaderMode_len); 
                    fArr.CopyTo(bit_array, cursor);
                    cursor += fArr.Length;
                } 
                catch 
                { 
                }
            } 
            #endregion
            #region Encode Parameter Field NumberOfSamples
            if( NumberOfSamples != null )
            {
                try 
                { 
                    BitArray fArr = Util.ConvertObjToBitArray(NumberOfSamples, NumberOfSamples_len); 
                    fArr.CopyTo(bit_array, cursor);
                    cursor += fArr.Length;
                } 
                catch 
                { 
                }
            } 
            #endregion
            #region Encode Custom Field
            if (Custom != null)
            {
                listLen = Custom.Length;
                for (int i = 0; i < listLen; i++)
                {
                    Custom[i].ToBitArray(ref bit_array, ref cursor);
                }
            }
            #endregion


            if (!tvCoding)
            {
                // The byte count, (cursor - start_cursor) / 8, goes into the gap left after the
                // type at start_cursor+16.
                Util.ConvertIntToBitArray((uint)(cursor - start_cursor) / 8, 16).CopyTo(bit_array, start_cursor + 16);
            }
        }//PARAM_ImpinjTestRSSICalibrationCmd.ToBitArray()

        /// <summary>
        /// Decodes one command at cursor. It returns null and restores cursor when the type, vendor
        /// or subtype does not match, and it throws when a field would run past the available or
        /// declared bits.
        /// </summary>
        public static PARAM_ImpinjTestRSSICalibrationCmd FromBitArray (ref BitArray bit_array, ref int cursor, int length)
        {
            if (cursor >= length)
            {
                return null;
            }

            int lenVarBytes = 0;
            int start_cursor = cursor;
            ArrayList objArray = new ArrayList();
            Object obj = null;

            PARAM_ImpinjTestRSSICalibrationCmd e = new PARAM_ImpinjTestRSSICalibrationCmd();

            // Only the TLV form is decoded; a set first bit makes this return null before anything
            // is consumed.
            e.tvCoding = bit_array[cursor];
            if (e.tvCoding)
            {
                return null;
            }
            cursor += 6;

            if ((Util.CalculateVal(ref bit_array, ref cursor, 10)) != e.TypeID)
            {
                cursor = start_cursor;
                return null;                
            }
            e.length = (ushort)(Util.DetermineFieldLength(ref bit_array, ref cursor));
            
            // For example, a length of 20 gives end_cursor = start_cursor + 160. Header, vendor
            // and subtype use 96 bits and the four fields 64, so the cursor lands exactly on
            // end_cursor and the custom loop does not run.
            int end_cursor = start_cursor + ((int)(e.length) * 8);
            
            uint encodedVendor;
            uint encodedSubType;

            encodedVendor = (uint)(Util.CalculateVal(ref bit_array, ref cursor, 32));
            encodedSubType = (uint)(Util.CalculateVal(ref bit_array, ref cursor, 32));
            if ((e.VendorIdentifier != encodedVendor) || (e.ParameterSubtype != encodedSubType))
            {
                cursor = start_cursor;
                return null;
            }
            if (((cursor > length) || (cursor > end_cursor)))
            {   
                 throw new System.Exception("Input data is not a complete LLRP message");
            }
            // Each field here has a fixed width of 16 bits, so no length prefix is read before it.
            lenVarBytes = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt16), lenVarBytes);
            
            e.AntennaID = (ushort)obj;
            

            // The bounds check is repeated before every field, so a truncated input throws at the
            // first field that would be read past the end.
            if (((cursor > length) || (cursor > end_cursor)))
            {
                throw new System.Exception("Input data is not a complete LLRP message");
            }
            lenVarBytes = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt16), lenVarBytes);
            
            e.ChannelIndex = (ushort)obj;
            

            if (((cursor > length) || (cursor > end_cursor)))
            {
                throw new System.Exception("Input data is not a complete LLRP message");
            }
            lenVarBytes = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt16), lenVarBytes);
            
            e.InternalReaderMode = (ushort)obj;
            

            if (((cursor > length) || (cursor > end_cursor)))
            {
                throw new System.Exception("Input data is not a complete LLRP message");
            }
            lenVarBytes = 16;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref obj, typeof(UInt16), lenVarBytes);
            
            e.NumberOfSamples = (ushort)obj;
            // Nested parameters fill whatever lies between the last field and end_cursor. Decoding
            // stops when the factory returns null or a parameter is rejected.
            while (cursor < end_cursor)
            {
                int Cursorpriorto = cursor;
                ICustom_Parameter pCustom = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (pCustom != null)
                {
                  if (cursor <= end_cursor)
                  {
                    if (!e.AddCustomParameter(pCustom))
                    {
                        // Restoring the cursor hands the rejected parameter's bits back to the
                        // caller.
                        cursor = Cursorpriorto;
                        break;
                    }
                  }
                 }
                 else
                    break;
              }


            // The instance is returned even when the loop stopped early and left bits before
            // end_cursor unread.
            return e;
        }//PARAM_ImpinjTestRSSICalibrationCmd.FromBitArray()

        #endregion
        #region ToString overrides

        /// <summary>
        /// Writes the command as XML: one child element per field, in binary order, then each
        /// nested parameter indented under the root.
        /// </summary>
        public override String ToString()
        {
            int listLen;
            string ret = "<EvreviaInt:ImpinjTestRSSICalibrationCmd";
            ret += "\r\n";

        // Declares the default and EvreviaInt namespaces used by the field elements, together with
        // the schema location.
        ret += "    xmlns=\"" + "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44" + "\"\n";
        ret += "    xmlns:"+ "EvreviaInt" + "=\"" + "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44" + "\"\n";
        ret += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
        ret += "    xsi:schemaLocation=\"" + "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44"+ " " + "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd" + "\"" + "\r\n>";
            ret += "\r\n";
            #region Format Field AntennaID
            if( AntennaID != null )
            {
              ret += "  <EvreviaInt:AntennaID>" + Util.ConvertValueTypeToString(AntennaID, "u16", "") + "</EvreviaInt:AntennaID>";
              ret += "\r\n";
            } 
            #endregion              
            #region Format Field ChannelIndex
            if( ChannelIndex != null )
            {
              ret += "  <EvreviaInt:ChannelIndex>" + Util.ConvertValueTypeToString(ChannelIndex, "u16", "") + "</EvreviaInt:ChannelIndex>";
              ret += "\r\n";
            } 
            #endregion              
            #region Format Field InternalReaderMode
            if( InternalReaderMode != null )
            {
              ret += "  <EvreviaInt:InternalReaderMode>" + Util.ConvertValueTypeToString(InternalReaderMode, "u16", "") + "</EvreviaInt:InternalReaderMode>";
              ret += "\r\n";
            } 
            #endregion              
            #region Format Field NumberOfSamples
            if( NumberOfSamples != null )
            {
              ret += "  <EvreviaInt:NumberOfSamples>" + Util.ConvertValueTypeToString(NumberOfSamples, "u16", "") + "</EvreviaInt:NumberOfSamples>";
              ret += "\r\n";
            } 
            #endregion              
            #region Format Field Custom
            if (Custom != null)
            {
                listLen = Custom.Length;
                for (int i = 0; i < listLen; i++)
                {ret += Util.Indent(Custom[i].ToString());
                }
            }
            #endregion
            
            ret += "</EvreviaInt:ImpinjTestRSSICalibrationCmd>";
            ret += "\r\n";
            return ret;
        }//PARAM_ImpinjTestRSSICalibrationCmd.ToString()

        #endregion
        #region XML Decode methods

        /// <summary>
        /// Builds a command from an XML element. It reads the four fields by child element name,
        /// then adds the nested extension elements that AddCustomParameter accepts.
        /// </summary>
        public static PARAM_ImpinjTestRSSICalibrationCmd FromXmlNode(XmlNode node)
        {
            ArrayList listNodes = new ArrayList();
            string sTmp;
            // The empty and llrp prefixes map to the core namespace and EvreviaInt to the
            // extension namespace, for the custom-child lookup below.
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsMgr.AddNamespace(string.Empty, "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsMgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            nsMgr.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            PARAM_ImpinjTestRSSICalibrationCmd x = new PARAM_ImpinjTestRSSICalibrationCmd();

            #region Parse XML into Field AntennaID

            sTmp = XmlUtil.GetNodeValue(node, "AntennaID");
            // The result is unboxed to UInt16, so the parser has to return exactly that type for
            // u16.
            x.AntennaID = (UInt16)Util.ParseValueTypeFromString(sTmp, "u16", "");
            #endregion              

            #region Parse XML into Field ChannelIndex

            sTmp = XmlUtil.GetNodeValue(node, "ChannelIndex");
            x.ChannelIndex = (UInt16)Util.ParseValueTypeFromString(sTmp, "u16", "");
            #endregion              

            #region Parse XML into Field InternalReaderMode

            sTmp = XmlUtil.GetNodeValue(node, "InternalReaderMode");
            x.InternalReaderMode = (UInt16)Util.ParseValueTypeFromString(sTmp, "u16", "");
            #endregion              

            #region Parse XML into Field NumberOfSamples

            sTmp = XmlUtil.GetNodeValue(node, "NumberOfSamples");
            x.NumberOfSamples = (UInt16)Util.ParseValueTypeFromString(sTmp, "u16", "");
            #endregion              
            string[] temnLstA = new String[ 0];
            // An empty name list is passed in. The returned nodes are the candidates for nested
            // parameters.
            ArrayList custXmlNodes = XmlUtil.GetXmlNodeCustomChildren(node, temnLstA, nsMgr);

            if (custXmlNodes != null)
            {
               for (int i = 0; i < custXmlNodes.Count; i++)
               {
                  // Nodes already accepted are skipped, so a repeated node is added only once.
                  if (!listNodes.Contains(custXmlNodes[i]))
                  {
                     ICustom_Parameter pCustom = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)custXmlNodes[i]);
                     if (pCustom != null)
                     {
                        // Only accepted nodes are recorded; a rejected node is left out without an
                        // error.
                        if (x.AddCustomParameter(pCustom))
                        {
                           listNodes.Add(custXmlNodes[i]);
                        }
                     }
                  }
               }
            }

            return x;
        }//PARAM_ImpinjTestRSSICalibrationCmd.FromXmlNode()

        #endregion


    }//PARAM_ImpinjTestRSSICalibrationCmd
}//nameSpace
