/*
 * Converts a vendor custom LLRP message between its object form, the LLRP binary bit layout and
 * XML text. The message carries a one-byte parameter count, an array of 32-bit algorithm
 * parameters and optional custom parameters. ToBitArray writes the header, vendor identifier and
 * subtype, then the byte, a 16-bit element count with the array, and the custom parameters.
 * FromBitArray reads them back in that order from a shared cursor. ToString and FromString use
 * named XML elements for the two fields. Both decoders route custom parameters through
 * AddCustomParameter.
 */
using System;
using System.Collections;
using System.Xml;

using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;



namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
/* The Body of class MSG_IMPINJ_SET_ALGO_PARAMS. */
    public class MSG_IMPINJ_SET_ALGO_PARAMS : MSG_CUSTOM_MESSAGE
    {
        /// <summary>
        /// Nothing in this class keeps this equal to ImpinjAlgoParam.Count. Both values are encoded
        /// exactly as they are set.
        /// </summary>
        public byte NumberOfParameters;

        private short NumberOfParameters_len;
        private short ImpinjAlgoParam_len;

        /// <summary>
        /// Encoded with a 16-bit element count before the values. In XML it uses the "u32v" format.
        /// </summary>
        public UInt32Array ImpinjAlgoParam = new UInt32Array();
        public readonly CustomParameterArrayList Custom =
            new CustomParameterArrayList();
        public uint VENDOR_ID {
            get { return VendorIdentifier; }
        }
        public byte SUB_TYPE {
            get { return MessageSubtype; }
        }

    	/// <summary>
    	/// Every instance gets this fixed vendor identifier and subtype, which ToBitArray writes
    	/// into the header.
    	/// </summary>
    	public MSG_IMPINJ_SET_ALGO_PARAMS()
        {
            VendorIdentifier = 25882;
            MessageSubtype = 205;
        }

        /// <summary>
        /// Accepts parameters implementing this message's custom-parameter interface, or whose
        /// runtime type is exactly PARAM_Custom. It returns false for anything else and stores
        /// nothing.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // first check to see if it is an "official" optional field
            
            if (param is IIMPINJ_SET_ALGO_PARAMS_Custom_Param)
            {
                Custom.Add(param);
                return true;
            }

            if (param.GetType() == typeof(PARAM_Custom))
            {
                Custom.Add(param);
                return true;
            }

            // we didn't find this type in the list of optional fields
            return false;
        }
        


        public override bool[] ToBitArray()
        {
            int buff_len = 0;
            AutoGrowingBitArray bit_Array = new AutoGrowingBitArray(10000);

            // The 3 reserved bits, 3 version bits and 10 type bits total 16, so the 32-bit length
            // field written next starts at bit 16.
            Util.AppendIntToBitArray(0         , 3, bit_Array);
            Util.AppendIntToBitArray(version, 3, bit_Array);
            Util.AppendIntToBitArray(msgType, 10, bit_Array);
            Util.AppendIntToBitArray(msgLen   ,32, bit_Array);
            Util.AppendIntToBitArray(msgID    ,32, bit_Array);

            Util.AppendIntToBitArray(VendorIdentifier, 32, bit_Array);

            Util.AppendIntToBitArray(MessageSubtype, 8, bit_Array);

            
           
            // The empty catch means a failed append leaves the field out of the bit array, and no
            // error reaches the caller.
            try
            {
                Util.AppendObjToBitArray( NumberOfParameters , NumberOfParameters_len, bit_Array);
            }
            catch
            {
            }

            if(ImpinjAlgoParam != null)
            {
                try
                {
                         // The element count goes first as a 16-bit value. For example, three
                         // parameters write 3 and then the values.
                         Util.AppendIntToBitArray((uint)ImpinjAlgoParam.Count, 16, bit_Array);
                        Util.AppendObjToBitArray( ImpinjAlgoParam , ImpinjAlgoParam_len, bit_Array);
                }
                catch
                {
                }
               
	
 
            }

            if (Custom != null)
            {
                {
                    buff_len = Custom.Length;
                    for (int ii_cons = 0; ii_cons < buff_len; ii_cons++)
                    {
                        Custom[ii_cons].AppendToBitArray(bit_Array);
                    }
                }
            }

            /* set the length in the header of this message. */

            uint len;
            bool[] bits;

            // Integer division, so the byte count is exact only when the total bit count is a
            // multiple of 8.
            len = (uint) bit_Array.Length / (uint) 8;
            bits = new bool[bit_Array.Length];
            bit_Array.CopyTo(bits, 0);
            // Replaces the placeholder msgLen written above with the real byte count, at bit 16.
            Util.ConvertIntToBitArray(len, 32).CopyTo(bits, 16);

            return bits;
        }

        /// <summary>
        /// Advances the shared cursor through the header and fields. It returns null and restores
        /// the cursor if the message type does not match. It throws if the cursor passes the bit
        /// limit before a field is read.
        /// </summary>
        public static MSG_IMPINJ_SET_ALGO_PARAMS FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            if (cursor > length) return null;

            int field_len;
            object value_obj = null;
            ArrayList buff;
            MSG_IMPINJ_SET_ALGO_PARAMS new_msg = new MSG_IMPINJ_SET_ALGO_PARAMS();



            /* cursor advancement for consumption of a LLRP header */
            cursor += 6;
            /* confirm message type */
            if ((ushort)Util.CalculateVal(ref bit_array, ref cursor, 10) != new_msg.msgType)
            {
                // Undoes the 6 skipped bits and the 10 type bits, so the caller can try another
                // decoder at the same position.
                cursor -= 16;
                return null;
            }
            new_msg.msgLen = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            new_msg.msgID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);

            new_msg.VendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            new_msg.SubType = (byte)Util.CalculateVal(ref bit_array, ref cursor, 8);
            

            // Unlike the type mismatch, running out of input here is an error rather than a null
            // result.
            if (cursor > length)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            field_len = 8;
            // Reads exactly 8 bits into NumberOfParameters, to match the u8 field.
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref value_obj, typeof(byte), field_len);
            new_msg.NumberOfParameters = (byte)value_obj;

            if (cursor > length)
            {
                throw new Exception("Input data is not a complete LLRP message");
            }
            // The element count comes from Util.DetermineFieldLength at the current cursor. This
            // matches the count that ToBitArray writes before the array.
            field_len = Util.DetermineFieldLength(ref bit_array, ref cursor);
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref value_obj, typeof(UInt32Array), field_len);
            new_msg.ImpinjAlgoParam = (UInt32Array)value_obj;
           
            // decode list of custom fields
            while (true)
            {
                // Lets an unusable custom parameter be un-read.
                int save_pos = cursor;
                bool found_one = false;

                ICustom_Parameter nextcp = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                if (nextcp != null)
                {
                    if (new_msg.AddCustomParameter(nextcp) == true)
                    {
                        found_one = true;
                    }
                }

                // bail out if we got nothing
                if (found_one == false)
                {
                    // Puts back whatever was read on the last attempt, so a rejected or
                    // undecodable parameter stays for the caller.
                    cursor = save_pos;
                    break;
                }
            }


            return new_msg;
        }

        
        public override string ToString()
        {
            int temp_index;
            string temp_str = "<EvreviaInt:IMPINJ_SET_ALGO_PARAMS";
            temp_str += string.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            temp_str += " xmlns:EvreviaInt=\"http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44\"\n";
            temp_str += " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            temp_str += string.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/VendorInternal.xsd");
            temp_str = temp_str + " Version=\"" + version.ToString()   + "\" MessageID=\"" + this.MSG_ID.ToString() + "\">\r\n";

            

            try
            {
                // Written as a single unsigned byte ("u8"). A formatting failure drops the element
                // because of the empty catch.
                temp_str = temp_str + "  <EvreviaInt:NumberOfParameters>" + Util.ConvertValueTypeToString(NumberOfParameters, "u8", "") + "</EvreviaInt:NumberOfParameters>";
                temp_str += "\r\n";
            }
            catch
            {
            }
            if(ImpinjAlgoParam != null)
            {
                try
                {
                    // The array is written as one element in the "u32v" format. FromString reads
                    // the same format back.
                    temp_str = temp_str + "  <EvreviaInt:ImpinjAlgoParam>" + Util.ConvertArrayTypeToString(ImpinjAlgoParam, "u32v", "") + "</EvreviaInt:ImpinjAlgoParam>";
                    temp_str += "\r\n";
                }
                catch
                {
                }
	
            }
            

            

            if (Custom != null)
            {
                {
                    temp_index = Custom.Length;
                    for (int i = 0; i < temp_index; i++)
                    {
                        // Each custom parameter is indented under the root element in list order.
                        temp_str += Util.Indent(Custom[i].ToString());
                    }
                }
            }

            temp_str += "</EvreviaInt:IMPINJ_SET_ALGO_PARAMS>";

            return temp_str;
        }

        /// <summary>
        /// Loads the XML and reads the fields by element name, then collects custom children
        /// through the decode factory.
        /// </summary>
        public static MSG_IMPINJ_SET_ALGO_PARAMS FromString(string str)
        {
            XmlDocument xml_doc = new XmlDocument();
            xml_doc.LoadXml(str);

            string tmp_str;
            XmlNode msg_root = xml_doc.DocumentElement;

            XmlNamespaceManager mgr = new XmlNamespaceManager(msg_root.OwnerDocument.NameTable);
            mgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            mgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            
            mgr.AddNamespace("EvreviaInt", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            MSG_IMPINJ_SET_ALGO_PARAMS tmp_msg = new MSG_IMPINJ_SET_ALGO_PARAMS();
            

  
            // A missing or unparsable MessageID is ignored, and the default ID stays in place.
            try
            {
                tmp_msg.MSG_ID = System.Convert.ToUInt32(XmlUtil.GetNodeAttrValue(msg_root, "MessageID"));
            }
            catch
            {
            }

            
            
      	    // These parses are not wrapped in try. Any exception from reading or parsing
      	    // NumberOfParameters or ImpinjAlgoParam reaches the caller.
      	    tmp_str = XmlUtil.GetNodeValue(msg_root, "NumberOfParameters");
      	    tmp_msg.NumberOfParameters = (byte)Util.ParseValueTypeFromString(tmp_str, "u8", "");

      	    tmp_str = XmlUtil.GetNodeValue(msg_root, "ImpinjAlgoParam");
      	    tmp_msg.ImpinjAlgoParam = (UInt32Array)Util.ParseArrayTypeFromString(tmp_str, "u32v", "");

            // decode custom messages
            string[] nameArray = new string[]
            {

            };

            // With an empty name list, no child names are passed to the custom-children lookup.
            ArrayList xmlnodes = XmlUtil.GetXmlNodeCustomChildren(msg_root, nameArray, mgr);
            if (xmlnodes != null)
            {
                for (int i = 0; i < xmlnodes.Count; i++)
                {
                    // Rejected parameters are dropped, because the result of AddCustomParameter is
                    // not checked.
                    ICustom_Parameter tmp_par = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode) xmlnodes[i]);
                    if (tmp_par != null)
                    {
                        tmp_msg.AddCustomParameter(tmp_par);
                    }
                }
            }
               




	    
            return tmp_msg;
        }




        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
        public MSG_CUSTOM_MESSAGE ToCustomMessage()
        {
            // Only an upcast; the same object is returned.
            return (MSG_CUSTOM_MESSAGE)this;
        }

        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
        public static MSG_IMPINJ_SET_ALGO_PARAMS FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
        {
            // Returns null when msg is null or is a different custom message type.
            return msg as MSG_IMPINJ_SET_ALGO_PARAMS;
        }
        
    } /* End class def:  MSG_IMPINJ_SET_ALGO_PARAMS. */


    /* END: MSG_IMPINJ_SET_ALGO_PARAMS */

} /* End namespace: Org.LLRP.LTK.LLRPV1.EvreviaInt. */
