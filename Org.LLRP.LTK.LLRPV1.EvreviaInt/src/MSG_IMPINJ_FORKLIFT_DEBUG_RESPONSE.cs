/*
 * Converts one vendor custom LLRP response message between its object form, the LLRP binary bit
 * layout and its XML text form. ToBitArray and FromBitArray write and read the same order: the
 * common header, then the vendor identifier and subtype, an optional LLRPStatus, a run of forklift
 * response parameters, and any custom parameters. ToString and FromString do the same for XML.
 * Both decoders send every custom parameter through AddCustomParameter. That method decides which
 * custom parameters the message keeps.
 */
using System;
using System.Collections;
using System.Xml;

using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;



namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
/* The Body of class MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE. */
    public class MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE : MSG_CUSTOM_MESSAGE
    {
        /// <summary>
        /// Optional. ToBitArray and ToString leave it out when it is null.
        /// </summary>
        public PARAM_LLRPStatus LLRPStatus;
        /// <summary>
        /// Holds any mix of read, write and raw forklift responses in one list. They are encoded in
        /// list order.
        /// </summary>
        public UNION_ImpinjForkliftResponseParameter ImpinjForkliftResponseParameter =
            new UNION_ImpinjForkliftResponseParameter();
        /// <summary>
        /// Readonly, so the list itself is never replaced. The decoders add to it only through
        /// AddCustomParameter.
        /// </summary>
        public readonly CustomParameterArrayList Custom =
            new CustomParameterArrayList();
        public uint VENDOR_ID {
            get { return VendorIdentifier; }
        }
        public byte SUB_TYPE {
            get { return MessageSubtype; }
        }

    	/// <summary>
    	/// Every instance gets this fixed vendor identifier and subtype, and ToBitArray writes both
    	/// into the message header.
    	/// </summary>
    	public MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE()
        {
            VendorIdentifier = 25882;
            MessageSubtype = 204;
        }

        /// <summary>
        /// Keeps a parameter if it implements this message's custom-parameter interface, or if its
        /// runtime type is exactly PARAM_Custom. It returns false for anything else and stores
        /// nothing.
        /// </summary>
        public bool AddCustomParameter(ICustom_Parameter param)
        {
            // first check to see if it is an "official" optional field
            
            if (param is IIMPINJ_FORKLIFT_DEBUG_RESPONSE_Custom_Param)
            {
                Custom.Add(param);
                return true;
            }

            // This is an exact type comparison, so subclasses of PARAM_Custom are not accepted by
            // this branch.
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
            // The initial capacity is only a starting size; the array grows as parameters are
            // appended.
            AutoGrowingBitArray bit_Array = new AutoGrowingBitArray(10000);

            // The header starts with 3 reserved zero bits, 3 version bits and 10 type bits, which
            // makes 16 bits. The 32-bit length field therefore starts at bit 16.
            Util.AppendIntToBitArray(0         , 3, bit_Array);
            Util.AppendIntToBitArray(version, 3, bit_Array);
            Util.AppendIntToBitArray(msgType, 10, bit_Array);
            // This is a placeholder. It is overwritten below once the real byte count is known.
            Util.AppendIntToBitArray(msgLen   ,32, bit_Array);
            Util.AppendIntToBitArray(msgID    ,32, bit_Array);

            Util.AppendIntToBitArray(VendorIdentifier, 32, bit_Array);

            Util.AppendIntToBitArray(MessageSubtype, 8, bit_Array);


            if (LLRPStatus != null)
            {
                LLRPStatus.AppendToBitArray(bit_Array);
            }
            // The union entries are written in list order after the status. FromBitArray reads
            // them back in the same wire order.
            buff_len = ImpinjForkliftResponseParameter.Count;
            for (int ii_cons = 0; ii_cons < buff_len; ii_cons++)
            {
                ImpinjForkliftResponseParameter[ii_cons].AppendToBitArray(bit_Array);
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

            // Example: with no status, no union entries and no custom parameters, the message has
            // 80 header bits + 32 + 8 = 120 bits, so len is 15 bytes. The integer division assumes
            // every appended field ends on a byte boundary.
            len = (uint) bit_Array.Length / (uint) 8;
            bits = new bool[bit_Array.Length];
            bit_Array.CopyTo(bits, 0);
            // Patches the real byte count over the placeholder at bit 16. That is the offset
            // worked out from the 3+3+10 header bits.
            Util.ConvertIntToBitArray(len, 32).CopyTo(bits, 16);

            return bits;
        }

        /// <summary>
        /// Reads from the shared cursor and advances it past everything it consumes. The length
        /// argument is the bit limit of the input. It returns null if the message type does not
        /// match, and leaves the cursor where it was.
        /// </summary>
        public static MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            // If the cursor is already beyond the limit, it returns null without moving the
            // cursor.
            if (cursor > length) return null;

            ushort head_data;
            ArrayList buff;
            MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE new_msg = new MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE();
            PARAM_ImpinjForkliftReadRsp tmp_param_class_var0;
            PARAM_ImpinjForkliftWriteRsp tmp_param_class_var1;
            PARAM_ImpinjForkliftRawRsp tmp_param_class_var2;


            /* cursor advancement for consumption of a LLRP header */
            cursor += 6;
            /* confirm message type */
            if ((ushort)Util.CalculateVal(ref bit_array, ref cursor, 10) != new_msg.msgType)
            {
                // Rewinds the 6 skipped bits plus the 10 type bits just read, so the caller can
                // try another message decoder at the same position.
                cursor -= 16;
                return null;
            }
            new_msg.msgLen = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            new_msg.msgID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);

            // Consumes the 32-bit vendor field and the 8-bit subtype, which brings the cursor to
            // the first parameter.
            new_msg.VendorID = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            new_msg.SubType = (byte)Util.CalculateVal(ref bit_array, ref cursor, 8);


            new_msg.LLRPStatus = PARAM_LLRPStatus.FromBitArray(ref bit_array, ref cursor, length);

            // Each pass takes runs of read, then write, then raw responses, and head_data counts
            // the kinds found in that pass. The loop ends after a pass that finds none. Example:
            // Read, Read, Write, Read takes Read, Read, Write in pass one and Read in pass two.
            // Pass three finds nothing and stops the loop. The list keeps the wire order.
            head_data = (ushort)1;
            while (head_data != 0)
            {
                head_data = (ushort)0;
                tmp_param_class_var0 = PARAM_ImpinjForkliftReadRsp.FromBitArray(ref bit_array, ref cursor, length);
                if (null != tmp_param_class_var0)
                {
                    head_data = (ushort)(head_data + 1);
                    new_msg.ImpinjForkliftResponseParameter.Add(tmp_param_class_var0);
                    while (null != (tmp_param_class_var0 = PARAM_ImpinjForkliftReadRsp.FromBitArray(ref bit_array, ref cursor, length)))
                    {
                        new_msg.ImpinjForkliftResponseParameter.Add(tmp_param_class_var0);
                    }

                }
                tmp_param_class_var1 = PARAM_ImpinjForkliftWriteRsp.FromBitArray(ref bit_array, ref cursor, length);
                if (null != tmp_param_class_var1)
                {
                    head_data = (ushort)(head_data + 1);
                    new_msg.ImpinjForkliftResponseParameter.Add(tmp_param_class_var1);
                    while (null != (tmp_param_class_var1 = PARAM_ImpinjForkliftWriteRsp.FromBitArray(ref bit_array, ref cursor, length)))
                    {
                        new_msg.ImpinjForkliftResponseParameter.Add(tmp_param_class_var1);
                    }

                }
                tmp_param_class_var2 = PARAM_ImpinjForkliftRawRsp.FromBitArray(ref bit_array, ref cursor, length);
                if (null != tmp_param_class_var2)
                {
                    head_data = (ushort)(head_data + 1);
                    new_msg.ImpinjForkliftResponseParameter.Add(tmp_param_class_var2);
                    while (null != (tmp_param_class_var2 = PARAM_ImpinjForkliftRawRsp.FromBitArray(ref bit_array, ref cursor, length)))
                    {
                        new_msg.ImpinjForkliftResponseParameter.Add(tmp_param_class_var2);
                    }

                }
    
            }

            
            // decode list of custom fields
            while (true)
            {
                // The saved position lets the loop undo a read that yields nothing usable.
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
                    // An undecodable or rejected parameter is left unconsumed for the caller.
                    cursor = save_pos;
                    break;
                }
            }


            return new_msg;
        }

        
        /// <summary>
        /// Emits XML with the core namespace as the default and the vendor namespace under the
        /// EvreviaInt prefix, as FromString expects.
        /// </summary>
        public override string ToString()
        {
            int temp_index;
            string temp_str = "<EvreviaInt:IMPINJ_FORKLIFT_DEBUG_RESPONSE";
            temp_str += string.Format(" xmlns=\"{0}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            temp_str += " xmlns:EvreviaInt=\"http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44\"\n";
            temp_str += " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
            temp_str += string.Format(" xsi:schemaLocation=\"{0} {1} {2} {3}\"\n", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/VendorInternal.xsd");
            // Adds the Version and MessageID attributes and closes the opening tag. Child elements
            // follow, one per line.
            temp_str = temp_str + " Version=\"" + version.ToString()   + "\" MessageID=\"" + this.MSG_ID.ToString() + "\">\r\n";

            if (LLRPStatus != null)
            {
                temp_str += Util.Indent(LLRPStatus.ToString());
            }
            // Each child element is indented under the root in the same order as ToBitArray writes
            // it: status, union entries, then custom parameters.
            if (ImpinjForkliftResponseParameter != null)
            {
                temp_index = ImpinjForkliftResponseParameter.Count;
                for (int i = 0; i < temp_index; i++)
                {
                    temp_str += Util.Indent(ImpinjForkliftResponseParameter[i].ToString());
                }
            }

            if (Custom != null)
            {
                temp_index = Custom.Length;
                for (int i = 0; i < temp_index; i++)
                {
                    temp_str += Util.Indent(Custom[i].ToString());
                }
            }

            temp_str += "</EvreviaInt:IMPINJ_FORKLIFT_DEBUG_RESPONSE>";

            return temp_str;
        }

        /// <summary>
        /// Parses the text with XmlDocument. A malformed document fails in LoadXml before any field
        /// is read.
        /// </summary>
        public static MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE FromString(string str)
        {
            XmlDocument xml_doc = new XmlDocument();
            xml_doc.LoadXml(str);

            XmlNode msg_root = xml_doc.DocumentElement;

            XmlNamespaceManager mgr = new XmlNamespaceManager(msg_root.OwnerDocument.NameTable);
            // Binds both the default prefix and "llrp" to the core namespace, so lookups through
            // mgr match elements written with either form.
            mgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            mgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
            
            mgr.AddNamespace("EvreviaInt", "http://internal.vendor.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
            MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE tmp_msg = new MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE();
            XmlNodeList nodes;

  
            try
            {
                // Read as a 32-bit value; a missing or malformed ID is dropped by the empty
                // catch, leaving the default ID.
                tmp_msg.MSG_ID = System.Convert.ToUInt32(XmlUtil.GetNodeAttrValue(msg_root, "MessageID"));
            }
            catch
            {
            }

      
            // If more than one LLRPStatus element is present, only the first one is used.
            nodes = XmlUtil.GetXmlNodes(msg_root,"LLRPStatus", mgr);
            if(nodes.Count > 0)
            {
                tmp_msg.LLRPStatus = PARAM_LLRPStatus.FromXmlNode(nodes[0]);
            }

            // ImpinjForkliftResponseParameter
            tmp_msg.ImpinjForkliftResponseParameter =  new UNION_ImpinjForkliftResponseParameter();
            // The empty catch swallows any failure. Union entries parsed before the failure stay
            // in the list.
            try
            {
                foreach (XmlNode paramNode in msg_root.ChildNodes)
                {
                    // The match is on the prefixed element name. An element that binds the same
                    // namespace to a different prefix is skipped.
                    switch (paramNode.Name)
                    {
                        case "EvreviaInt:ImpinjForkliftReadRsp":
                            tmp_msg.ImpinjForkliftResponseParameter.Add(PARAM_ImpinjForkliftReadRsp.FromXmlNode(paramNode));
                           break;
                        case "EvreviaInt:ImpinjForkliftWriteRsp":
                            tmp_msg.ImpinjForkliftResponseParameter.Add(PARAM_ImpinjForkliftWriteRsp.FromXmlNode(paramNode));
                           break;
                        case "EvreviaInt:ImpinjForkliftRawRsp":
                            tmp_msg.ImpinjForkliftResponseParameter.Add(PARAM_ImpinjForkliftRawRsp.FromXmlNode(paramNode));
                           break;
                    }
                }
            }
            catch
            {
            }

            // decode custom messages
            {
                // Passes LLRPStatus as a known child name to the custom-children lookup used
                // below.
                string[] nameArray = new string[]
                            {
                                "LLRPStatus",
                            };
                {
                    {
                        {
                            ArrayList xmlnodes = XmlUtil.GetXmlNodeCustomChildren(msg_root, nameArray, mgr);
                            if (xmlnodes != null)
                            {
                                for (int i = 0; i < xmlnodes.Count; i++)
                                {
                                    // The result of AddCustomParameter is ignored here, so a
                                    // parameter this message rejects is silently dropped.
                                    ICustom_Parameter tmp_par = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode) xmlnodes[i]);
                                    if (tmp_par != null)
                                    {
                                        tmp_msg.AddCustomParameter(tmp_par);
                                    }
                                }
                            }
                               
                        }
                        return tmp_msg;
                    }
                }
            }
        }




        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
        public MSG_CUSTOM_MESSAGE ToCustomMessage()
        {
            // Only an upcast; the same object is returned.
            return (MSG_CUSTOM_MESSAGE)this;
        }

        [Obsolete("Custom messages are derived from MSG_CUSTOM_MESSAGE")]
        public static MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE FromCustomMessage(MSG_CUSTOM_MESSAGE msg)
        {
            // Using "as" means this returns null when msg is null or is some other custom message
            // type.
            return msg as MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE;
        }
        
    } /* End class def:  MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE. */


    /* END: MSG_IMPINJ_FORKLIFT_DEBUG_RESPONSE */

} /* End namespace: Org.LLRP.LTK.LLRPV1.EvreviaInt. */
