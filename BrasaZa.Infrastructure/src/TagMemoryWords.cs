namespace BrasaZa.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;

    /// <summary>
    /// Words of one tag memory bank. Equal when of the same kind with the same words; written as
    /// upper-case hex, four digits a word and no separators, as the reader SDK writes tag data.
    /// </summary>
    public abstract class TagMemoryWords : IEquatable<TagMemoryWords>
    {
        private readonly ushort[] _words;

        protected TagMemoryWords(IEnumerable<ushort> words)
        {
            _words = words.ToArray();
        }

        /// <summary>
        /// Bytes are taken in pairs, high byte first; an odd last byte is the high byte of a last
        /// word.
        /// </summary>
        protected static IEnumerable<ushort> FromBytes(byte[] bytes)
        {
            for (var i = 0; i < bytes.Length; i += 2)
            {
                yield return (ushort)((bytes[i] << 8) | (i + 1 < bytes.Length ? bytes[i + 1] : 0));
            }
        }

        /// <summary>
        /// Hex text, upper or lower case, four digits a word.
        /// </summary>
        protected static IEnumerable<ushort> FromHex(string hex)
        {
            if (hex.Length % 4 != 0)
            {
                throw new FormatException($"\"{hex}\" is not a whole number of 4-digit hex words.");
            }
            return Enumerable.Range(0, hex.Length / 4).Select(i => Convert.ToUInt16(hex.Substring(i * 4, 4), 16)).ToList();
        }

        /// <summary>
        /// Number of words.
        /// </summary>
        public int Count => _words.Length;

        public bool Equals(TagMemoryWords other)
        {
            return !ReferenceEquals(other, null) && other.GetType() == GetType() && _words.SequenceEqual(other._words);
        }

        public override bool Equals(object obj) => Equals(obj as TagMemoryWords);

        public override int GetHashCode()
        {
            var hash = new HashCode();
            foreach (var word in _words)
            {
                hash.Add(word);
            }
            return hash.ToHashCode();
        }

        public static bool operator ==(TagMemoryWords left, TagMemoryWords right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(TagMemoryWords left, TagMemoryWords right) => !(left == right);

        public override string ToString() => string.Concat(_words.Select(w => w.ToString("X4")));

        /// <summary>
        /// Reads and writes an Epc or Tid as its hex string.
        /// </summary>
        internal class HexJsonConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(TagMemoryWords).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                var words = FromHex((string)reader.Value);
                return objectType == typeof(Tid) ? (object)new Tid(words) : new Epc(words);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(value.ToString());
            }
        }
    }
}
