/*
 * Part of the direction configuration view model. It turns the shared tag filter checks into
 * per-property errors, for both filters and under the current filter mode.
 */
namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    public partial class OctaneSdkDirectionConfigurationViewModel
    {
        /// <summary>
        /// Each filter's mask, bit count and bit pointer get their errors, or lose them.
        /// </summary>
        private void ValidateTagFilters()
        {
            var (mask, bitCount, bitPointer) = TagFilterValidation.Validate(TagFilterMode, 1, TagFilter1Mask, TagFilter1BitCount, TagFilter1BitPointer);
            // An empty error array from the check removes this property's errors, and SetErrors
            // raises ErrorsChanged only if there were some to remove.
            SetErrors(() => TagFilter1Mask, mask);
            SetErrors(() => TagFilter1BitCount, bitCount);
            SetErrors(() => TagFilter1BitPointer, bitPointer);

            (mask, bitCount, bitPointer) = TagFilterValidation.Validate(TagFilterMode, 2, TagFilter2Mask, TagFilter2BitCount, TagFilter2BitPointer);
            SetErrors(() => TagFilter2Mask, mask);
            SetErrors(() => TagFilter2BitCount, bitCount);
            SetErrors(() => TagFilter2BitPointer, bitPointer);
        }
    }
}
