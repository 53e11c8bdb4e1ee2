using BrasaZa.TagMemory.Enums;

namespace BrasaZa.TagMemory.Interfaces
{
    /// <summary>
    /// Read Operation Configuration
    /// 
    /// Epc is the epc identifier of the tag to read from or write to
    /// MemoryBank is any on of the 4 banks available on the tag containing the data
    /// WordCount is the number of words being read from the tag
    /// WordOffset is the starting word to be read from the selected tag memory bank
    /// AccessPassword is the tag password
    /// 
    /// Write Operation Configuration
    /// 
    /// Epc is the epc identifier of the tag to read from or write to
    /// MemoryBank is any on of the 4 banks available on the tag containing the data
    /// WordCount is the number of words being written to the tag
    /// WordOffset is the starting word to be written to the selected tag memory bank
    /// AccessPassword is the tag password
    /// WriteData is the data to be written to the tag
    /// </summary>
    public interface ITagMemoryDataSourceConfiguration
    {
        string Epc { get; set; }
        MemoryBank MemoryBank { get; set; }
        int WordCount { get; set; }
        int WordOffset { get; set; }
        string AccessPassword { get; set; }


        /// <summary>
        /// Decides whether StartAsync begins a read or a write.
        /// </summary>
        TagOperationType OperationType { get; set; }
        /// <summary>
        /// Used only for write operations; WordCount and WordOffset count 16-bit words within the
        /// chosen bank.
        /// </summary>
        string WriteData { get; set; }
    }
}
