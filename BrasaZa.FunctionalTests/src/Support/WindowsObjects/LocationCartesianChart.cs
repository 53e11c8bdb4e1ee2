using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using TestStack.White.UIItems;
using TestStack.White.UIItems.Actions;
using TestStack.White.UIItems.Custom;
using TestStack.White.UIItems.Finders;

namespace BrasaZa.FunctionalTests.Support.WindowsObjects
{
    /// <summary>
    /// A class for representing the Location Live Cartesian Chart
    /// automation functional test admonitions.
    /// </summary>
    [ControlTypeMapping(CustomUIItemType.ToolTip, WindowsFramework.Win32)]
    public class LocationCartesianChart : CustomUIItem
    {
        public LocationCartesianChart(AutomationElement automationElement, ActionListener actionListener)
            : base(automationElement, actionListener)
        {
        }

        protected LocationCartesianChart()
        {
        }

        /// <summary>
        /// Returns the Visible value shared by all reader images in the chart. It never returns
        /// null. expectedValue only appears in the error message.
        /// </summary>
        public virtual bool? CheckReaderVisibility(bool expectedValue)
        {
            var uiItemImages = new List<Image>();
            var itemTypes = new List<string>();
            var itemCount = 1;
            foreach (var item in Container.Items)
            {
                if (item is Image image)
                {
                    uiItemImages.Add(image);
                }
                var typeInfo = $"item {itemCount++}: {item.GetType()}, id: {item.PrimaryIdentification}, name: {item.Name}";
                itemTypes.Add(typeInfo);
            }

            // Note: There is a situation where Images exist while they are still being extracted from the chart.
            // As this read-only check is only a verification of the expected value, proceed to verify the count.
            if (uiItemImages.Count > 0)
            {
                var isVisible = uiItemImages.First().Visible;
                // All images must agree on visibility; a mix throws instead of returning a value.
                var imageCountMatchingReaderXSeriesWinVisible = uiItemImages.Count(r => r.Visible == isVisible);
                var totalImageCount = uiItemImages.Count();
                if (imageCountMatchingReaderXSeriesWinVisible != totalImageCount)
                {
                    throw new ArgumentOutOfRangeException("Reader image Visible property mismatch");
                }
                return isVisible;
            }

            // Reaching here means no images were found; the listing of every item goes into the
            // exception to aid diagnosis.
            var totalItemCount = Container.Items.Count;
            var itemTypesText = itemTypes.Aggregate((current, next) => current + Environment.NewLine + next);
            throw new MissingFieldException($"No images found (expected {expectedValue}) in {totalItemCount} item(s) in Location LiveChart.Wpf Cartesian Chart{Environment.NewLine}{itemTypesText}");
        }
    }
}
