using System;
using System.Collections;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.Impinj;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{
/// <summary>
/// Custom LLRP parameter carrying two one-byte status fields plus any trailing custom parameters;
/// identified by vendor identifier and subtype rather than by type number alone.
/// </summary>
public class
PARAM_ImpinjTestWrite32Rsp : PARAM_Custom 
{
    public byte RspStatus;
        private short RspStatus_len;
    
    public byte NtfStatus;
        private short NtfStatus_len;
    
    public uint VENDOR_ID
    {
        get{ return this.VendorIdentifier;  }
    }

    public uint SUB_TYPE 
    {
        get{ return this.ParameterSubtype; }
    }

    
    public readonly CustomParameterArrayList Custom =
                            new CustomParameterArrayList();

    public PARAM_ImpinjTestWrite32Rsp ()
    {
        // Decoding compares the vendor and subtype read from the stream against these values, so
        // changing them breaks recognition of incoming parameters.
        VendorIdentifier = 25882u;
        ParameterSubtype = 1040u; 
    }
    public Boolean AddCustomParameter(ICustom_Parameter param)
    {
        // Accepts only parameters that declare themselves allowed here, or a plain generic custom
        // parameter; anything else is rejected so the decoder can stop and backtrack.
        if (param is IImpinjTestWrite32Rsp_Custom_Param)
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
            return false;
    }

    /// <summary>
    /// Emits the parameter into a growable buffer. In TLV form the 16-bit length is patched in
    /// afterwards because the custom children's size is only known once they are written.
    /// </summary>
    public override void AppendToBitArray(AutoGrowingBitArray bArr)
    {

        int     objCount;
        int     index;
        // Start offset is kept so the length can be computed over everything appended below,
        // header included.
        int start = (int)bArr.Length;

    if (this.tvCoding)
    {
        int    __tmp_0 = bArr.Length;   
        bArr.Length += 1;
        bArr[__tmp_0] = this.tvCoding;
        Util.AppendIntToBitArray((uint)this.typeID, 7, bArr);
    }
    else
    {
        bArr.Length += 6;   // reserved bits
        Util.AppendIntToBitArray((uint)this.typeID, 10, bArr);
        bArr.Length += 16;  // reserve 16 bits for length, which we don't know yet
    }


        
        Util.AppendIntToBitArray(this.VendorIdentifier, 32, bArr);
        Util.AppendIntToBitArray(this.ParameterSubtype, 32, bArr);
        
        // A byte is never null, so these checks always pass; the catch drops a field silently if
        // conversion fails, which would shift every later field.
        if(this.RspStatus !=null)
        {
            try
            {
                Util.AppendObjToBitArray(this.RspStatus, this.RspStatus_len, bArr);
            }
            catch{}
        }
        
        if(this.NtfStatus !=null)
        {
            try
            {
                Util.AppendObjToBitArray(this.NtfStatus, this.NtfStatus_len, bArr);
            }
            catch{}
        }
        
        if (this.Custom != null)
        {
            objCount = this.Custom.Length;
            for (index = 0; index < objCount; index++)
            {
                this.Custom[index].AppendToBitArray(bArr);
            }
        }

        //
        // if we're not using TV coding (TV coding bit cleared)
        // then we need to compute the Parameter Length (in
        // bytes) of this hierarchy and write it into the 
        // reserved 16 bits for length
        //

        if (!this.tvCoding)
        {
            BitArray    lengthArray;
            int         lengthLength;
            int         lengthInBytes;
            int         i;
            int         end;

            end = (int)bArr.Length;
            // Length counts the whole parameter in bytes, header included. Example: 32 header
            // bits, 64 for vendor and subtype and 16 for the two statuses give 112 bits, so 14.
            lengthInBytes = ((end - start) / 8);

            lengthArray = Util.ConvertIntToBitArray((uint) lengthInBytes, 16);
            lengthLength = lengthArray.Length;

            for (i = 0; i < lengthLength; i++)
            {
                // The length field sits after the 6 reserved bits and the 10-bit type, hence
                // offset start + 16.
                bArr[ start + 6 + 10 + i] = lengthArray[i];
            }            

            System.Diagnostics.Debug.Assert((bArr.Length - start) == lengthInBytes * 8);
        }

    }
    
    /// <summary>
    /// Fixed-array variant of the encoder; the caller's array must already be large enough, as this
    /// method never grows it.
    /// </summary>
    public override void ToBitArray (ref bool[] bit_array, ref int cursor)
    {

        int     objCount;
        int     index;
        int start = cursor;    // save this position for computing length

    if (this.tvCoding)
    {
        bit_array[cursor]  = tvCoding; // set this as a TV Parameter
        cursor++;
        Util.ConvertIntToBitArray((uint) this.typeID, 7).CopyTo(bit_array, cursor);
        cursor += 7;
    }
    else
    {
        cursor +=  6;   // reserve 6 bits
        Util.ConvertIntToBitArray((uint) this.typeID, 10).CopyTo(bit_array, cursor);
        cursor += 10;
        cursor += 16;   // reserve 16 bits
    }


        if(this.VendorIdentifier != null)
        {
            Util.ConvertIntToBitArray(this.VendorIdentifier, 32).CopyTo(bit_array, cursor);
            cursor += 32;
        }
        
        if(this.ParameterSubtype != null)
        {
            Util.ConvertIntToBitArray(this.ParameterSubtype, 32).CopyTo(bit_array, cursor);
            cursor += 32;
        }
        
        if(this.RspStatus !=null)
        {
            try
            {
                BitArray objTemp3134645510 = Util.ConvertObjToBitArray(this.RspStatus, this.RspStatus_len);
                objTemp3134645510.CopyTo(bit_array, cursor);
                cursor += objTemp3134645510.Length;
            }
            catch{}
        }
        
        if(this.NtfStatus !=null)
        {
            try
            {
                BitArray objTemp647313133 = Util.ConvertObjToBitArray(this.NtfStatus, this.NtfStatus_len);
                objTemp647313133.CopyTo(bit_array, cursor);
                cursor += objTemp647313133.Length;
            }
            catch{}
        }
        
        if (this.Custom != null)
        {
            objCount = this.Custom.Length;
            for (index = 0; index < objCount; index++)
            {
                this.Custom[index].ToBitArray(ref  bit_array, ref cursor);
            }
        }

        //
        // if we're not using TV coding (TV coding bit cleared)
        // then we need to compute the Parameter Length (in
        // bytes) of this hierarchy and write it into the 
        // reserved 16 bits for length
        //

        if (!this.tvCoding)
        {
            int     end;
            end = cursor;
            // The cast binds before the division, so the bit count is converted to unsigned and
            // then divided by 8, giving the byte length.
            Util.ConvertIntToBitArray( (uint) (end-start) / 8, 16)
                .CopyTo(bit_array, start + 6 + 10);
        }

    }

    /// <summary>
    /// Returns null, with the cursor restored, when the bits at the cursor are not this parameter,
    /// so a caller can try other types; throws only once the identity has matched but the data runs
    /// short.
    /// </summary>
    public static PARAM_ImpinjTestWrite32Rsp FromBitArray (ref System.Collections.BitArray  bit_array, ref int cursor, int length)
    {
        if (cursor >= length)
        {
            // can't properly decode something that isn't even here,
            // so return null.
            // Not really an error; we might be hunting for the
            // correct type of object to create from this bit array.
            return null;
        }

        // note the start of this parameter...
        int     beginOffset          = cursor;
        int     numberThatMightWork  = 0;
        Object  objTemp = null;
        PARAM_ImpinjTestWrite32Rsp     impinjtestwrite32rsp     = new PARAM_ImpinjTestWrite32Rsp();


        impinjtestwrite32rsp.tvCoding = bit_array[cursor];
        // TV form is never valid for this parameter, so a set first bit means something else is
        // here.
        if (impinjtestwrite32rsp.tvCoding)
            return null;        // wrong typeNum
        
        cursor += 6; // skip reserved bits
        // Is this the correct type?
        // (note we don't match up typeIDs to make sure they're derivable)
        if ((ushort)Util.CalculateVal(ref bit_array, ref cursor, 10) != impinjtestwrite32rsp.TypeID)
        {
            cursor = beginOffset;        // reset cursor
            return null;        // wrong typeNum
        }

        
        // put in the parameter length
        impinjtestwrite32rsp.length = (ushort) Util.DetermineFieldLength(ref bit_array, ref cursor);

        // End of this parameter in bits, taken from the declared byte length; the field checks and
        // the custom-parameter loop are both bounded by it.
        int     thisParamEndCursor = beginOffset + impinjtestwrite32rsp.length *8;

        // check VendorIdentifier
        uint    vendor  = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
        // check subtype
        uint    subtype = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);

        // Type number alone is shared by all custom parameters; only vendor plus subtype identify
        // this one.
        if (impinjtestwrite32rsp.VendorIdentifier != vendor ||
            impinjtestwrite32rsp.ParameterSubtype != subtype)
        {
            cursor = beginOffset;        // reset cursor
            return null;
        }

        // If we're past the end of the data before reaching this field,
        // the input is incomplete.
        if (cursor > length || 
                 cursor > thisParamEndCursor)
        {
            throw new System.Exception("Input data is not a complete LLRP message");
        }

        numberThatMightWork = 8;
        Util.ConvertBitArrayToObj(ref  bit_array, ref cursor, ref objTemp,
                         typeof(System.Byte), numberThatMightWork); 
        impinjtestwrite32rsp.RspStatus = (System.Byte) objTemp;

        // If we're past the end of the data before reaching this field,
        // the input is incomplete.
        if (cursor > length || 
                 cursor > thisParamEndCursor)
        {
            throw new System.Exception("Input data is not a complete LLRP message");
        }

        numberThatMightWork = 8;
        Util.ConvertBitArrayToObj(ref  bit_array, ref cursor, ref objTemp,
                         typeof(System.Byte), numberThatMightWork); 
        impinjtestwrite32rsp.NtfStatus = (System.Byte) objTemp;
        {
        // this is for custom params
        // record where we are in case we need to backtrack

            while (cursor < thisParamEndCursor)
            {
                // Saved so a rejected custom parameter can be left unconsumed for the enclosing
                // decoder.
                int lastParamEnd = cursor;
                ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeCustomParameter(ref bit_array, ref cursor, length);
                // A null result ends the loop; one that decodes past this parameter's end is
                // dropped, with the cursor left past the end.
                if (customParam != null && cursor <= thisParamEndCursor)
                {
                    if (! impinjtestwrite32rsp.AddCustomParameter(customParam))
                    {
                        cursor = lastParamEnd;
                        break;
                    }
                }
                else if (customParam == null)
                    break;
            }
        }
        return impinjtestwrite32rsp;

    }
    public override string ToString()
    {

        int     objCount;
        int     index;
        // Output is an XML element with its own namespace declarations, readable back through
        // FromXmlNode.
        string s = "<EvreviaInt:ImpinjTestWrite32Rsp";

        s += "\r\n";
        s += string.Format("    xmlns=\"{0}\"\n", "http://vendor-internal.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
        s += string.Format("    xmlns:{0}=\"{1}\"\n", "EvreviaInt", "http://vendor-internal.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");
        s += string.Format("    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n");
        s += string.Format("    xsi:schemaLocation=\"{0} {1}\"",
               "http://vendor-internal.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44", "http://vendor-internal.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44/VendorInternal.xsd") + "\r\n";
        s += ">";
        s += "\r\n";



        
        if( this.RspStatus != null)
        {
            s += "  <EvreviaInt:RspStatus>";

            s += Util.ConvertValueTypeToString(this.RspStatus , "u8", "");
            s += "</EvreviaInt:RspStatus>";
        }
        else
            s += "  <EvreviaInt:RspStatus/>";
        s += "\r\n";



        
        if( this.NtfStatus != null)
        {
            s += "  <EvreviaInt:NtfStatus>";

            s += Util.ConvertValueTypeToString(this.NtfStatus , "u8", "");
            s += "</EvreviaInt:NtfStatus>";
        }
        else
            s += "  <EvreviaInt:NtfStatus/>";
        s += "\r\n";
        if (this.Custom != null)
        {
            objCount = this.Custom.Length;
            for (index = 0; index < objCount; index++)
            {
                s += Util.Indent(this.Custom[index].ToString());
            }
        }
        s += "</EvreviaInt:ImpinjTestWrite32Rsp>";
        s += "\r\n";
        return s;

    }

    public static PARAM_ImpinjTestWrite32Rsp
    FromXmlNode(XmlNode node)
    {
        string               strValue;
        ArrayList            notLUsed = new ArrayList();

        XmlNamespaceManager  nsmgr =
                    new XmlNamespaceManager(node.OwnerDocument.NameTable);

        // Both the default and the llrp prefix map to the core LLRP namespace, while EvreviaInt maps
        // to the vendor namespace used by the custom children.
        nsmgr.AddNamespace("", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
        nsmgr.AddNamespace("llrp", "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0");
        nsmgr.AddNamespace("EvreviaInt", "http://vendor-internal.example/RFID/Engineering/LLRP/ltk/schema/encoding/xml/1.44");

        PARAM_ImpinjTestWrite32Rsp     impinjtestwrite32rsp     = new PARAM_ImpinjTestWrite32Rsp();
        
        strValue = XmlUtil.GetNodeValue(node, "RspStatus");
        // A missing element leaves strValue empty, and the parse result is then cast straight to
        // byte.
        impinjtestwrite32rsp.RspStatus = (System.Byte) Util.ParseValueTypeFromString(strValue, "u8", "");

        strValue = XmlUtil.GetNodeValue(node, "NtfStatus");
        impinjtestwrite32rsp.NtfStatus = (System.Byte) Util.ParseValueTypeFromString(strValue, "u8", "");

        // Empty exclude list: the status fields are not filtered by name, and any child that does
        // not decode as a custom parameter is skipped.
        string[] lExcludeList = {};
        ArrayList customNodes = XmlUtil.GetXmlNodeCustomChildren(node, lExcludeList, nsmgr);
        if (customNodes != null)
        {
            for (int i = 0; i < customNodes.Count; ++i)
            {
                // Guards against the same node being added twice if it appears more than once in
                // the list.
                if (!notLUsed.Contains(customNodes[i]))
                {
                    ICustom_Parameter customParam = CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter((XmlNode)customNodes[i]);
                    if (customParam != null && impinjtestwrite32rsp.AddCustomParameter(customParam))
                    {
                        notLUsed.Add(customNodes[i]);
                    }
                }
            }
        }
        return impinjtestwrite32rsp;
    }

}
}
