/*
 * Mutable property bag implementing ITagMemoryDataSourceConfiguration, with no logic of its own.
 * SpeedwayDataSource hands an object of this interface, from TagMemoryAccessConfiguration, to the
 * tag memory read or write start calls.
 */
using BrasaZa.TagMemory;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Interfaces;

namespace BrasaZa.OctaneSdk
{
    public class OctaneSdkTagMemoryDataSourceConfiguration : ITagMemoryDataSourceConfiguration
    {
        /// <inheritdoc />
        public string Epc { get; set; }

        /// <inheritdoc />
        public MemoryBank MemoryBank { get; set; }

        /// <inheritdoc />
        public int WordCount { get; set; }

        /// <inheritdoc />
        public int WordOffset { get; set; }

        /// <inheritdoc />
        public string AccessPassword { get; set; }

        /// <inheritdoc />
        public TagOperationType OperationType { get; set; }

        /// <inheritdoc />
        public string WriteData { get; set; }
    }
}
