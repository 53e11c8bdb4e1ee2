namespace BrasaZa.Infrastructure
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// A tag's TID memory. Its first two words name the class (2 hex digits), the maker (3, the
    /// first holding the extended-TID bit) and the model (3), e.g. E2 801 190.
    /// </summary>
    [JsonConverter(typeof(TagMemoryWords.HexJsonConverter))]
    public sealed class Tid : TagMemoryWords
    {
        public Tid(IEnumerable<ushort> words) : base(words)
        {
        }

        public string TIDClassSection { get; private set; }

        public string TIDManufacturerSection { get; private set; }

        public string TIDModelSection { get; private set; }

        /// <summary>
        /// Fills the three section properties; a TID shorter than two words gives the digits it
        /// has, so a missing section is empty.
        /// </summary>
        public void ParseTID()
        {
            var hex = ToString().PadRight(8).Substring(0, 8);
            TIDClassSection = hex.Substring(0, 2).Trim();
            TIDManufacturerSection = hex.Substring(2, 3).Trim();
            TIDModelSection = hex.Substring(5, 3).Trim();
        }
    }
}
