/*
 * Steps for the location chart view: clicking one of three toolbar checkboxes chosen by name, and
 * checking whether the reader shows on the chart and whether the restore button is visible. The
 * "visible" and "not visible" wording in the Then steps is turned into a bool by the
 * transformation at the end of the class.
 */
using System;
using BrasaZa.FunctionalTests.Support;
using NUnit.Framework;
using TechTalk.SpecFlow;
using TestStack.White.UIItems;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.Utility;
// Implicit usage of these namespaces which are required by the underlying white library
using TestStack.White.WindowsAPI;
using TestStack.White.UIItems.ListBoxItems;

namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class LocationSteps : TechTalk.SpecFlow.Steps
    {
        [When(@"I click the ""(.*)"" toolbar checkbox")]
        public void WhenIClickTheToolbarCheckbox(string checkboxName)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            CheckBox checkBox;
            switch (checkboxName)
            {
                case "ReaderVisibilityToggle":
                    checkBox = app.Main.ToggleReaderVisibilityCheckbox;
                    break;
                case "MaximizeWindowToggle":
                    checkBox = app.Main.ToggleMaximumWindowCheckbox;
                    break;
                case "RestoreWindowToggle":
                    checkBox = app.Main.ToggleRestoreWindowCheckbox;
                    break;
                default:
                    throw new ArgumentException($"'{checkboxName}' Unknown Checkbox");
            }

            // The click is retried while it fails, up to the default retry time.
            Retry.For(() => checkBox.Click(), Constants.RetryDefaultTimeSpan);
        }

        [Then(@"The reader is (.*) on the chart")]
        public void ReaderOnChartIs(bool expectedValue)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var cartesianChart = app.Main.LocationChart;

            // The visibility check is retried with the expected value, and its result is then
            // compared with that value.
            Assert.AreEqual(Retry.For(() => cartesianChart.CheckReaderVisibility(expectedValue), Constants.RetryDefaultTimeSpan), expectedValue);
        }

        [Then(@"The restore button is (.*) on the screen")]
        public void RestoreButtonOnScreen(bool expectedValue)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // Visibility is read once, with no retry.
            Assert.AreEqual(app.Main.ToggleRestoreWindowCheckbox.Visible, expectedValue);
        }

        [StepArgumentTransformation("(visible|not visible)")]
        public bool VisibleToBool(string value)
        {
            // "visible" gives true; "not visible" gives false.
            return value.Equals("visible");
        }
    }
}
