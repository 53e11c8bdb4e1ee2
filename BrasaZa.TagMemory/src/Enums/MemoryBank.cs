/*
 * Names the four tag memory banks; each Description text equals a bank-name constant in
 * TagUtilities.
 */
using System.ComponentModel;

namespace BrasaZa.TagMemory.Enums
{
    public enum MemoryBank
    {
        [Description("EPC")] Epc,
        [Description("TID")] Tid,
        [Description("User")] User,
        [Description("Reserved")] Reserved
    }
}
