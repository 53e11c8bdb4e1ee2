// Stand-in for the LLRP toolkit's Util: the LLRP binary field codec (bits most significant first) and the text forms
// of field values used in LLRP XML. Written from the callers in this project.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;

namespace Org.LLRP.LTK.LLRPV1.DataType
{
    public static class Util
    {
        /// <summary>Appends the low <paramref name="bits"/> bits of val, most significant first.</summary>
        public static void AppendIntToBitArray(uint val, int bits, AutoGrowingBitArray bArr)
        {
            AppendBits(val, bits, bArr);
        }

        /// <summary>The low <paramref name="bits"/> bits of val as a bit array, most significant first.</summary>
        public static BitArray ConvertIntToBitArray(uint val, int bits)
        {
            BitArray result = new BitArray(bits);
            for (int i = 0; i < bits; i++) result[i] = ((val >> (bits - 1 - i)) & 1) != 0;
            return result;
        }

        /// <summary>Reads <paramref name="bits"/> bits at the cursor as an unsigned value and advances the cursor.</summary>
        public static ulong CalculateVal(ref BitArray bit_array, ref int cursor, int bits)
        {
            if (cursor + bits > bit_array.Length) throw new Exception("Input data is not a complete LLRP message");
            ulong val = 0;
            for (int i = 0; i < bits; i++) val = (val << 1) | (bit_array[cursor + i] ? 1UL : 0UL);
            cursor += bits;
            return val;
        }

        /// <summary>Reads a 16-bit length or element count and advances the cursor.</summary>
        public static int DetermineFieldLength(ref BitArray bit_array, ref int cursor)
        {
            return (int)CalculateVal(ref bit_array, ref cursor, 16);
        }

        /// <summary>
        /// Appends a field by its runtime type: bool 1 bit, integers their own width, an enum <paramref name="len"/> bits,
        /// arrays their elements only (the caller writes the count), a string one byte per character.
        /// </summary>
        public static void AppendObjToBitArray(object obj, int len, AutoGrowingBitArray bArr)
        {
            switch (obj)
            {
                case null: throw new ArgumentNullException(nameof(obj));
                case Enum e: AppendBits(Convert.ToUInt64(e), len, bArr); break;
                case bool b: AppendBits(b ? 1UL : 0UL, 1, bArr); break;
                case byte v: AppendBits(v, 8, bArr); break;
                case sbyte v: AppendBits((byte)v, 8, bArr); break;
                case ushort v: AppendBits(v, 16, bArr); break;
                case short v: AppendBits((ushort)v, 16, bArr); break;
                case uint v: AppendBits(v, 32, bArr); break;
                case int v: AppendBits((uint)v, 32, bArr); break;
                case ulong v: AppendBits(v, 64, bArr); break;
                case long v: AppendBits((ulong)v, 64, bArr); break;
                case ByteArray a: foreach (byte v in a) AppendBits(v, 8, bArr); break;
                case UInt16Array a: foreach (ushort v in a) AppendBits(v, 16, bArr); break;
                case Int16Array a: foreach (short v in a) AppendBits((ushort)v, 16, bArr); break;
                case UInt32Array a: foreach (uint v in a) AppendBits(v, 32, bArr); break;
                case string s: foreach (byte v in Encoding.Latin1.GetBytes(s)) AppendBits(v, 8, bArr); break;
                default: throw new NotSupportedException("No LLRP encoding for " + obj.GetType());
            }
        }

        /// <summary>The bits <see cref="AppendObjToBitArray"/> would append.</summary>
        public static BitArray ConvertObjToBitArray(object obj, int len)
        {
            AutoGrowingBitArray bArr = new AutoGrowingBitArray(64);
            AppendObjToBitArray(obj, len, bArr);
            bool[] bits = new bool[bArr.Length];
            bArr.CopyTo(bits, 0);
            return new BitArray(bits);
        }

        /// <summary>
        /// Decodes one field of type <paramref name="type"/> at the cursor and advances it. For scalars len is the
        /// number of bits (bool reads 1), for arrays the element count, for a string the byte count.
        /// The value is boxed as exactly <paramref name="type"/>.
        /// </summary>
        public static void ConvertBitArrayToObj(ref BitArray bit_array, ref int cursor, ref object obj, Type type, int len)
        {
            if (type == typeof(bool)) obj = CalculateVal(ref bit_array, ref cursor, 1) != 0;
            else if (type == typeof(byte)) obj = (byte)CalculateVal(ref bit_array, ref cursor, len);
            else if (type == typeof(sbyte)) obj = (sbyte)CalculateVal(ref bit_array, ref cursor, len);
            else if (type == typeof(ushort)) obj = (ushort)CalculateVal(ref bit_array, ref cursor, len);
            else if (type == typeof(short)) obj = (short)CalculateVal(ref bit_array, ref cursor, len);
            else if (type == typeof(uint)) obj = (uint)CalculateVal(ref bit_array, ref cursor, len);
            else if (type == typeof(int)) obj = (int)CalculateVal(ref bit_array, ref cursor, len);
            else if (type == typeof(ulong)) obj = CalculateVal(ref bit_array, ref cursor, len);
            else if (type == typeof(long)) obj = (long)CalculateVal(ref bit_array, ref cursor, len);
            else if (type == typeof(ByteArray))
            {
                ByteArray a = new ByteArray();
                for (int i = 0; i < len; i++) a.Add((byte)CalculateVal(ref bit_array, ref cursor, 8));
                obj = a;
            }
            else if (type == typeof(UInt16Array))
            {
                UInt16Array a = new UInt16Array();
                for (int i = 0; i < len; i++) a.Add((ushort)CalculateVal(ref bit_array, ref cursor, 16));
                obj = a;
            }
            else if (type == typeof(Int16Array))
            {
                Int16Array a = new Int16Array();
                for (int i = 0; i < len; i++) a.Add((short)CalculateVal(ref bit_array, ref cursor, 16));
                obj = a;
            }
            else if (type == typeof(UInt32Array))
            {
                UInt32Array a = new UInt32Array();
                for (int i = 0; i < len; i++) a.Add((uint)CalculateVal(ref bit_array, ref cursor, 32));
                obj = a;
            }
            else if (type == typeof(string))
            {
                byte[] bytes = new byte[len];
                for (int i = 0; i < len; i++) bytes[i] = (byte)CalculateVal(ref bit_array, ref cursor, 8);
                obj = Encoding.Latin1.GetString(bytes);
            }
            else throw new NotSupportedException("No LLRP decoding for " + type);
        }

        /// <summary>The same decode for callers that pass the value as <c>out</c>.</summary>
        public static void ConvertBitArrayToObj<T>(ref BitArray bit_array, ref int cursor, out T obj, Type type, int len)
        {
            object val = null;
            ConvertBitArrayToObj(ref bit_array, ref cursor, ref val, type, len);
            obj = (T)val;
        }

        /// <summary>
        /// Text of a scalar field: format u1, u8, u16, u32 or u64; encoding "" (decimal), "Hex" (upper case, padded to
        /// the field width) or "Datetime" (a u64 of microseconds since 1970 as ISO 8601 UTC).
        /// </summary>
        public static string ConvertValueTypeToString(object obj, string format, string encoding)
        {
            if (format == "u1") return Convert.ToBoolean(obj) ? "true" : "false";
            ulong val = Convert.ToUInt64(obj);
            switch (encoding)
            {
                case "Hex": return val.ToString("X" + (FieldBits(format) / 4), CultureInfo.InvariantCulture);
                case "Datetime": return DateTime.UnixEpoch.AddTicks((long)val * 10).ToString("yyyy-MM-dd'T'HH:mm:ss.ffffff'Z'", CultureInfo.InvariantCulture);
                default: return val.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The inverse of <see cref="ConvertValueTypeToString"/>, boxed as the format's exact type.</summary>
        public static object ParseValueTypeFromString(string str, string format, string encoding)
        {
            str = str.Trim();
            if (format == "u1") return str == "1" || str.Equals("true", StringComparison.OrdinalIgnoreCase);
            ulong val;
            switch (encoding)
            {
                case "Hex": val = ulong.Parse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture); break;
                case "Datetime":
                    DateTime time = DateTime.Parse(str, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    val = (ulong)((time - DateTime.UnixEpoch).Ticks / 10);
                    break;
                default: val = ulong.Parse(str, CultureInfo.InvariantCulture); break;
            }
            switch (format)
            {
                case "u8": return checked((byte)val);
                case "u16": return checked((ushort)val);
                case "u32": return checked((uint)val);
                case "u64": return val;
                default: throw new NotSupportedException("LLRP field format " + format);
            }
        }

        /// <summary>
        /// Text of an array field: u8v, u16v, s16v, u32v as space separated elements (u8v "Hex" as one run of hex
        /// digits), utf8v as XML-escaped text.
        /// </summary>
        public static string ConvertArrayTypeToString(object obj, string format, string encoding)
        {
            bool hex = encoding == "Hex";
            switch (format)
            {
                case "u8v":
                    return string.Join(hex ? "" : " ", ((ByteArray)obj).Select(v => hex ? v.ToString("X2") : v.ToString(CultureInfo.InvariantCulture)));
                case "u16v":
                    return string.Join(" ", ((UInt16Array)obj).Select(v => hex ? v.ToString("X4") : v.ToString(CultureInfo.InvariantCulture)));
                case "s16v":
                    return string.Join(" ", ((Int16Array)obj).Select(v => v.ToString(CultureInfo.InvariantCulture)));
                case "u32v":
                    return string.Join(" ", ((UInt32Array)obj).Select(v => hex ? v.ToString("X8") : v.ToString(CultureInfo.InvariantCulture)));
                case "utf8v":
                    return SecurityElement.Escape((string)obj);
                default: throw new NotSupportedException("LLRP field format " + format);
            }
        }

        /// <summary>The inverse of <see cref="ConvertArrayTypeToString"/>.</summary>
        public static object ParseArrayTypeFromString(string str, string format, string encoding)
        {
            str = str ?? "";
            if (format == "utf8v") return str;
            NumberStyles style = encoding == "Hex" ? NumberStyles.HexNumber : NumberStyles.Integer;
            string[] items = str.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            switch (format)
            {
                case "u8v":
                    ByteArray bytes = new ByteArray();
                    if (encoding == "Hex")
                    {
                        string digits = string.Concat(items);
                        for (int i = 0; i + 1 < digits.Length; i += 2) bytes.Add(byte.Parse(digits.Substring(i, 2), style, CultureInfo.InvariantCulture));
                    }
                    else bytes.AddRange(items.Select(s => byte.Parse(s, style, CultureInfo.InvariantCulture)));
                    return bytes;
                case "u16v":
                    UInt16Array words = new UInt16Array();
                    words.AddRange(items.Select(s => ushort.Parse(s, style, CultureInfo.InvariantCulture)));
                    return words;
                case "s16v":
                    Int16Array signedWords = new Int16Array();
                    signedWords.AddRange(items.Select(s => short.Parse(s, CultureInfo.InvariantCulture)));
                    return signedWords;
                case "u32v":
                    UInt32Array longWords = new UInt32Array();
                    longWords.AddRange(items.Select(s => uint.Parse(s, style, CultureInfo.InvariantCulture)));
                    return longWords;
                default: throw new NotSupportedException("LLRP field format " + format);
            }
        }

        /// <summary>Indents every line of an XML fragment by two spaces, so it nests inside its parent element.</summary>
        public static string Indent(string str)
        {
            if (string.IsNullOrEmpty(str)) return "";
            string[] lines = str.Split('\n');
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0) sb.Append('\n');
                if (lines[i].Length > 0) sb.Append("  ").Append(lines[i]);
            }
            return sb.ToString();
        }

        private static void AppendBits(ulong val, int bits, AutoGrowingBitArray bArr)
        {
            int start = bArr.Length;
            bArr.Length += bits;
            for (int i = 0; i < bits; i++) bArr[start + i] = ((val >> (bits - 1 - i)) & 1) != 0;
        }

        private static int FieldBits(string format)
        {
            return int.Parse(format.Substring(1), CultureInfo.InvariantCulture);
        }
    }
}
