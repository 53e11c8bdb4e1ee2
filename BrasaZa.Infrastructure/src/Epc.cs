namespace BrasaZa.Infrastructure
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// A tag's EPC, as words of its EPC memory bank.
    /// </summary>
    [JsonConverter(typeof(TagMemoryWords.HexJsonConverter))]
    public sealed class Epc : TagMemoryWords
    {
        public Epc(IEnumerable<ushort> words) : base(words)
        {
        }

        public Epc(byte[] bytes) : base(FromBytes(bytes))
        {
        }
    }
}
