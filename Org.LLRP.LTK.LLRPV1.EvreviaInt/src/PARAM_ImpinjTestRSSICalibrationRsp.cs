/*
 * Holds one LLRP custom parameter, tagged by a fixed vendor identifier and subtype, and converts
 * it between objects, LLRP binary and XML. It carries three unsigned 16-bit fields (AntennaID,
 * ChannelIndex, InternalReaderMode), an array of signed 16-bit values in RSSIValues, and any
 * number of extra custom parameters. The binary writers emit the header, the vendor and subtype,
 * the three scalars, a 16-bit element count with the RSSIValues data, and then the Custom list,
 * filling in the byte length last in TLV mode. FromBitArray reads the same order back, returning
 * null on a header, vendor or subtype mismatch and throwing when the data stops short before a
 * field. ToString and FromXmlNode map the same fields to and from child elements by name, and both
 * decoders pass extra children through AddCustomParameter.
 */
using System;
using System.Xml;
using System.Collections;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.Impinj;
using Org.LLRP.LTK.LLRPV1.EvreviaInt;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
    /// <summary>
    /// Description:
    /// RSSI Calibration Reponse
    /// </summary>
    public class PARAM_ImpinjTestRSSICalibrationRsp : PARAM_Custom
    {
        /// <summary>
        /// Read-only views of the inherited identity fields set by the constructor; FromBitArray
        /// compares incoming data to these values.
        /// </summary>
        public uint VENDOR_ID { get { return this.VendorIdentifier; } }
        public uint SUB_TYPE { get { return this.ParameterSubtype; } }

        /// <summary>
        /// FromBitArray reads each scalar as 16 bits. The private _len companion of each field is
        /// passed to the Util converters along with the value when encoding.
        /// </summary>
        public  UInt16 AntennaID;
        private Int16 AntennaID_len;
        /// <summary>
        /// A new object starts with an empty, non-null array, so the encoders still write its count
        /// of 0; both decoders replace the array with the decoded one.
        /// </summary>
        public Int16Array RSSIValues = new Int16Array();
        private Int16 RSSIValues_len;
        public  UInt16 ChannelIndex;
        private Int16 ChannelIndex_len;
        public  UInt16 InternalReaderMode;
        private Int16 InternalReaderMode_len;

        /// <summary>
        /// The reference is readonly, so the list is never replaced; it grows only through
        /// AddCustomParameter and is encoded after all plain fields.
        /// </summary>
        public readonly Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList Custom =
                  new Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList();

        public PARAM_ImpinjTestRSSICalibrationRsp()
        {
            // Vendor and subtype must match these values for FromBitArray to accept the input, so
            // changing them changes which binary data decodes to this class.
            this.VendorIdentifier = 25882;
            this.ParameterSubtype = 1014;
        }
        
        #region AddCall custom Parameter
        /// <summary>
        /// Add IImpinjTestRSSICalibrationRsp_Custom_Param parameter to the list Custom.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Accepts a parameter that implements the marker interface for this parameter, or one
            // whose runtime type is exactly PARAM_Custom. Anything else returns false and leaves
            // Custom unchanged, and a null argument fails the interface test and then throws on
            // GetType.
            if (param is IImpinjTestRSSICalibrationRsp_Custom_Param)
            {
                this.Custom.Add(param);
                return true;
            }
            else if (param.GetType() == typeof(PARAM_Custom))
            {
                this.Custom.Add(param);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region encoding and decoding 
        /// <summary>
        /// Convert  PARAM_ImpinjTestRSSICalibrationRsp to BitArray
        /// </summary>
        public override void AppendToBitArray(Org.LLRP.LTK.LLRPV1.DataType.AutoGrowingBitArray bArr)
        {
            //record parameter start for length computing (tlv)
            int tmp_length = bArr.Length;

            // add TV/TLV encoding flag, if tv, then append high bit first
            if (this.tvCoding)
            {
                // TV form: one bit set to 1 and the 7-bit type, 8 bits in all, with no length
                // field.
                int dd = bArr.Length;
                bArr.Length += 1;
                bArr[dd] = true;
                Util.AppendIntToBitArray((UInt32)this.typeID, 7, bArr);
            }
            else
            {
                // TLV form: 6 reserved bits, the 10-bit type, then 16 zero bits kept free for the
                // byte length, which is filled in at the end.
                bArr.Length += 6;     // 6 bits reserved
                Util.AppendIntToBitArray((UInt32)this.typeID, 10, bArr);
                bArr.Length += 16;    // 16 bits length field
            }
            

            
            //append int, bool, string, object all other parameter
            Util.AppendIntToBitArray((UInt32)this.VendorIdentifier, 32, bArr);

           
            // Vendor and subtype, 32 bits each, follow the header in the order FromBitArray reads
            // them.
            Util.AppendIntToBitArray((UInt32)this.ParameterSubtype, 32, bArr);

            // The three scalars are appended in the order FromBitArray reads them: AntennaID,
            // ChannelIndex, InternalReaderMode. An exception from the converter is caught, and
            // encoding goes on with the next field.
            if (this.AntennaID != null)
            {
                try
                {
                    
                    Util.AppendObjToBitArray((object)this.AntennaID,this.AntennaID_len, bArr);
                    
                }
                catch (System.Exception)
                {
                    ;
                }

            }
            
            if (this.ChannelIndex != null)
            {
                try
                {
                    
                    Util.AppendObjToBitArray((object)this.ChannelIndex,this.ChannelIndex_len, bArr);
                    
                }
                catch (System.Exception)
                {
                    ;
                }

            }
            
            if (this.InternalReaderMode != null)
            {
                try
                {
                    
                    Util.AppendObjToBitArray((object)this.InternalReaderMode,this.InternalReaderMode_len, bArr);
                    
                }
                catch (System.Exception)
                {
                    ;
                }

            }
            
                   

                  
                          // The element count goes first, in 16 bits, and FromBitArray reads it
                          // back to know how many values follow. Example: three values write a
                          // count of 3 and then the three values.
                          if (this.RSSIValues != null)
                          {
                              try
                              {
                                  Util.AppendIntToBitArray((uint)this.RSSIValues.Count, 16, bArr);
                                  Util.AppendObjToBitArray((object)this.RSSIValues, this.RSSIValues_len, bArr);
                              }
                              catch (System.Exception)
                              {
                                  ;
                              }
                              
                          }    
                      
                      
             #region encoding and decoding parameter with repeat attribute
                     // Each custom parameter appends its own complete header and body, so its bits
                     // count toward this parameter's length.
                     if (this.Custom != null)
                     {
                         for (int i = 0; i < this.Custom.Length; i++)
                         {
                             this.Custom[i].AppendToBitArray(bArr);
                         }
                     }
                     #endregion
            // if tlv encoding, compute parameter length, filled it
            if (!this.tvCoding)
            {
                // The byte length spans everything from the first header bit. Example: with no
                // custom parameters, three RSSI values, and every scalar and value taking 16 bits
                // as the decoder reads them, the total is 96 + 48 + 16 + 48 = 208 bits, so 26 is
                // written.
                BitArray length_tmp = Util.ConvertIntToBitArray((uint)(((uint)bArr.Length - (uint)tmp_length) / 8), 16);
                for (int ilen = 0; ilen < length_tmp.Length; ilen++)
                {
                    // Writes over the placeholder, which starts 16 bits into the parameter, after
                    // the reserved bits and type.
                    bArr[tmp_length + 16 + ilen] = length_tmp[ilen];
                }
            }
        }
        // ToBitArray(ref bool[] bit_array, ref int cursor)
        /// <summary>
        /// Convert PARAM_ImpinjTestRSSICalibrationRsp to BitArray
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // record parameter start, for length computing (tlv)
            int tmp_cursor = cursor;

            // Same layout as AppendToBitArray, written into a caller-supplied array at a shared
            // cursor; this method does not resize the array, so it must already be large enough.
            if (this.tvCoding)
            {
                bit_array[cursor] = true;
                cursor += 1;         // 1 bits tv type, = 1   

                Util.ConvertIntToBitArray((UInt32)this.typeID, 7).CopyTo(bit_array, cursor);
                cursor += 7;        // 7 bits contains parameter type
            }
            else
            {
                cursor += 6;        // 6 bits reserved
                Util.ConvertIntToBitArray((UInt32)this.typeID, 10).CopyTo(bit_array, cursor);
                cursor += 10;        // 10 bits contains parameter type

                cursor += 16;        // 16 bits length placeholder for tlv
            }

            //convert the int, bool, string, object to bit,  all other parameter
            Util.ConvertIntToBitArray((UInt32)this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor += 32;

            Util.ConvertIntToBitArray((UInt32)this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor += 32;

            // The cursor advances by the number of bits the converter actually produced, not by a
            // fixed 16, so the next field lands right after this one.
            if (this.AntennaID != null)
            {
                try
                {
                    
                    BitArray bitArray =Util.ConvertObjToBitArray((object)this.AntennaID,this.AntennaID_len);
                    bitArray.CopyTo(bit_array, cursor);
                    cursor += bitArray.Length;
                    
                }
                catch (System.Exception)
                {
                    ;
                }
            }
            
            if (this.ChannelIndex != null)
            {
                try
                {
                    
                    BitArray bitArray =Util.ConvertObjToBitArray((object)this.ChannelIndex,this.ChannelIndex_len);
                    bitArray.CopyTo(bit_array, cursor);
                    cursor += bitArray.Length;
                    
                }
                catch (System.Exception)
                {
                    ;
                }
            }
            
            if (this.InternalReaderMode != null)
            {
                try
                {
                    
                    BitArray bitArray =Util.ConvertObjToBitArray((object)this.InternalReaderMode,this.InternalReaderMode_len);
                    bitArray.CopyTo(bit_array, cursor);
                    cursor += bitArray.Length;
                    
                }
                catch (System.Exception)
                {
                    ;
                }
            }
            
                    

                        
                                // Count first, then values, matching AppendToBitArray and the
                                // order FromBitArray expects.
                                if (this.RSSIValues != null)
                                {
                                    
                                    try
                                    {
                                        // convert length to bit array
                                        BitArray bitArray_length = Util.ConvertIntToBitArray((uint)this.RSSIValues.Count, 16);
                                        bitArray_length.CopyTo(bit_array, cursor);
                                        cursor += 16;
                                        BitArray bitArray =Util.ConvertObjToBitArray((object)this.RSSIValues, this.RSSIValues_len);
                                        bitArray.CopyTo(bit_array, cursor);
                                        cursor += bitArray.Length;
                                    }
                                    catch (System.Exception)
                                    {
                                        ;
                                    }
                                }    
                            
                            
           #region encoding and decoding parameter with repeat attribute
                            // Custom parameters write at the same cursor and advance it, so the
                            // length computed below includes them.
                            if (this.Custom != null)
                            {
                                for (int i = 0; i < this.Custom.Length; i++)
                                {
                                    this.Custom[i].ToBitArray(ref bit_array, ref cursor);
                                }
                            }
                            #endregion
            // if tlv encoding, compute parameter length, filled it
            if (!this.tvCoding)
            {
                // ToBitArray computed : to tmp_cursor
                BitArray length_tmp = Util.ConvertIntToBitArray((uint)(((uint)cursor - (uint)tmp_cursor) / 8), 16);

                // Length lands 16 bits after the recorded start, the same spot AppendToBitArray
                // fills.
                length_tmp.CopyTo(bit_array, tmp_cursor + 16);
                
                
            }
        }//ToBitArray
        
        
        /// <summary>
        ///parser  from BitArray to  PARAM_ImpinjTestRSSICalibrationRsp
        /// </summary>
        public static PARAM_ImpinjTestRSSICalibrationRsp
            FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // if cursor beyond bit array length, return null
            if (cursor >= length) { return null; }

            // length_tmp holds the bit width handed to each ConvertBitArrayToObj call, and p
            // receives each decoded value before it is cast into its field.
            int length_tmp = 0;
            // record current cursor position, if construct parameter false, reset to orignal position 
            int orignal_cursor = cursor;

            //retrieve parameter list obj
            ArrayList typed_parameterObjList = new ArrayList();
            object p = null;

            PARAM_ImpinjTestRSSICalibrationRsp parameterObj = new PARAM_ImpinjTestRSSICalibrationRsp();
            // The first bit is the TV flag, and this parameter is accepted only in TLV form; when
            // the bit is set, null is returned before the cursor has moved.
            parameterObj.tvCoding = bit_array[cursor];

            if (parameterObj.tvCoding)
            {
                return null;
            }

            cursor += 6;     // 6 bits reserved

            // On a type mismatch, the cursor goes back to the header start so the caller can try
            // another decoder there.
            if ((UInt32)Util.CalculateVal(ref bit_array, ref cursor, 10) != (UInt32)parameterObj.TypeID)
            {
                cursor = orignal_cursor;
                return null;
            }

            // length field
            parameterObj.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // Bit position just past this parameter, taken from its declared byte length counted
            // from the first header bit; for example, length 26 at cursor 0 gives end 208.
            int end = orignal_cursor + (int)parameterObj.length * 8;  // IN bit aligned
            uint tmp_vid =(uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            uint tmp_sid =(uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            // Both identifiers are read before the comparison, and a mismatch rewinds to the
            // header start, as a type mismatch does.
            if ((parameterObj.VendorIdentifier != tmp_vid) ||
                (parameterObj.ParameterSubtype != tmp_sid) )
            {
                // if mismatch then return this orignal cursor
                cursor = orignal_cursor;
                return null;
            }
           
            
            //retrieve enumerate,int array,string array, param array
            if (cursor > length || cursor > end)
            {
                // Before each field, a cursor past the overall length or past this parameter's end
                // means the data stopped short. That case throws, unlike the header mismatches
                // above, which return null.
                throw new
                    Exception("Input data is not a complete LLRP message");
            }
            
            
            length_tmp = 16;
            // Reads 16 bits at the cursor as UInt16 into p and advances the cursor; the same p is
            // reused for every field.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref p, typeof(UInt16), length_tmp);
            parameterObj.AntennaID = (UInt16)p;
            
            if (cursor > length || cursor > end)
            {
                throw new
                    Exception("Input data is not a complete LLRP message");
            }
            
            
            length_tmp = 16;
            // ChannelIndex is read second, matching the encoders' order.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref p, typeof(UInt16), length_tmp);
            parameterObj.ChannelIndex = (UInt16)p;
            
            if (cursor > length || cursor > end)
            {
                throw new
                    Exception("Input data is not a complete LLRP message");
            }
            
            
            length_tmp = 16;
            // InternalReaderMode is the last scalar, and the array count follows it directly.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref p, typeof(UInt16), length_tmp);
            parameterObj.InternalReaderMode = (UInt16)p;
            
            if (cursor > length || cursor > end)
            {
                throw new
                    Exception("Input data is not a complete LLRP message");
            }
                    
            
            // Reads the 16-bit count that the encoders write ahead of the values, then passes it
            // as the length for the Int16Array conversion.
            length_tmp = Util.DetermineFieldLength(ref bit_array, ref cursor); 
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref  p, typeof(Org.LLRP.LTK.LLRPV1.DataType.Int16Array), length_tmp);
            parameterObj.RSSIValues = (Org.LLRP.LTK.LLRPV1.DataType.Int16Array)p;    
                        
                        

            // construct sub-parameter
            #region  decode parameter with repeat attribute        
                    while (cursor < end)
                    {
                        // Custom children are decoded until the cursor reaches end. One that runs
                        // past end stops the loop without being added, and one that
                        // AddCustomParameter refuses stops the loop with the cursor put back to
                        // that child's start.
                        int subParamOriginalCursor = cursor;
                        ICustom_Parameter subParam =
                            CustomParamDecodeFactory.DecodeCustomParameter(
                                                   ref bit_array, ref cursor, length);

                        if (subParam != null)
                        {
                            if (cursor > end)
                            {
                                break;
                            }
                            bool success = parameterObj.AddCustomParameter(subParam);
                            if (!success)
                            {
                                cursor = subParamOriginalCursor;
                                break;
                            }

                        }
                        else
                        {
                            // When the factory finds nothing to decode, the loop stops with the
                            // cursor wherever the factory left it.
                            break;
                        }
                    }
            #endregion 
                        
                    

            // The object is returned even when the loop stopped early, in which case the cursor
            // may sit before end.
            return parameterObj;
        }//parser bit array
        #endregion encoding and decoding

        #region ToString
        /// <summary>
        /// Convert an instance of this parameter to an XML format, noting which
        /// parameters are mandatory and which are optional
        /// </summary>
        public override string ToString()
        {
            // Emits XML text with the internal namespace declared on the root element. Child
            // elements use the EvreviaInt prefix.
            string strT = "<EvreviaInt:ImpinjTestRSSICalibrationRsp";
            strT += "\r\n";
            
            if (true)
            {
                strT += string.Format("    xmlns=\"{0}\"\n", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
                strT += string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
                strT += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
                strT += string.Format("    {0}=\"{1} {2}\"", "xsi:schemaLocation", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44" + "/" + "ImpinjInternal" + ".xsd") + "\r\n";
                strT += ">";
                strT += "\r\n";
            }
            
            
                 // The three scalars are always written, each on its own line with a two-space
                 // indent, and formatted with the u16 type code.
                 strT += "  ";
                
                strT +="<EvreviaInt:AntennaID>" + Util.ConvertValueTypeToString(this.AntennaID, "u16","") + "</EvreviaInt:AntennaID>";
                strT += "\r\n";
                
                strT += "  ";
                
                strT +="<EvreviaInt:ChannelIndex>" + Util.ConvertValueTypeToString(this.ChannelIndex, "u16","") + "</EvreviaInt:ChannelIndex>";
                strT += "\r\n";
                
                strT += "  ";
                
                strT +="<EvreviaInt:InternalReaderMode>" + Util.ConvertValueTypeToString(this.InternalReaderMode, "u16","") + "</EvreviaInt:InternalReaderMode>";
                strT += "\r\n";
                
                
                // The RSSIValues element appears only when the array is non-null, and its text
                // comes from the s16v array formatter.
                if (this.RSSIValues != null)
                {
                    
                    strT += "  ";
                    
                    strT +="<EvreviaInt:RSSIValues>" + Util.ConvertArrayTypeToString(this.RSSIValues,"s16v", "") + "</EvreviaInt:RSSIValues>";
                    strT += "\r\n";
                }

             // Custom parameters are printed in list order after the plain fields, each indented
             // through its own ToString.
             if (Custom != null)
             {
                   for (int i = 0; i < this.Custom.Length; i++)
                   {
                       strT += Util.Indent(this.Custom[i].ToString());
                   }
             }

            strT += "</EvreviaInt:ImpinjTestRSSICalibrationRsp>";
            strT += "\r\n";
            return strT;
        }
        #endregion

        #region FromXmlNode
        /// <summary>
        /// Parse an XML node into a PARAM_ImpinjTestRSSICalibrationRsp.
        /// </summary>
        public static PARAM_ImpinjTestRSSICalibrationRsp FromXmlNode(XmlNode node)
        {
            // retrieve sub-parameterNode as orignal order, when exist choice element
            ArrayList subParameterNodeList = new ArrayList();
            // strV holds the text of each child element in turn before it is parsed.
            string strV = null;

            // xml name space manager
            XmlNamespaceManager xnsManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            xnsManager.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xnsManager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xnsManager.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            PARAM_ImpinjTestRSSICalibrationRsp parameterObj = new PARAM_ImpinjTestRSSICalibrationRsp();

            
            
             // GetNodeValue takes the child's text by name, ParseValueTypeFromString converts it
             // with the u16 type code, and the result is cast to UInt16.
             strV = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetNodeValue(node, "AntennaID");
             parameterObj.AntennaID =(UInt16)Util.ParseValueTypeFromString(strV, "u16", "");   
             
             
             strV = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetNodeValue(node, "ChannelIndex");
             parameterObj.ChannelIndex =(UInt16)Util.ParseValueTypeFromString(strV, "u16", "");   
             
             
             strV = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetNodeValue(node, "InternalReaderMode");
             parameterObj.InternalReaderMode =(UInt16)Util.ParseValueTypeFromString(strV, "u16", "");   
                        
                       


                        
                    
             // The s16v code makes the parser return the value list, which is cast to Int16Array
             // and replaces the empty default.
             strV = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetNodeValue(node, "RSSIValues");
             parameterObj.RSSIValues=(Org.LLRP.LTK.LLRPV1.DataType.Int16Array)Util.ParseArrayTypeFromString(strV, "s16v", ""); 
                        
             
                    // No sub-parameter names are passed, since this parameter has no typed
                    // sub-parameters.
                    string[] subElementList = new string[]{}; // a list of sub-parameter excluding choice element child node
                    
            
            // retrieve custom parameter:
            ArrayList subElementNodeList = XmlUtil.GetXmlNodeCustomChildren(node, subElementList,xnsManager); 
            
            if (subElementNodeList != null)
            {
                for (int i = 0; i < subElementNodeList.Count; i++)
                {
                    // subParameterNodeList starts empty and gains a node only once it is accepted,
                    // so a node listed twice in the lookup result is decoded once.
                    if (!subParameterNodeList.Contains(subElementNodeList[i]))
                    {
                        ICustom_Parameter subParam =
                            CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter(
                                                   (XmlNode)subElementNodeList[i]);

                        if (subParam != null)
                        {
                            // A node that decodes but is refused by AddCustomParameter is dropped
                            // without error.
                            bool success = parameterObj.AddCustomParameter(subParam);
                            if (success)
                            {
                                subParameterNodeList.Add(subElementNodeList[i]);
                            }
                        }
                    }
                }
            }
        

            // Returns the filled object; the scalar fields hold whatever the u16 parser produced
            // for their element text.
            return parameterObj;
        }
        #endregion

    } 
    // PARAM_ImpinjTestRSSICalibrationRsp class
}
// namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
