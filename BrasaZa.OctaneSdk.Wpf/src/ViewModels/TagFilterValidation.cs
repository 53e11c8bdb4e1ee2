using System.Text.RegularExpressions;
using BrasaZa.OctaneSdk.Wpf.Properties;
using Impinj.OctaneSdk;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    /// <summary>
    /// The checks of one tag filter that the inventory, location and direction screens share.
    /// </summary>
    internal static class TagFilterValidation
    {
        private static readonly string[] None = new string[0];

        /// <summary>
        /// The errors of the filter's mask, bit count and bit pointer; none while the mode leaves
        /// the filter out. The mask must be given and hex; the bit count runs from 1 to the mask's
        /// bits (4 a hex digit); the masked bits must end within the 16-bit bit addresses of the bank.
        /// </summary>
        public static (string[] Mask, string[] BitCount, string[] BitPointer) Validate(TagFilterMode mode, int filter,
            string mask, int bitCount, ushort bitPointer)
        {
            var inUse = mode == TagFilterMode.Filter1AndFilter2 || mode == TagFilterMode.Filter1OrFilter2 ||
                        mode == (filter == 1 ? TagFilterMode.OnlyFilter1 : TagFilterMode.OnlyFilter2);
            if (!inUse)
                return (None, None, None);
            if (string.IsNullOrWhiteSpace(mask))
                return (new[] { Resources.TagFilter_FilterMaskMustBeSpecified }, None, None);
            if (!Regex.IsMatch(mask, "^[0-9A-Fa-f]+$"))
                return (new[] { Resources.TagFilter_FilterMustBeHex }, None, None);

            return (None,
                    bitCount < 1 || bitCount > mask.Length * 4 ? new[] { Resources.TagFilter_FilterLengthOutOfRange } : None,
                    bitPointer + bitCount > ushort.MaxValue + 1 ? new[] { Resources.TagFilter_FilterOffsetOutOfRange } : None);
        }
    }
}
