// Stand-in for the LLRP toolkit's parameter base: TLV/TV parameters, the generic custom parameter (type 1023 with
// vendor identifier and subtype) and LLRPStatus, each with its LLRP binary and XML forms. Written from the callers in
// this project and the LLRP binary format.
using System;
using System.Collections;
using System.Xml;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1
{
    public class LLRPConstants
    {
        public const string NAMESPACE_URI = "http://www.llrp.org/ltk/schema/core/encoding/xml/1.0";
        public const string NAMESPACE_PREFIX = "llrp";
    }

    public interface IParameter
    {
        void AppendToBitArray(AutoGrowingBitArray bArr);
        void ToBitArray(ref bool[] bit_array, ref int cursor);
    }

    public interface ICustom_Parameter : IParameter { }

    // Marks the custom parameters allowed inside the core message or parameter of the same name.
    public interface IAISpec_Custom_Param : ICustom_Parameter { }
    public interface IC1G2InventoryCommand_Custom_Param : ICustom_Parameter { }
    public interface IGET_READER_CONFIG_RESPONSE_Custom_Param : ICustom_Parameter { }
    public interface ISET_READER_CONFIG_Custom_Param : ICustom_Parameter { }
    public interface ISpecParameter_Custom_Param : ICustom_Parameter { }
    public interface ITagReportData_Custom_Param : ICustom_Parameter { }

    /// <summary>
    /// An LLRP parameter: TLV coded (6 reserved bits, 10-bit type, 16-bit length in bytes, body) or TV coded
    /// (a set bit, 7-bit type, body).
    /// </summary>
    public class Parameter : IParameter
    {
        protected ushort typeID;
        protected bool tvCoding;
        protected ushort length;

        public ushort TypeID { get { return typeID; } }

        public ushort Length { get { return length; } }

        /// <summary>Appends the binary form; a parameter without a binary form here throws.</summary>
        public virtual void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            throw new NotSupportedException(GetType().Name + " has no LLRP binary encoding in this toolkit");
        }

        /// <summary>Writes the binary form into a preallocated array at the cursor and advances it.</summary>
        public virtual void ToBitArray(ref bool[] bit_array, ref int cursor)
        {
            AutoGrowingBitArray bArr = new AutoGrowingBitArray(1024);
            AppendToBitArray(bArr);
            bArr.CopyTo(bit_array, cursor);
            cursor += bArr.Length;
        }

        /// <summary>Writes the TLV length (bytes from <paramref name="start"/> to the end) into the header.</summary>
        protected static void PatchLength(AutoGrowingBitArray bArr, int start)
        {
            BitArray len = Util.ConvertIntToBitArray((uint)(bArr.Length - start) / 8, 16);
            for (int i = 0; i < len.Length; i++) bArr[start + 16 + i] = len[i];
        }

        /// <summary>Reads a TLV header of <paramref name="type"/>; false (cursor unchanged) when another parameter is there.</summary>
        protected static bool ReadTlvHeader(ref BitArray bit_array, ref int cursor, int length, ushort type, out ushort paramLength)
        {
            paramLength = 0;
            if (cursor + 32 > length || bit_array[cursor]) return false;
            int at = cursor + 6;
            if (Util.CalculateVal(ref bit_array, ref at, 10) != type) return false;
            paramLength = (ushort)Util.DetermineFieldLength(ref bit_array, ref at);
            if (paramLength < 4 || cursor + paramLength * 8 > length) throw new Exception("Input data is not a complete LLRP message");
            cursor = at;
            return true;
        }
    }

    /// <summary>
    /// A custom parameter (type 1023): vendor identifier, subtype and the vendor's data. Vendor extensions derive
    /// from it; one no extension knows decodes as a plain PARAM_Custom holding its data bytes.
    /// </summary>
    public class PARAM_Custom : Parameter, ICustom_Parameter
    {
        public uint VendorIdentifier;
        public uint ParameterSubtype;
        public ByteArray Data = new ByteArray();

        public PARAM_Custom()
        {
            typeID = 1023;
            tvCoding = false;
        }

        public override void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            int start = bArr.Length;
            bArr.Length += 6;
            Util.AppendIntToBitArray(typeID, 10, bArr);
            bArr.Length += 16;
            Util.AppendIntToBitArray(VendorIdentifier, 32, bArr);
            Util.AppendIntToBitArray(ParameterSubtype, 32, bArr);
            Util.AppendObjToBitArray(Data, 0, bArr);
            PatchLength(bArr, start);
        }

        /// <summary>Decodes a custom parameter at the cursor; null (cursor unchanged) when none is there.</summary>
        public static PARAM_Custom FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            int start = cursor;
            if (!ReadTlvHeader(ref bit_array, ref cursor, length, 1023, out ushort paramLength)) return null;
            PARAM_Custom param = new PARAM_Custom();
            param.length = paramLength;
            param.VendorIdentifier = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            param.ParameterSubtype = (uint)Util.CalculateVal(ref bit_array, ref cursor, 32);
            object data = null;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref data, typeof(ByteArray), (start + paramLength * 8 - cursor) / 8);
            param.Data = (ByteArray)data;
            return param;
        }

        public override string ToString()
        {
            return "<Custom>\r\n"
                + "  <VendorIdentifier>" + Util.ConvertValueTypeToString(VendorIdentifier, "u32", "") + "</VendorIdentifier>\r\n"
                + "  <ParameterSubtype>" + Util.ConvertValueTypeToString(ParameterSubtype, "u32", "") + "</ParameterSubtype>\r\n"
                + "  <Data>" + Util.ConvertArrayTypeToString(Data, "u8v", "Hex") + "</Data>\r\n"
                + "</Custom>\r\n";
        }

        public static PARAM_Custom FromXmlNode(XmlNode node)
        {
            PARAM_Custom param = new PARAM_Custom();
            param.VendorIdentifier = (uint)Util.ParseValueTypeFromString(XmlUtil.GetNodeValue(node, "VendorIdentifier"), "u32", "");
            param.ParameterSubtype = (uint)Util.ParseValueTypeFromString(XmlUtil.GetNodeValue(node, "ParameterSubtype"), "u32", "");
            param.Data = (ByteArray)Util.ParseArrayTypeFromString(XmlUtil.GetNodeValue(node, "Data"), "u8v", "Hex");
            return param;
        }
    }

    public enum ENUM_StatusCode
    {
        M_Success = 0,
        M_ParameterError = 100,
        M_FieldError = 101,
        M_UnsupportedMessage = 109,
        R_DeviceError = 401
    }

    /// <summary>
    /// LLRPStatus (type 287): status code and error description. Field and parameter error details that may follow
    /// are skipped when decoding.
    /// </summary>
    public class PARAM_LLRPStatus : Parameter
    {
        public ENUM_StatusCode StatusCode;
        public string ErrorDescription = "";

        public PARAM_LLRPStatus()
        {
            typeID = 287;
        }

        public override void AppendToBitArray(AutoGrowingBitArray bArr)
        {
            int start = bArr.Length;
            bArr.Length += 6;
            Util.AppendIntToBitArray(typeID, 10, bArr);
            bArr.Length += 16;
            Util.AppendObjToBitArray(StatusCode, 16, bArr);
            Util.AppendIntToBitArray((uint)ErrorDescription.Length, 16, bArr);
            Util.AppendObjToBitArray(ErrorDescription, 0, bArr);
            PatchLength(bArr, start);
        }

        public static PARAM_LLRPStatus FromBitArray(ref BitArray bit_array, ref int cursor, int length)
        {
            int start = cursor;
            if (!ReadTlvHeader(ref bit_array, ref cursor, length, 287, out ushort paramLength)) return null;
            PARAM_LLRPStatus status = new PARAM_LLRPStatus();
            status.length = paramLength;
            status.StatusCode = (ENUM_StatusCode)Util.CalculateVal(ref bit_array, ref cursor, 16);
            object description = null;
            Util.ConvertBitArrayToObj(ref bit_array, ref cursor, ref description, typeof(string), Util.DetermineFieldLength(ref bit_array, ref cursor));
            status.ErrorDescription = (string)description;
            cursor = start + paramLength * 8;
            return status;
        }

        public override string ToString()
        {
            return "<LLRPStatus>\r\n"
                + "  <StatusCode>" + StatusCode + "</StatusCode>\r\n"
                + "  <ErrorDescription>" + Util.ConvertArrayTypeToString(ErrorDescription, "utf8v", "") + "</ErrorDescription>\r\n"
                + "</LLRPStatus>\r\n";
        }

        public static PARAM_LLRPStatus FromXmlNode(XmlNode node)
        {
            PARAM_LLRPStatus status = new PARAM_LLRPStatus();
            status.StatusCode = (ENUM_StatusCode)Enum.Parse(typeof(ENUM_StatusCode), XmlUtil.GetNodeValue(node, "StatusCode"));
            status.ErrorDescription = (string)Util.ParseArrayTypeFromString(XmlUtil.GetNodeValue(node, "ErrorDescription"), "utf8v", "");
            return status;
        }
    }
}
