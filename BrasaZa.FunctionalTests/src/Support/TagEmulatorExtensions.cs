/*
 * Lets tests write an EPC given as a hex string to an emulated tag by converting it to 16-bit
 * words and passing fixed antenna and offset arguments.
 */
using Impinj.LabManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrasaZa.FunctionalTests.Support
{
    public static class TagEmulatorExtensions
    {
        public static Task WriteEpcAsync(this LlamaTagEmulator llamaTagEmulator, string epc)
        {
            const int antennaId = 0;
            const int isoOffset = -1;
            return llamaTagEmulator.WriteEpcAsync(HexToUshortCollection(epc), antennaId, isoOffset);
        }

        private static ICollection<ushort> HexToUshortCollection(string hex)
        {
            var list = new List<ushort>();

            // Pads on the left to a multiple of four characters, then parses each four-character
            // chunk as hex; for example, "ABCDE" becomes "000ABCDE" and yields 0x000A, 0xBCDE, and
            // an empty string yields an empty list.
            var mod = hex.Length % 4;
            if (mod != 0)
            {
                hex = hex.PadLeft(4 - mod + hex.Length, '0');
            }
            var length = hex.Length;

            for (var index = 0; index < length; index += 4)
            {
                list.Add(Convert.ToUInt16(hex.Substring(index, 4), 16));
            }
            return list;
        }
    }
}
