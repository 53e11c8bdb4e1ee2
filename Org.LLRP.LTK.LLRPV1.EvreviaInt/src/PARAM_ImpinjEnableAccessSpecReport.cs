/*
 * Holds one LLRP custom parameter that is tagged by a fixed vendor identifier and subtype, and
 * converts it between objects, LLRP binary and XML. It may carry an ImpinjEnableOpSpecTimestamp
 * child, an ImpinjEnableOpSpecNumRetries child and any number of extra custom parameters. Both
 * binary writers lay out the same sequence: a TLV or TV header, the vendor identifier, the
 * subtype, whichever optional children are present in fixed order, and then the Custom list. In
 * TLV mode they write the byte length last, once the size is known. FromBitArray reads that layout
 * back and returns null when the header, vendor or subtype do not match, and FromXmlNode builds
 * the same object from an XML element. Both decoders pass extra children through
 * AddCustomParameter, which decides what may join Custom.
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
    /// EnableAccessSpecReport
    /// </summary>
    public class PARAM_ImpinjEnableAccessSpecReport : PARAM_Custom,Org.LLRP.LTK.LLRPV1.Impinj.IImpinjTagReportContentSelector_Custom_Param
    {
        /// <summary>
        /// Read-only views of the inherited identity fields that the constructor sets; FromBitArray
        /// checks incoming data against these values.
        /// </summary>
        public uint VENDOR_ID { get { return this.VendorIdentifier; } }
        public uint SUB_TYPE { get { return this.ParameterSubtype; } }

          /// <summary>
          /// Both typed children are optional, and null leaves a child out of the binary and XML
          /// output; every writer and reader handles the timestamp before the retry count.
          /// </summary>
          public PARAM_ImpinjEnableOpSpecTimestamp ImpinjEnableOpSpecTimestamp;
          public PARAM_ImpinjEnableOpSpecNumRetries ImpinjEnableOpSpecNumRetries;
        

        /// <summary>
        /// The reference is readonly, so the list is never replaced; it grows only through
        /// AddCustomParameter and is encoded after the typed children.
        /// </summary>
        public readonly Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList Custom =
                  new Org.LLRP.LTK.LLRPV1.DataType.CustomParameterArrayList();

        public PARAM_ImpinjEnableAccessSpecReport()
        {
            // These two values identify the parameter in the binary form: FromBitArray compares
            // the decoded vendor and subtype to them and rejects any mismatch, so changing them
            // changes which input decodes to this class.
            this.VendorIdentifier = 25882;
            this.ParameterSubtype = 1016;
        }
        
        #region AddCall custom Parameter
        /// <summary>
        /// Add IImpinjEnableAccessSpecReport_Custom_Param parameter to the list Custom.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // Accepts a parameter that implements the marker interface for this parameter, or one
            // whose runtime type is exactly PARAM_Custom; a subclass of PARAM_Custom without the
            // interface fails both tests. A rejected parameter returns false and leaves Custom
            // unchanged, and a null argument fails the first test and then throws on GetType.
            if (param is IImpinjEnableAccessSpecReport_Custom_Param)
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
        /// Convert  PARAM_ImpinjEnableAccessSpecReport to BitArray
        /// </summary>
        public override void AppendToBitArray(Org.LLRP.LTK.LLRPV1.DataType.AutoGrowingBitArray bArr)
        {
            //record parameter start for length computing (tlv)
            int tmp_length = bArr.Length;

            // add TV/TLV encoding flag, if tv, then append high bit first
            if (this.tvCoding)
            {
                // TV form: a single bit set to 1 followed by the 7-bit type, 8 bits in all, with
                // no length field.
                int dd = bArr.Length;
                bArr.Length += 1;
                bArr[dd] = true;
                Util.AppendIntToBitArray((UInt32)this.typeID, 7, bArr);
            }
            else
            {
                // TLV form: 6 reserved bits, the 10-bit type, then 16 zero bits kept free for the
                // length, which can only be filled in after all content has been appended.
                bArr.Length += 6;     // 6 bits reserved
                Util.AppendIntToBitArray((UInt32)this.typeID, 10, bArr);
                bArr.Length += 16;    // 16 bits length field
            }
            

            
            //append int, bool, string, object all other parameter
            Util.AppendIntToBitArray((UInt32)this.VendorIdentifier, 32, bArr);

           
            // Vendor and subtype follow the header directly, 32 bits each, in the order
            // FromBitArray reads them back.
            Util.AppendIntToBitArray((UInt32)this.ParameterSubtype, 32, bArr);

                   
         
                    
                // Children go out in the same order FromBitArray reads them, so swapping these
                // blocks would make encoded data fail to decode into the right fields.
                if (this.ImpinjEnableOpSpecTimestamp != null)
                {
                    ((Parameter)this.ImpinjEnableOpSpecTimestamp).AppendToBitArray(bArr);
                }
                    
                    
                if (this.ImpinjEnableOpSpecNumRetries != null)
                {
                    ((Parameter)this.ImpinjEnableOpSpecNumRetries).AppendToBitArray(bArr);
                }
                    
                    
                      
                                    
             #region encoding and decoding parameter with repeat attribute
                     if (this.Custom != null)
                     {
                         for (int i = 0; i < this.Custom.Length; i++)
                         {
                             // Each custom parameter appends its own complete header and body, so
                             // its bits count toward this parameter's length.
                             this.Custom[i].AppendToBitArray(bArr);
                         }
                     }
                     #endregion
            // if tlv encoding, compute parameter length, filled it
            if (!this.tvCoding)
            {
                // The length is in bytes and covers everything from this parameter's first header
                // bit. Example: TLV with no children and an empty Custom list gives 32 header bits
                // plus 64 bits of vendor and subtype, 96 bits, so 12 is written; integer division
                // drops any partial byte.
                BitArray length_tmp = Util.ConvertIntToBitArray((uint)(((uint)bArr.Length - (uint)tmp_length) / 8), 16);
                for (int ilen = 0; ilen < length_tmp.Length; ilen++)
                {
                    // Writes over the placeholder, which starts 16 bits into the parameter, after
                    // the 6 reserved bits and the 10-bit type.
                    bArr[tmp_length + 16 + ilen] = length_tmp[ilen];
                }
            }
        }
        // ToBitArray(ref bool[] bit_array, ref int cursor)
        /// <summary>
        /// Convert PARAM_ImpinjEnableAccessSpecReport to BitArray
        /// </summary>
        public override void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            // record parameter start, for length computing (tlv)
            int tmp_cursor = cursor;

            // Same layout as AppendToBitArray, but written into a caller-supplied array at a
            // shared cursor; this method does not resize the array, so it must already be large
            // enough.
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

                  

                        
                    
                // Children and custom parameters write at the same cursor and advance it, so it
                // ends just past this parameter.
                if (this.ImpinjEnableOpSpecTimestamp != null)
                {
                    ((Parameter)this.ImpinjEnableOpSpecTimestamp).ToBitArray(ref bit_array, ref cursor);
                }
                    
                    
                if (this.ImpinjEnableOpSpecNumRetries != null)
                {
                    ((Parameter)this.ImpinjEnableOpSpecNumRetries).ToBitArray(ref bit_array, ref cursor);
                }
                    
                    
                        
                                               
           #region encoding and decoding parameter with repeat attribute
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

                // Length is written 16 bits after the recorded start, the same spot
                // AppendToBitArray fills.
                length_tmp.CopyTo(bit_array, tmp_cursor + 16);
                
                
            }
        }//ToBitArray
        
        
        /// <summary>
        ///parser  from BitArray to  PARAM_ImpinjEnableAccessSpecReport
        /// </summary>
        public static PARAM_ImpinjEnableAccessSpecReport
            FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // if cursor beyond bit array length, return null
            if (cursor >= length) { return null; }

             // record current cursor position, if construct parameter false, reset to orignal position 
            int orignal_cursor = cursor;

            //retrieve parameter list obj
            ArrayList typed_parameterObjList = new ArrayList();
           

            PARAM_ImpinjEnableAccessSpecReport parameterObj = new PARAM_ImpinjEnableAccessSpecReport();
            // The first bit is the TV flag, and this parameter is accepted only in TLV form; when
            // the bit is set, null is returned before the cursor has moved.
            parameterObj.tvCoding = bit_array[cursor];

            if (parameterObj.tvCoding)
            {
                return null;
            }

            // The reserved bits are skipped without being checked.
            cursor += 6;     // 6 bits reserved

            // On a type mismatch, the cursor goes back to the header start so the caller can try
            // another decoder at the same spot.
            if ((UInt32)Util.CalculateVal(ref bit_array, ref cursor, 10) != (UInt32)parameterObj.TypeID)
            {
                cursor = orignal_cursor;
                return null;
            }

            // length field
            parameterObj.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
            // Bit position just past this parameter, taken from its declared byte length counted
            // from the first header bit; for example, length 12 at cursor 0 gives end 96.
            int end = orignal_cursor + (int)parameterObj.length * 8;  // IN bit aligned
            uint tmp_vid =(uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            uint tmp_sid =(uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            // Both 32-bit identifiers are read before either is compared, and any mismatch rewinds
            // to the header start, as a type mismatch does.
            if ((parameterObj.VendorIdentifier != tmp_vid) ||
                (parameterObj.ParameterSubtype != tmp_sid) )
            {
                // if mismatch then return this orignal cursor
                cursor = orignal_cursor;
                return null;
            }
           
            



                        //retrieve enumerate,int array,string array, param array
                        
                        
                        


            

                                 
                       
            
            parameterObj.ImpinjEnableOpSpecTimestamp = (PARAM_ImpinjEnableOpSpecTimestamp)PARAM_ImpinjEnableOpSpecTimestamp.FromBitArray(ref bit_array, ref cursor, length);
            
            
           
              
            
            // Each child decoder runs at the shared cursor in turn, and a null result just leaves
            // that field null.
            parameterObj.ImpinjEnableOpSpecNumRetries = (PARAM_ImpinjEnableOpSpecNumRetries)PARAM_ImpinjEnableOpSpecNumRetries.FromBitArray(ref bit_array, ref cursor, length);
            
            
           
              

            

            // construct sub-parameter
            #region  decode parameter with repeat attribute        
                    while (cursor < end)
                    {
                        // Custom children are decoded until the cursor reaches end. One that runs
                        // past end stops the loop without being added. One that AddCustomParameter
                        // refuses stops the loop with the cursor put back to that child's start.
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
            // Builds the XML text: an opening tag with namespace and schema-location declarations,
            // each present child indented via its own ToString, then the closing tag, with CRLF
            // line ends.
            string strT = "<EvreviaInt:ImpinjEnableAccessSpecReport";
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
            
            
                 
                 
                if (this.ImpinjEnableOpSpecTimestamp != null)
                {
                    strT += Util.Indent(this.ImpinjEnableOpSpecTimestamp.ToString());
                    
                }
                
                 
                 
                if (this.ImpinjEnableOpSpecNumRetries != null)
                {
                    strT += Util.Indent(this.ImpinjEnableOpSpecNumRetries.ToString());
                    
                }
                

             // Custom parameters are printed in list order, after the typed children.
             if (Custom != null)
             {
                   for (int i = 0; i < this.Custom.Length; i++)
                   {
                       strT += Util.Indent(this.Custom[i].ToString());
                   }
             }

            strT += "</EvreviaInt:ImpinjEnableAccessSpecReport>";
            strT += "\r\n";
            return strT;
        }
        #endregion

        #region FromXmlNode
        /// <summary>
        /// Parse an XML node into a PARAM_ImpinjEnableAccessSpecReport.
        /// </summary>
        public static PARAM_ImpinjEnableAccessSpecReport FromXmlNode(XmlNode node)
        {
            // retrieve sub-parameterNode as orignal order, when exist choice element
            ArrayList subParameterNodeList = new ArrayList();
           

            // xml name space manager
            XmlNamespaceManager xnsManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // The empty prefix and the llrp prefix map to the core namespace, and EvreviaInt maps to
            // the internal one.
            xnsManager.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xnsManager.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            xnsManager.AddNamespace("EvreviaInt", "http://internal.impinj.com/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            PARAM_ImpinjEnableAccessSpecReport parameterObj = new PARAM_ImpinjEnableAccessSpecReport();

            
            
                 // Only the first matching child element is used; further elements with the same
                 // name are ignored.
                 XmlNodeList ImpinjEnableOpSpecTimestamps = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetXmlNodes(node, "ImpinjEnableOpSpecTimestamp", xnsManager);
                if (ImpinjEnableOpSpecTimestamps.Count != 0)
                {
                    parameterObj.ImpinjEnableOpSpecTimestamp = PARAM_ImpinjEnableOpSpecTimestamp.FromXmlNode(ImpinjEnableOpSpecTimestamps[0]);
                }
                       
                    
                 // Same as the timestamp lookup: an absent element leaves the field null.
                 XmlNodeList ImpinjEnableOpSpecNumRetriess = Org.LLRP.LTK.LLRPV1.DataType.XmlUtil.GetXmlNodes(node, "ImpinjEnableOpSpecNumRetries", xnsManager);
                if (ImpinjEnableOpSpecNumRetriess.Count != 0)
                {
                    parameterObj.ImpinjEnableOpSpecNumRetries = PARAM_ImpinjEnableOpSpecNumRetries.FromXmlNode(ImpinjEnableOpSpecNumRetriess[0]);
                }
                       
             
                    string[] subElementList = new string[]{"ImpinjEnableOpSpecTimestamp","ImpinjEnableOpSpecNumRetries"}; // a list of sub-parameter excluding choice element child node
                    
            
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
        

            // Returns a new object even when no child elements were found, with both typed fields
            // null and Custom empty.
            return parameterObj;
        }
        #endregion

    } 
    // PARAM_ImpinjEnableAccessSpecReport class
}
// namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
