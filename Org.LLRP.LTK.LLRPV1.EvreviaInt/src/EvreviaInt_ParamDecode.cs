/*
 * Encodes and decodes vendor custom LLRP parameters for a test read command and its response, both
 * as LLRP binary and as XML. Each parameter carries the vendor identifier 25882 and a subtype
 * (1000 for the command, 1001 for the response), and the decoders reject input whose type, vendor
 * or subtype differs. Binary encoding writes a TLV header with a placeholder length, then the
 * fixed fields, then any nested custom parameters, and finally patches the byte length back into
 * the header. Decoding reads the fields in the same order and then pulls nested customs through
 * CustomParamDecodeFactory, keeping only those that AddCustomParameter accepts. ToString and
 * FromXmlNode form the matching XML pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.EvreviaInt
{

  /// <summary>
  /// PARAM_Impinj_Custom
  /// The Custom Parameter
  /// </summary>
  public class PARAM_Impinj_Custom : PARAM_Custom
  {

    /// <summary>
    /// Encode this object instance to binary bit stream
    /// </summary>
    /// <param name="bit_array">binary bit stream</param>
    /// <param name="cursor">the starting index to store the encoded bits</param>
    public override void ToBitArray(ref Boolean[] bit_array, ref int cursor)
    {
    }


    /// <summary>
    /// Decode an object instance from a binary bit stream
    /// </summary>
    /// <param name="bit_array">binary bit stream</param>
    /// <param name="cursor">the starting index to decode from</param>
    /// <param name="length">the length of option array</param>
    public static PARAM_Impinj_Custom FromBitArray(
      ref System.Collections.BitArray bit_array, ref int cursor, int length)
    {
      return null;
    }

    /// <summary>
    /// Encode this object instance to XML element string
    /// </summary>
    /// <returns>the encoded XML element string</returns>
    public override string ToString()
    {
      return null;
    }

    /// <summary>
    /// Decode an XML node to instance the object
    /// </summary>
    /// <param name="node">the XML document node</param>
    /// <returns>a object instance</returns>
    public static PARAM_Impinj_Custom FromXmlNode(XmlNode node)
    {
      return null;
    }

  }


  /// <summary>
  /// Custom parameter for the test read command: an 8-bit memory space, a 32-bit address, an 8-bit
  /// length and any nested custom parameters, in that order on the wire.
  /// </summary>
  public class PARAM_ImpinjTestReadCmd : PARAM_Custom
  {


    /// <summary>
    /// FromBitArray compares the decoded vendor and subtype with these values, so they define which
    /// binary input this class accepts.
    /// </summary>
    public PARAM_ImpinjTestReadCmd()
    {
      this.VendorIdentifier = 25882;
      this.ParameterSubtype = 1000;
    }

    /// <summary>
      /// add a custom parameter is in this class
      /// </summary>
    /// <param name="param">
    /// a custom parameter
    /// <param>
    public Boolean AddCustomParameter(
         ICustom_Parameter param)
    {

      // Accepts parameters that implement the command's marker interface, or whose type is exactly
      // PARAM_Custom (subclasses fail the GetType check); anything else returns false and is not
      // stored, which the decoders use to stop or to skip the node.
      if (param is IImpinjTestReadCmd_Custom_Param)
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
    /// <summary>
    /// Written with MemorySpace_len bits (8) and read back as an 8-bit unsigned value that is cast
    /// to the enum.
    /// </summary>
    public ENUM_ImpinjTestMemorySpace MemorySpace;
    private Int16 MemorySpace_len = 8;
    /// <summary>
    /// Readonly, so the list object is never replaced; the encoders and ToString walk it in order.
    /// </summary>
    public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

    public uint VENDOR_ID
    {
      get { return this.VendorIdentifier; }
    }
    public uint SUB_TYPE
    {
      get { return this.ParameterSubtype; }
    }

    /// <summary>
    /// Encode this object instance to binary bit stream
    /// </summary>
    /// <param name="bArr">AutoGrowingBitArray</param>
    public override void AppendToBitArray(AutoGrowingBitArray
      bArr)
    {

      // Start of this parameter in the output; the length field is written at stIdx + 16 once
      // everything has been appended.
      int stIdx = bArr.Length;
      // TV form: a single 1 bit and a 7-bit type, with no length field, so the final backpatch is
      // skipped for it.
      if (this.tvCoding)
      {
        int oldLen = bArr.Length;
        bArr.Length++;
        bArr[oldLen] = true;
        Util.AppendIntToBitArray(
          (uint)typeID, 7, bArr);
      }
      else
      {
        // TLV form: 6 reserved bits, a 10-bit type, then 16 bits reserved for the byte length,
        // which is filled in at the end.
        bArr.Length += 6;
        Util.AppendIntToBitArray(
          (uint)typeID, 10, bArr);
        bArr.Length += 16;
      }

      Util.AppendIntToBitArray(
        VendorIdentifier, 32, bArr);

      Util.AppendIntToBitArray(
        ParameterSubtype, 32, bArr);

      // Boxed so that the generic append helper can pick the encoding from the runtime type; if it
      // throws, the field is omitted and encoding goes on with the next one.
      Object MemorySpace_val = MemorySpace;
      try
      {
        Util.AppendObjToBitArray(
          MemorySpace_val, MemorySpace_len, bArr);
      }
      catch
      {
      }
      // The order Address then Length must match the read order in FromBitArray, or decoded values
      // shift.
      Object Address_val = Address;
      try
      {
        Util.AppendObjToBitArray(
          Address_val, Address_len, bArr);
      }
      catch
      {
      }
      Object Length_val = Length;
      try
      {
        Util.AppendObjToBitArray(
          Length_val, Length_len, bArr);
      }
      catch
      {
      }

      // Each nested parameter writes its own header and length, so this one's length grows by
      // their full size.
      if (this.Custom != null)
      {
        int count = this.Custom.Length;
        for (int i = 0; i < count; i++)
        {
          this.Custom[i].AppendToBitArray(bArr);
        }
      }

      // Backpatch: the bits written since stIdx, divided by 8, go into the 16 reserved bits; for
      // example 160 bits written gives 20.
      if (!this.tvCoding)
      {
        System.Collections.BitArray valbits =
              Util.ConvertIntToBitArray((uint)
                (bArr.Length - stIdx) / 8, 16);
        for (int i = 0; i < valbits.Length; i++)
        {
          bArr[stIdx + 16 + i] = valbits[i];
        }
      }

    }

    /// <summary>
    /// Encode this object instance to binary bit stream
    /// </summary>
    /// <param name="bit_array">binary bit stream</param>
    /// <param name="cursor">the starting index to 
    ///  store the encoded bits</param>
    public override void ToBitArray(ref Boolean[] bit_array, ref int cursor)
    {

      // Same layout as AppendToBitArray, written into a preallocated array; the caller must size
      // bit_array, and cursor ends just past this parameter.
      int stIdx = cursor;
      if (this.tvCoding)
      {
        bit_array[cursor] = true; cursor += 1;

        Util.ConvertIntToBitArray(
          (uint)typeID, 7).CopyTo(bit_array, cursor); cursor += 7;
      }
      else
      {
        // Skips the 6 reserved bits without writing them, so they keep whatever the array already
        // holds.
        cursor += 6;

        Util.ConvertIntToBitArray(
          (uint)typeID, 10).CopyTo(bit_array, cursor); cursor += 10;
        cursor += 16;
      }

      Util.ConvertIntToBitArray(
        VendorIdentifier, 32).CopyTo(bit_array, cursor);
      cursor += 32;

      Util.ConvertIntToBitArray(
        ParameterSubtype, 32).CopyTo(bit_array, cursor);
      cursor += 32;

      // If conversion throws, the field is skipped and cursor does not move, so later fields shift
      // up by its width.
      Object MemorySpace_val = MemorySpace;
      try
      {
        System.Collections.BitArray bitArrayMemorySpace =
          Util.ConvertObjToBitArray(MemorySpace_val, MemorySpace_len);
        bitArrayMemorySpace.CopyTo(bit_array, cursor);
        cursor += bitArrayMemorySpace.Length;
      }
      catch
      {
      }
      Object Address_val = Address;
      try
      {
        System.Collections.BitArray bitArrayAddress =
          Util.ConvertObjToBitArray(Address_val, Address_len);
        bitArrayAddress.CopyTo(bit_array, cursor);
        cursor += bitArrayAddress.Length;
      }
      catch
      {
      }
      Object Length_val = Length;
      try
      {
        System.Collections.BitArray bitArrayLength =
          Util.ConvertObjToBitArray(Length_val, Length_len);
        bitArrayLength.CopyTo(bit_array, cursor);
        cursor += bitArrayLength.Length;
      }
      catch
      {
      }

      if (this.Custom != null)
      {
        int count = this.Custom.Length;
        for (int i = 0; i < count; i++)
        {
          // Nested parameters advance the shared cursor themselves, which keeps cursor - stIdx
          // equal to the full encoded size.
          this.Custom[i].ToBitArray(ref bit_array, ref cursor);
        }
      }

      if (!this.tvCoding)
      {
        // Integer division by 8 converts the bit count to bytes, stored right after the 16 header
        // bits that hold reserved and type.
        Util.ConvertIntToBitArray((uint)
          (cursor - stIdx) / 8, 16).CopyTo(bit_array, stIdx + 16);
      }
    }

    /// <summary>
    /// Decode an object instance from a binary bit stream
    /// </summary>
    /// <param name="bit_array">binary bit stream</param>
    /// <param name="cursor">the starting 
    /// index to decode from</param>
    /// <param name="length">the length of option array</param>
    public static
      PARAM_ImpinjTestReadCmd FromBitArray(
        ref System.Collections.BitArray bit_array,
          ref int cursor, int length)
    {
      // No bits left before length means there is nothing to decode, so null is returned and
      // cursor is not touched.
      if (cursor >= length)
      {
        return null;
      }
      Object val = null;
      int til = 0;
      int stIdx = cursor;
      ArrayList unknown_params = new ArrayList();


      PARAM_ImpinjTestReadCmd instance = new PARAM_ImpinjTestReadCmd();

      // Only TLV form is decoded here; a leading 1 bit (TV form) gives null, with cursor unchanged
      // because that bit was only read.
      instance.tvCoding = bit_array[cursor];
      if (instance.tvCoding) { return null; }

      // Jumps past the 6 reserved bits to the 10-bit type field.
      cursor += 6;

      // On a type mismatch cursor is rewound to the start, so the caller can try another decoder
      // on the same bits.
      if ((int)(UInt64)Util.CalculateVal(ref bit_array, ref cursor, 10) != instance.TypeID)
      {
        cursor = stIdx;
        return null;
      }
      // The header length counts bytes from the start of the parameter, including the header
      // itself.
      instance.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
      // For example, a length of 18 gives endIdx = stIdx + 144, which is exactly the 32 header
      // bits, 32 vendor, 32 subtype, 8 memory space, 32 address and 8 length bits, leaving no room
      // for nested customs.
      Int32 endIdx = stIdx + ((Int32)instance.length) * 8;

      UInt32 VendorIdentifier_temp =
          (UInt32)(UInt64)Util.CalculateVal(ref bit_array, ref cursor, 32);

      UInt32 ParameterSubtype_temp =
          (UInt32)(UInt64)Util.CalculateVal(ref bit_array, ref cursor, 32);

      // A matching type alone is not enough: a different vendor or subtype means another custom
      // parameter, so cursor is rewound and null returned.
      if ((instance.VendorIdentifier != VendorIdentifier_temp) ||
          (instance.ParameterSubtype != ParameterSubtype_temp))
      {
        cursor = stIdx; return null;
      }

      // Once the identity matches, running past length or endIdx counts as truncated input and
      // throws instead of returning null.
      if ((cursor > length) || (cursor > endIdx))
      {
        throw new
          System.Exception("Input data is not a complete LLRP message");
      }
      // til is the bit width passed to the converter for the next field.
      til = 8;
      Util.ConvertBitArrayToObj(
        ref bit_array, ref cursor,
        ref val, typeof(UInt32), til);
      // val comes back boxed as UInt32 and must be unboxed to UInt32 before the enum cast.
      instance.MemorySpace = (ENUM_ImpinjTestMemorySpace)(UInt32)val;

      if ((cursor > length) || (cursor > endIdx))
      {
        throw new
          System.Exception("Input data is not a complete LLRP message");
      }
      til = 32;
      Util.ConvertBitArrayToObj(
        ref bit_array, ref cursor,
        ref val, typeof(UInt32), til);
      instance.Address = (UInt32)val;

      if ((cursor > length) || (cursor > endIdx))
      {
        throw new
          System.Exception("Input data is not a complete LLRP message");
      }
      til = 8;
      Util.ConvertBitArrayToObj(
        ref bit_array, ref cursor,
        ref val, typeof(Byte), til);
      instance.Length = (Byte)val;


      // Reads nested customs until endIdx; it also stops at the end of the bit array or when the
      // factory recognises nothing.
      while ((cursor < endIdx))
      {
        int ind_tempCp = cursor;
        if (cursor >=
          bit_array.Length)
        {
          break;
        }

        //decode TLV parameter - Custom...
        ICustom_Parameter ipIm =
          CustomParamDecodeFactory.DecodeCustomParameter(
            ref bit_array, ref cursor, length);
        // A decoded parameter that ends past endIdx is dropped and the loop ends, leaving cursor
        // where the factory left it.
        if (ipIm != null)
        {
          if (cursor > endIdx)
          {
            break;
          }
          // A rejected parameter is pushed back by rewinding cursor to its start, so the caller
          // can read it as something else.
          if (!instance.AddCustomParameter(ipIm))
          {
            cursor = ind_tempCp;
            break;
          }
          continue;
        }

        break;
      }
      return instance;
    }
    private Int16 Address_len;
    public uint Address;
    private Int16 Length_len;
    public Byte Length;
    /// <summary>
    /// Used as the XML element name in ToString.
    /// </summary>
    static public string TypeName
    {
      get { return "ImpinjTestReadCmd"; }
    }

    /// <summary>
    /// Encode this object instance to XML element string
    /// </summary>
    /// <returns>the encoded XML element string</returns>
    public override string ToString()
    {
      // Builds the XML text by hand: an opening element with namespace declarations, one child per
      // field, nested customs, and then the closing tag.
      string ToStr =
        "<" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":" + PARAM_ImpinjTestReadCmd.TypeName;
      ToStr += "\r\n";

      // The extension URI is declared both as the default namespace and under the EvreviaInt
      // prefix.
      ToStr += String.Format("    xmlns=\"{0}\"\n", LLRPExtensionConstants.NAMESPACE_URI);
      ToStr += String.Format("    xmlns:{0}=\"{1}\"\n", LLRPExtensionConstants.NAMESPACE_PREFIX,
        LLRPExtensionConstants.NAMESPACE_URI);
      ToStr += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
      ToStr += String.Format("    xsi:schemaLocation=\"{0} {1}\"", LLRPExtensionConstants.NAMESPACE_URI,
        LLRPExtensionConstants.NAMESPACE_SCHEMALOCATION) + "\r\n>";
      ToStr += "\r\n";

      // Boxing a value type never gives null, so this element is always written; the enum is
      // written by its name.
      if ((object)this.MemorySpace != null)
      {
        string val = this.MemorySpace.ToString();
        {
          ToStr += "  <" + LLRPExtensionConstants.NAMESPACE_PREFIX +
             ":MemorySpace" + ">" + val + "</" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":MemorySpace" + ">";
        }
        ToStr += "\r\n";
      }

      if ((object)this.Address != null)
      {
        // Address is written in hex, which matches the "Hex" format FromXmlNode parses.
        string val = Util.ConvertValueTypeToString((Object)this.Address, "u32", "Hex");
        {
          ToStr += "  <" + LLRPExtensionConstants.NAMESPACE_PREFIX +
            ":Address" + ">" + val + "</" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":Address" + ">";
        }
        ToStr += "\r\n";
      }

      if ((object)this.Length != null)
      {
        string val = Util.ConvertValueTypeToString((Object)this.Length, "u8", "");
        {
          ToStr += "  <" + LLRPExtensionConstants.NAMESPACE_PREFIX +
            ":Length" + ">" + val + "</" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":Length" + ">";
        }
        ToStr += "\r\n";
      }

      if (this.Custom != null)
      {
        int count = this.Custom.Length;
        for (int i = 0; i < count; i++)
        {
          // Each nested parameter gives its own XML, indented by Util.Indent so that it sits
          // inside this element.
          ToStr += Util.Indent((this.Custom[i]).ToString());
        }
      }

      ToStr += "</" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":" + PARAM_ImpinjTestReadCmd.TypeName + ">";
      ToStr += "\r\n";

      return ToStr;
    }

    /// <summary>
    /// Decode an XML node to instance the object
    /// </summary>
    /// <param name="node">the XML document node</param>
    /// <returns>a object instance</returns>
    public static PARAM_ImpinjTestReadCmd FromXmlNode(
      XmlNode node)
    {
      // Holds child nodes already turned into parameters, so a node listed twice is added only
      // once.
      ArrayList unkXmls = new ArrayList();
      string valStr;
      // Maps the empty and LLRP prefixes to the base LLRP namespace and the EvreviaInt prefix to
      // the extension one; only the custom-children lookup uses it.
      XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
      nsMgr.AddNamespace("", LLRPConstants.NAMESPACE_URI);
      nsMgr.AddNamespace(LLRPConstants.NAMESPACE_PREFIX, LLRPConstants.NAMESPACE_URI);
      nsMgr.AddNamespace(LLRPExtensionConstants.NAMESPACE_PREFIX, LLRPExtensionConstants.NAMESPACE_URI);

      PARAM_ImpinjTestReadCmd instance =
        new PARAM_ImpinjTestReadCmd();
      valStr = (XmlUtil.GetNodeValue(
        node, "MemorySpace"));
      // Enum.Parse expects the enum member name that ToString writes, and throws if the text
      // matches no member.
      instance.MemorySpace = (ENUM_ImpinjTestMemorySpace)Enum.Parse(
        typeof(ENUM_ImpinjTestMemorySpace), valStr);
      valStr = (XmlUtil.GetNodeValue(
        node, "Address"));
      // Parsed with the same "u32"/"Hex" pair used in ToString, so the value round-trips.
      instance.Address =
                (uint)Util.ParseValueTypeFromString(valStr, "u32", "Hex");
      valStr = (XmlUtil.GetNodeValue(
        node, "Length"));
      instance.Length =
                (byte)Util.ParseValueTypeFromString(valStr, "u8", "");

      string[] param_pkgnms = { };
      // Custom child nodes are decoded through the factory; ones it cannot decode or that
      // AddCustomParameter rejects are not kept.
      ArrayList cmh = XmlUtil.GetXmlNodeCustomChildren(node, param_pkgnms, nsMgr);
      if (cmh != null)
      {
        for (int i = 0; i < cmh.Count; i++)
        {
          if (!(unkXmls.Contains((XmlNode)cmh[i])))
          {
            ICustom_Parameter ip =
              CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter(
                (XmlNode)cmh[i]);
            if (ip != null)
            {
              if (instance.AddCustomParameter(ip))
              {
                unkXmls.Add((XmlNode)cmh[i]);
              }
            }
          }
        }
      }

      return instance;
    }

  }


  /// <summary>
  /// Custom parameter for the test read response: an 8-bit response status, an 8-bit notification
  /// status, a counted u16 array and any nested custom parameters, in that order on the wire.
  /// </summary>
  public class PARAM_ImpinjTestReadRsp : PARAM_Custom
  {


    /// <summary>
    /// Subtype 1001 tells the response apart from the command (1000) under the same vendor;
    /// FromBitArray checks both.
    /// </summary>
    public PARAM_ImpinjTestReadRsp()
    {
      this.VendorIdentifier = 25882;
      this.ParameterSubtype = 1001;
    }

    /// <summary>
      /// add a custom parameter is in this class
      /// </summary>
    /// <param name="param">
    /// a custom parameter
    /// <param>
    public Boolean AddCustomParameter(
         ICustom_Parameter param)
    {

      // Same acceptance rule as the command, but keyed on the response's own marker interface.
      if (param is IImpinjTestReadRsp_Custom_Param)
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
    /// <summary>
    /// Decoded as an 8-bit value; XML writes it as a plain decimal u8.
    /// </summary>
    public byte RspStatus;
    private Int16 RspStatus_len;
    public byte NtfStatus;
    private Int16 NtfStatus_len;
    /// <summary>
    /// Starts as an empty array, so encoding writes a zero count unless Data is replaced.
    /// </summary>
    public UInt16Array Data = new UInt16Array();
    private Int16 Data_len;
    public readonly CustomParameterArrayList Custom = new CustomParameterArrayList();

    public uint VENDOR_ID
    {
      get { return this.VendorIdentifier; }
    }
    public uint SUB_TYPE
    {
      get { return this.ParameterSubtype; }
    }

    /// <summary>
    /// Encode this object instance to binary bit stream
    /// </summary>
    /// <param name="bArr">AutoGrowingBitArray</param>
    public override void AppendToBitArray(AutoGrowingBitArray
      bArr)
    {

      int stIdx = bArr.Length;
      if (this.tvCoding)
      {
        int oldLen = bArr.Length;
        bArr.Length++;
        bArr[oldLen] = true;
        Util.AppendIntToBitArray(
          (uint)typeID, 7, bArr);
      }
      else
      {
        bArr.Length += 6;
        Util.AppendIntToBitArray(
          (uint)typeID, 10, bArr);
        bArr.Length += 16;
      }

      Util.AppendIntToBitArray(
        VendorIdentifier, 32, bArr);

      Util.AppendIntToBitArray(
        ParameterSubtype, 32, bArr);

      Object RspStatus_val = RspStatus;
      try
      {
        Util.AppendObjToBitArray(
          RspStatus_val, RspStatus_len, bArr);
      }
      catch
      {
      }
      Object NtfStatus_val = NtfStatus;
      try
      {
        Util.AppendObjToBitArray(
          NtfStatus_val, NtfStatus_len, bArr);
      }
      catch
      {
      }
      // The array is written as a 16-bit element count followed by the elements; if either step
      // throws, the rest of the field is dropped.
      if (this.Data != null)
      {
        try
        {
          Util.AppendIntToBitArray(
            (uint)Data.Count, 16, bArr);
          Util.AppendObjToBitArray(
            this.Data, Data_len, bArr);
        }
        catch
        {
        }
      }

      if (this.Custom != null)
      {
        int count = this.Custom.Length;
        for (int i = 0; i < count; i++)
        {
          this.Custom[i].AppendToBitArray(bArr);
        }
      }

      // Same backpatch as the command: (bits since stIdx) / 8 is written at stIdx + 16.
      if (!this.tvCoding)
      {
        System.Collections.BitArray valbits =
              Util.ConvertIntToBitArray((uint)
                (bArr.Length - stIdx) / 8, 16);
        for (int i = 0; i < valbits.Length; i++)
        {
          bArr[stIdx + 16 + i] = valbits[i];
        }
      }

    }

    /// <summary>
    /// Encode this object instance to binary bit stream
    /// </summary>
    /// <param name="bit_array">binary bit stream</param>
    /// <param name="cursor">the starting index to 
    ///  store the encoded bits</param>
    public override void ToBitArray(ref Boolean[] bit_array, ref int cursor)
    {

      int stIdx = cursor;
      if (this.tvCoding)
      {
        bit_array[cursor] = true; cursor += 1;

        Util.ConvertIntToBitArray(
          (uint)typeID, 7).CopyTo(bit_array, cursor); cursor += 7;
      }
      else
      {
        cursor += 6;

        Util.ConvertIntToBitArray(
          (uint)typeID, 10).CopyTo(bit_array, cursor); cursor += 10;
        cursor += 16;
      }

      Util.ConvertIntToBitArray(
        VendorIdentifier, 32).CopyTo(bit_array, cursor);
      cursor += 32;

      Util.ConvertIntToBitArray(
        ParameterSubtype, 32).CopyTo(bit_array, cursor);
      cursor += 32;

      Object RspStatus_val = RspStatus;
      try
      {
        System.Collections.BitArray bitArrayRspStatus =
          Util.ConvertObjToBitArray(RspStatus_val, RspStatus_len);
        bitArrayRspStatus.CopyTo(bit_array, cursor);
        cursor += bitArrayRspStatus.Length;
      }
      catch
      {
      }
      Object NtfStatus_val = NtfStatus;
      try
      {
        System.Collections.BitArray bitArrayNtfStatus =
          Util.ConvertObjToBitArray(NtfStatus_val, NtfStatus_len);
        bitArrayNtfStatus.CopyTo(bit_array, cursor);
        cursor += bitArrayNtfStatus.Length;
      }
      catch
      {
      }
      // Here the count is copied and cursor moved by 16 before the elements are converted, so if
      // the element conversion throws, the count stays in the output with no elements after it.
      if (this.Data != null)
      {
        try
        {
          System.Collections.BitArray bitArrayLengthData =
              Util.ConvertIntToBitArray((uint)Data.Count, 16);
          bitArrayLengthData.CopyTo(bit_array, cursor);
          cursor += 16;
          {
            bitArrayLengthData = Util.ConvertObjToBitArray(this.Data, Data_len);
            bitArrayLengthData.CopyTo(bit_array, cursor);
            cursor += bitArrayLengthData.Length;
          }
        }
        catch
        {
        }
      }

      if (this.Custom != null)
      {
        int count = this.Custom.Length;
        for (int i = 0; i < count; i++)
        {
          this.Custom[i].ToBitArray(ref bit_array, ref cursor);
        }
      }

      if (!this.tvCoding)
      {
        Util.ConvertIntToBitArray((uint)
          (cursor - stIdx) / 8, 16).CopyTo(bit_array, stIdx + 16);
      }
    }

    /// <summary>
    /// Decode an object instance from a binary bit stream
    /// </summary>
    /// <param name="bit_array">binary bit stream</param>
    /// <param name="cursor">the starting 
    /// index to decode from</param>
    /// <param name="length">the length of option array</param>
    public static
      PARAM_ImpinjTestReadRsp FromBitArray(
        ref System.Collections.BitArray bit_array,
          ref int cursor, int length)
    {
      // Header handling up to the vendor and subtype check works the same way as in the command's
      // FromBitArray.
      if (cursor >= length)
      {
        return null;
      }
      Object val = null;
      int til = 0;
      int stIdx = cursor;
      ArrayList unknown_params = new ArrayList();


      PARAM_ImpinjTestReadRsp instance = new PARAM_ImpinjTestReadRsp();

      instance.tvCoding = bit_array[cursor];
      if (instance.tvCoding) { return null; }

      cursor += 6;

      if ((int)(UInt64)Util.CalculateVal(ref bit_array, ref cursor, 10) != instance.TypeID)
      {
        cursor = stIdx;
        return null;
      }
      instance.length = (UInt16)Util.DetermineFieldLength(ref bit_array, ref cursor);
      Int32 endIdx = stIdx + ((Int32)instance.length) * 8;

      UInt32 VendorIdentifier_temp =
          (UInt32)(UInt64)Util.CalculateVal(ref bit_array, ref cursor, 32);

      UInt32 ParameterSubtype_temp =
          (UInt32)(UInt64)Util.CalculateVal(ref bit_array, ref cursor, 32);

      if ((instance.VendorIdentifier != VendorIdentifier_temp) ||
          (instance.ParameterSubtype != ParameterSubtype_temp))
      {
        cursor = stIdx; return null;
      }

      if ((cursor > length) || (cursor > endIdx))
      {
        throw new
          System.Exception("Input data is not a complete LLRP message");
      }
      // RspStatus and then NtfStatus are read as 8 bits each, in the order the encoders write
      // them.
      til = 8;
      Util.ConvertBitArrayToObj(
        ref bit_array, ref cursor,
        ref val, typeof(Byte), til);
      instance.RspStatus = (Byte)val;

      if ((cursor > length) || (cursor > endIdx))
      {
        throw new
          System.Exception("Input data is not a complete LLRP message");
      }
      til = 8;
      Util.ConvertBitArrayToObj(
        ref bit_array, ref cursor,
        ref val, typeof(Byte), til);
      instance.NtfStatus = (Byte)val;

      if ((cursor > length) || (cursor > endIdx))
      {
        throw new
          System.Exception("Input data is not a complete LLRP message");
      }
      // Reads the 16-bit element count that the encoders write before the array and passes it to
      // the converter as the field length.
      til = Util.DetermineFieldLength(ref bit_array, ref cursor);
      Util.ConvertBitArrayToObj(
        ref bit_array, ref cursor,
        ref val, typeof(UInt16Array), til);

      // Replaces the default empty array with the decoded one.
      instance.Data = (UInt16Array)val;


      // Nested customs are read up to endIdx, with the same stop and rewind rules as the command
      // decoder.
      while ((cursor < endIdx))
      {
        int ind_tempCp = cursor;
        if (cursor >=
          bit_array.Length)
        {
          break;
        }

        //decode TLV parameter - Custom...
        ICustom_Parameter ipIm =
          CustomParamDecodeFactory.DecodeCustomParameter(
            ref bit_array, ref cursor, length);
        if (ipIm != null)
        {
          if (cursor > endIdx)
          {
            break;
          }
          if (!instance.AddCustomParameter(ipIm))
          {
            cursor = ind_tempCp;
            break;
          }
          continue;
        }

        break;
      }
      // Fields are set and any accepted nested customs added; rejected trailing bits are left
      // unread for the caller.
      return instance;
    }
    static public string TypeName
    {
      get { return "ImpinjTestReadRsp"; }
    }

    /// <summary>
    /// Encode this object instance to XML element string
    /// </summary>
    /// <returns>the encoded XML element string</returns>
    public override string ToString()
    {
      string ToStr =
        "<" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":" + PARAM_ImpinjTestReadRsp.TypeName;
      ToStr += "\r\n";

      ToStr += String.Format("    xmlns=\"{0}\"\n", LLRPExtensionConstants.NAMESPACE_URI);
      ToStr += String.Format("    xmlns:{0}=\"{1}\"\n", LLRPExtensionConstants.NAMESPACE_PREFIX,
        LLRPExtensionConstants.NAMESPACE_URI);
      ToStr += "    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n";
      ToStr += String.Format("    xsi:schemaLocation=\"{0} {1}\"", LLRPExtensionConstants.NAMESPACE_URI,
        LLRPExtensionConstants.NAMESPACE_SCHEMALOCATION) + "\r\n>";
      ToStr += "\r\n";

      // The boxed byte is never null, so RspStatus and NtfStatus are always written.
      if ((object)this.RspStatus != null)
      {
        string val = Util.ConvertValueTypeToString((Object)this.RspStatus, "u8", "");
        {
          ToStr += "  <" + LLRPExtensionConstants.NAMESPACE_PREFIX +
            ":RspStatus" + ">" + val + "</" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":RspStatus" + ">";
        }
        ToStr += "\r\n";
      }

      if ((object)this.NtfStatus != null)
      {
        string val = Util.ConvertValueTypeToString((Object)this.NtfStatus, "u8", "");
        {
          ToStr += "  <" + LLRPExtensionConstants.NAMESPACE_PREFIX +
            ":NtfStatus" + ">" + val + "</" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":NtfStatus" + ">";
        }
        ToStr += "\r\n";
      }

      if ((object)this.Data != null)
      {
        // The array is written as hex u16 values, matching the "u16v"/"Hex" parse in FromXmlNode.
        string val = Util.ConvertArrayTypeToString((Object)this.Data, "u16v", "Hex");
        {
          ToStr += "  <" + LLRPExtensionConstants.NAMESPACE_PREFIX +
            ":Data" + ">" + val + "</" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":Data" + ">";
        }
        ToStr += "\r\n";
      }

      if (this.Custom != null)
      {
        int count = this.Custom.Length;
        for (int i = 0; i < count; i++)
        {
          ToStr += Util.Indent((this.Custom[i]).ToString());
        }
      }

      ToStr += "</" + LLRPExtensionConstants.NAMESPACE_PREFIX + ":" + PARAM_ImpinjTestReadRsp.TypeName + ">";
      ToStr += "\r\n";

      return ToStr;
    }

    /// <summary>
    /// Decode an XML node to instance the object
    /// </summary>
    /// <param name="node">the XML document node</param>
    /// <returns>a object instance</returns>
    public static PARAM_ImpinjTestReadRsp FromXmlNode(
      XmlNode node)
    {
      ArrayList unkXmls = new ArrayList();
      string valStr;
      XmlNamespaceManager nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
      nsMgr.AddNamespace("", LLRPConstants.NAMESPACE_URI);
      nsMgr.AddNamespace(LLRPConstants.NAMESPACE_PREFIX, LLRPConstants.NAMESPACE_URI);
      nsMgr.AddNamespace(LLRPExtensionConstants.NAMESPACE_PREFIX, LLRPExtensionConstants.NAMESPACE_URI);

      PARAM_ImpinjTestReadRsp instance =
        new PARAM_ImpinjTestReadRsp();
      valStr = (XmlUtil.GetNodeValue(
        node, "RspStatus"));
      instance.RspStatus =
                (byte)Util.ParseValueTypeFromString(valStr, "u8", "");
      valStr = (XmlUtil.GetNodeValue(
        node, "NtfStatus"));
      instance.NtfStatus =
                (byte)Util.ParseValueTypeFromString(valStr, "u8", "");
      valStr = (XmlUtil.GetNodeValue(
        node, "Data"));
      // Parsed with the same type and format strings that ToString uses, so the array round-trips
      // through XML.
      instance.Data =
                (UInt16Array)Util.ParseArrayTypeFromString(valStr, "u16v", "Hex");

      string[] param_pkgnms = { };
      ArrayList cmh = XmlUtil.GetXmlNodeCustomChildren(node, param_pkgnms, nsMgr);
      if (cmh != null)
      {
        for (int i = 0; i < cmh.Count; i++)
        {
          if (!(unkXmls.Contains((XmlNode)cmh[i])))
          {
            ICustom_Parameter ip =
              CustomParamDecodeFactory.DecodeXmlNodeToCustomParameter(
                (XmlNode)cmh[i]);
            if (ip != null)
            {
              if (instance.AddCustomParameter(ip))
              {
                unkXmls.Add((XmlNode)cmh[i]);
              }
            }
          }
        }
      }

      // Nested custom children are attached in document order, and each child is added at most
      // once.
      return instance;
    }

  }

}
