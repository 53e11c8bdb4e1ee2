/*
 * Represents an LLRP vendor-specific custom parameter that carries a one-byte command status and
 * optional nested custom parameters. It converts that parameter between the object, LLRP binary
 * and XML text. The constructor sets the vendor identifier and subtype that identify it. The
 * binary encoders emit the header, the vendor fields, the status byte and each nested parameter,
 * then backfill the length in bytes. FromBitArray checks type, vendor and subtype before reading
 * the fixed 8-bit status and the nested parameters, and FromXmlNode reads the same fields from
 * XML. Both add nested parameters only through AddCustomParameter.
 */
using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;


namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
public class PARAM_ImpinjForkliftWriteRsp : PARAM_Custom
{
    
    /// <summary>
    /// Hides the base member; returns the vendor identifier set in the constructor, which decoding
    /// requires the input to match.
    /// </summary>
    new public uint VENDOR_ID
    {
      get {
        return VendorIdentifier;
      }
    }

    new public uint SUB_TYPE
    {
      get {
        return ParameterSubtype;
      }
    }

    /// <summary>
    /// The status byte; it has no count prefix on the wire, so FromBitArray reads exactly 8 bits
    /// for it.
    /// </summary>
    public byte CmdStatus;
    private short CmdStatus_len;

    /// <summary>
    /// Nested custom parameters, added only through AddCustomParameter and encoded after CmdStatus
    /// in list order.
    /// </summary>
    public readonly CustomParameterArrayList Custom = new CustomParameterArrayList ();

    /// <summary>
    /// Subtype 1008 tells this parameter apart from others that share the vendor identifier, such
    /// as the raw-command parameter with subtype 1009; FromBitArray rejects input where either
    /// value differs.
    /// </summary>
    public PARAM_ImpinjForkliftWriteRsp ()
    {
        VendorIdentifier = 25882;
        ParameterSubtype = 1008;
    }

    #region Add custom parameter methods
    // Add params

    public bool AddCustomParameter (ICustom_Parameter param)
    {
      // Accepts parameters marked as allowed inside this one, or an object whose runtime type is
      // exactly PARAM_Custom (subclasses fail the GetType check); a false result makes the
      // decoders stop reading nested parameters.
      if (param is IImpinjForkliftWriteRsp_Custom_Param)
      {
        Custom.Add (param );
        return true;
      }
      else if (param.GetType() == typeof(PARAM_Custom))
      {
        Custom.Add (param );
        return true;
      }
      return false;
    }

    #endregion


    /// <summary>
    /// In TLV form the 16 length bits are reserved here and overwritten at the end, after every
    /// field has been appended.
    /// </summary>
    public override void AppendToBitArray (AutoGrowingBitArray bArr)
    {
        int startIndex = bArr.Length;
        // TV form writes one set bit and a 7-bit type and never gets a length field.
        if (tvCoding)
        {
            bArr.Length++;
            bArr[(int) bArr.Length - 1] = true;
            Util.AppendIntToBitArray ((uint) typeID, 7, bArr);
        }
        else
        {
            bArr.Length += 6;
            Util.AppendIntToBitArray ((uint) typeID, 10, bArr);
            bArr.Length += 16;
        }
        Util.AppendIntToBitArray ((uint) VendorIdentifier, 32, bArr);
        Util.AppendIntToBitArray ((uint) ParameterSubtype, 32, bArr);
        if (CmdStatus != null) { try { Util.AppendObjToBitArray (CmdStatus, CmdStatus_len, bArr); } catch {} }
        if (Custom != null) { int iCnt = Custom.Length; for (int iMax = 0; iMax < iCnt; iMax++) { Custom[iMax].AppendToBitArray (bArr);
        }}
        if (!tvCoding)
        {
            // Writes the total length in bytes at bit offset startIndex+16. Example: with no
            // nested parameters, 32 header + 64 vendor/subtype + 8 status = 104 bits, so 13 is
            // written.
            BitArray temp_arr = (BitArray) Util.ConvertIntToBitArray ((uint) (bArr.Length - startIndex) / 8, 16);
           for (int iMax = 0; iMax < temp_arr.Length; iMax++)
           {
             bArr[startIndex + 16 + iMax] = temp_arr[iMax];
           }
        }
    }

    /// <summary>
    /// Same layout as AppendToBitArray, but writes into a caller-sized array and advances the
    /// shared cursor past everything it writes.
    /// </summary>
    public override void ToBitArray (ref bool[] bit_array, ref int cursor)
    {
        int startIndex = cursor;
        if (tvCoding)
        {
            bit_array[(int) cursor] = true;
            cursor++;
            Util.ConvertIntToBitArray ((uint) typeID, 7).CopyTo (bit_array, cursor);
            cursor += 7;
        }
        else
        {
            cursor += 6;
            Util.ConvertIntToBitArray ((uint) typeID, 10).CopyTo (bit_array, cursor);
            cursor += 10;
            // Skips the length field, which is filled in at startIndex+16 after the body is
            // written.
            cursor += 16;
        }
        Util.ConvertIntToBitArray ((uint) VendorIdentifier, 32).CopyTo (bit_array, cursor);
        cursor += 32;
        Util.ConvertIntToBitArray ((uint) ParameterSubtype, 32).CopyTo (bit_array, cursor);
        cursor += 32;
        if (CmdStatus != null)
        {
           try
           {
            BitArray temp_arr = (BitArray) Util.ConvertObjToBitArray (CmdStatus, CmdStatus_len);
              temp_arr.CopyTo (bit_array, cursor);
                        cursor += temp_arr.Length;
           } catch {}
        }
        if (Custom != null) { int iCnt = Custom.Length; for (int i = 0; i < iCnt; i++) { Custom[i].ToBitArray (ref bit_array, ref cursor);
        }}
        if (!tvCoding)
        {
            Util.ConvertIntToBitArray ((uint) (cursor - startIndex) / 8, 16).CopyTo (bit_array, startIndex + 16);
        }
    }


    /// <summary>
    /// Returns null with the cursor unchanged when the input is exhausted or TV-encoded. It rewinds
    /// to startIndex on a type, vendor or subtype mismatch, so another decoder can retry from the
    /// same bit.
    /// </summary>
    public static PARAM_ImpinjForkliftWriteRsp FromBitArray (ref BitArray bit_array, ref int cursor, int length)
    {
        if (cursor >= length)
        { //no room for another param
            return null;
        }
        int n = 0;
        int startIndex = cursor;
        ArrayList tmp_members = new ArrayList ();
        object tmp_obj = null;
        PARAM_ImpinjForkliftWriteRsp temp = new PARAM_ImpinjForkliftWriteRsp ();
        temp.tvCoding = bit_array[(int)cursor];
        if (temp.tvCoding)
        {
            return null;
        }
        cursor += 6;
        if ((uint) Util.CalculateVal (ref bit_array, ref cursor, 10) != temp.TypeID)
        {
            cursor = startIndex;
            return null;
        }
        temp.length = (ushort) Util.DetermineFieldLength (ref bit_array, ref cursor);
        // The bit just past this parameter: startIndex 0 and length 13 give endIndex 104.
        int endIndex = startIndex + (temp.length * 8);
        uint vid = (uint) Util.CalculateVal (ref bit_array, ref cursor, 32);
        uint vtype = (uint) Util.CalculateVal (ref bit_array, ref cursor, 32);
        if (temp.VendorIdentifier != vid || temp.ParameterSubtype != vtype)
        {
            cursor = startIndex;
            return null;
        }
        if(cursor > length || cursor > endIndex)
            throw new Exception("Input data is not a complete LLRP message");
        // The status is a fixed 8-bit field, so no count is read before it.
        n = 8;
        Util.ConvertBitArrayToObj (ref bit_array, ref cursor, ref tmp_obj, typeof(byte), n);
        temp.CmdStatus = (byte) tmp_obj;
        // Bits left before endIndex are nested parameters. A parameter this class refuses rewinds
        // the cursor to its start and ends the loop. A null result, or one that overruns endIndex,
        // also ends it.
        while (cursor < endIndex)
        {
            int curCursor = cursor;
            ICustom_Parameter abc = CustomParamDecodeFactory.DecodeCustomParameter (ref bit_array, ref cursor, length);
            if (null != abc && cursor <= endIndex)
            {
                if (!temp.AddCustomParameter (abc ))
                { //if a field isn't decoded correctly, cut off the remaining bits and return what we have
                    cursor = curCursor;
                    break;
                }
            }
            else  //if a field isn't decoded correctly, cut off the remaining bits and return what we have
                break;
        }
        return temp;
    }


    /// <summary>
    /// Builds XML text: the element with its namespace declarations, CmdStatus in its u8 text form,
    /// then each nested parameter indented by Util.Indent.
    /// </summary>
    public override string ToString ()
    {
        string str = "<EvreviaInt:ImpinjForkliftWriteRsp";
        str += "\r\n";
        str += String.Format("    xmlns=\"{0}\"\n", "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
        str += String.Format("    xmlns:{0}=\"{1}\"\n",  "EvreviaInt", "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
        str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
        str += String.Format("    xsi:schemaLocation=\"{0} {1}\"",  "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
        str += "\r\n";
        if (CmdStatus != null)
        {
     str = str + "  <EvreviaInt:CmdStatus>" + Util.ConvertValueTypeToString (CmdStatus, "u8","") + "</EvreviaInt:CmdStatus>";
            str += "\r\n";
        }
        if (Custom != null) { int iCnt = Custom.Length; for (int iMax = 0; iMax < iCnt; iMax++) { str += Util.Indent (Custom[iMax].ToString());
        }}
        str += "</EvreviaInt:ImpinjForkliftWriteRsp>";
        str += "\r\n";
        return str;
    }


    /// <summary>
    /// Parses CmdStatus from the text of the child element named CmdStatus as a u8, then decodes
    /// each custom child node. Children that AddCustomParameter accepts are recorded in ignoreList;
    /// the rest are discarded.
    /// </summary>
    public static PARAM_ImpinjForkliftWriteRsp FromXmlNode (XmlNode node)
    {
      ArrayList ignoreList = new ArrayList();
      XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
        ns.AddNamespace("",    "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
        ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
        ns.AddNamespace("EvreviaInt", "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
        PARAM_ImpinjForkliftWriteRsp temp = new  PARAM_ImpinjForkliftWriteRsp();
        var v_CmdStatus = XmlUtil.GetNodeValue (node, "CmdStatus");
        temp.CmdStatus = (byte) Util.ParseValueTypeFromString (v_CmdStatus, "u8", "");
        string[] e = new string[]{};
        ArrayList myChildren = XmlUtil.GetXmlNodeCustomChildren(node, e, ns);
        if (myChildren != null)
        {
            for (int i = 0; i < myChildren.Count; i++)
            {
                if (!ignoreList.Contains(myChildren[i]))
                {
                    ICustom_Parameter tmp = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter ((XmlNode) myChildren[i]);
                    if (tmp != null  &&  temp.AddCustomParameter (tmp))
                        ignoreList.Add (myChildren[i]);
                }
            }
        }

        return temp;
    }
}
}
