/*
 * Represents an LLRP vendor-specific custom parameter that holds a raw command byte string and
 * optional nested custom parameters. It converts that parameter between the in-memory object, LLRP
 * binary and XML text. The constructor fixes the vendor identifier and subtype. The two binary
 * encoders write the header, the vendor fields, a 16-bit count, the command bytes and each nested
 * parameter, then backfill the length in bytes. FromBitArray reverses this, checking type, vendor
 * and subtype before reading fields, and FromXmlNode reads the same fields from XML. Both send
 * nested parameters through AddCustomParameter.
 */
using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;


namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
public class PARAM_ImpinjForkliftRawCmd : PARAM_Custom
{
    
    /// <summary>
    /// Hides the base member and returns the vendor identifier set by the constructor, which
    /// FromBitArray also requires the input to match.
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
    /// The command bytes; both encoders write a 16-bit element count before them, and FromBitArray
    /// reads that count back to know how many bytes follow.
    /// </summary>
    public ByteArray Command = new ByteArray();
    private short Command_len;

    /// <summary>
    /// Nested custom parameters, filled only through AddCustomParameter and encoded after Command
    /// in list order.
    /// </summary>
    public readonly CustomParameterArrayList Custom = new CustomParameterArrayList ();

    /// <summary>
    /// These two values identify this parameter on the wire; FromBitArray rejects any input whose
    /// vendor identifier or subtype differ from them.
    /// </summary>
    public PARAM_ImpinjForkliftRawCmd ()
    {
        VendorIdentifier = 25882;
        ParameterSubtype = 1009;
    }

    #region Add custom parameter methods
    // Add params

    public bool AddCustomParameter (ICustom_Parameter param)
    {
      // Accepts parameters marked as allowed inside this one, or a plain PARAM_Custom whose
      // runtime type is exactly that class (a subclass fails the GetType check); anything else
      // returns false, which the decoders use to stop reading nested parameters.
      if (param is IImpinjForkliftRawCmd_Custom_Param)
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
    /// In TLV form the 16 length bits are appended as placeholders here and overwritten at the end,
    /// once the total size is known.
    /// </summary>
    public override void AppendToBitArray (AutoGrowingBitArray bArr)
    {
        int startIndex = bArr.Length;
        // TV form: a single set bit followed by a 7-bit type, with no length field at all.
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
        if (Command != null) { try {
            Util.AppendIntToBitArray ((uint) Command.Count, 16, bArr);
            Util.AppendObjToBitArray (Command, Command_len, bArr); } catch {} }
        // Each nested parameter appends its own header and body, so its bytes count toward this
        // parameter's length.
        if (Custom != null) { int iCnt = Custom.Length; for (int iMax = 0; iMax < iCnt; iMax++) { Custom[iMax].AppendToBitArray (bArr);
        }}
        if (!tvCoding)
        {
            // Backfills the length in bytes at bit offset startIndex+16. Example: a 3-byte Command
            // and no nested parameters give 32 header + 64 vendor/subtype + 16 count + 24 data =
            // 136 bits, so 17 is written.
            BitArray temp_arr = (BitArray) Util.ConvertIntToBitArray ((uint) (bArr.Length - startIndex) / 8, 16);
           for (int iMax = 0; iMax < temp_arr.Length; iMax++)
           {
             bArr[startIndex + 16 + iMax] = temp_arr[iMax];
           }
        }
    }

    /// <summary>
    /// Same layout as AppendToBitArray, but writes into a preallocated array and advances the
    /// shared cursor; the caller must size the array to hold the whole parameter.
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
            // Skips the length field; it is written after the body, at startIndex+16.
            cursor += 16;
        }
        Util.ConvertIntToBitArray ((uint) VendorIdentifier, 32).CopyTo (bit_array, cursor);
        cursor += 32;
        Util.ConvertIntToBitArray ((uint) ParameterSubtype, 32).CopyTo (bit_array, cursor);
        cursor += 32;
        if (Command != null)
        {
           try
           {
             Util.ConvertIntToBitArray ((uint) Command.Count, 16).CopyTo (bit_array, cursor);
                    cursor += 16;
             BitArray temp_arr = (BitArray) Util.ConvertObjToBitArray (Command, Command_len);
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
    /// Returns null without moving the cursor when no bits remain or the parameter is TV-encoded.
    /// On a type, vendor or subtype mismatch it rewinds to startIndex, so the caller can try
    /// another decoder at the same position.
    /// </summary>
    public static PARAM_ImpinjForkliftRawCmd FromBitArray (ref BitArray bit_array, ref int cursor, int length)
    {
        if (cursor >= length)
        { //no room for another param
            return null;
        }
        int n = 0;
        int startIndex = cursor;
        ArrayList tmp_members = new ArrayList ();
        object tmp_obj = null;
        PARAM_ImpinjForkliftRawCmd temp = new PARAM_ImpinjForkliftRawCmd();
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
        // endIndex is the bit just past this parameter: startIndex 0 and length 17 give bit 136.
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
        // Reads the element count the encoders write before the bytes, then converts that many
        // bytes into Command.
        n = Util.DetermineFieldLength (ref bit_array, ref cursor);
        Util.ConvertBitArrayToObj (ref bit_array, ref cursor, ref tmp_obj, typeof(ByteArray), n);
        temp.Command = (ByteArray) tmp_obj;
        // The remaining bits up to endIndex are nested parameters. A parameter this class refuses
        // rewinds the cursor to its start. A null result, or one that runs past endIndex, ends the
        // loop with the cursor left where decoding stopped.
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
    /// Builds XML text: the element with its namespace declarations, Command as hex, then each
    /// nested parameter indented by Util.Indent.
    /// </summary>
    public override string ToString ()
    {
        string str = "<EvreviaInt:ImpinjForkliftRawCmd";
        str += "\r\n";
        str += String.Format("    xmlns=\"{0}\"\n", "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
        str += String.Format("    xmlns:{0}=\"{1}\"\n",  "EvreviaInt", "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
        str += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
        str += String.Format("    xsi:schemaLocation=\"{0} {1}\"",  "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/ImpinjInternal.xsd") + "\r\n>";
        str += "\r\n";
        if (Command != null)
        {
     str = str + "  <EvreviaInt:Command>" + Util.ConvertArrayTypeToString (Command, "u8v", "Hex") + "</EvreviaInt:Command>";
            str += "\r\n";
        }
        if (Custom != null) { int iCnt = Custom.Length; for (int iMax = 0; iMax < iCnt; iMax++) { str += Util.Indent (Custom[iMax].ToString());
        }}
        str += "</EvreviaInt:ImpinjForkliftRawCmd>";
        str += "\r\n";
        return str;
    }


    /// <summary>
    /// Reads Command from the hex text of the child element named Command, then tries to decode
    /// every custom child node. Children that AddCustomParameter accepts are recorded in
    /// ignoreList; the others are dropped.
    /// </summary>
    public static PARAM_ImpinjForkliftRawCmd FromXmlNode (XmlNode node)
    {
      ArrayList ignoreList = new ArrayList();
      XmlNamespaceManager ns = new XmlNamespaceManager(node.OwnerDocument.NameTable);
        ns.AddNamespace("",    "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
        ns.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
        ns.AddNamespace("EvreviaInt", "http://schemas.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
        PARAM_ImpinjForkliftRawCmd temp = new  PARAM_ImpinjForkliftRawCmd();
        var v_Command = XmlUtil.GetNodeValue (node, "Command");
        temp.Command = (ByteArray)(Util.ParseArrayTypeFromString (v_Command, "u8v", "Hex"));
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
