/*
 * Steps that change GPI trigger settings, with one row of the app's GPI list per input. Each step
 * turns the 1-based GPI number from the step text into a row index, then finds the control inside
 * that row by an automation id built from the step wording.
 */
using TechTalk.SpecFlow;
using BrasaZa.FunctionalTests.Support;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.Utility;
using Impinj.LabManager;
using System.Windows.Automation;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems;

namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class GpiSteps
    {
        [When(@"I Enable GPI (.*) for (.*)")]
        public void WhenIEnableGPIFor(int gpi, string trigger)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            var gpiIndex = gpi - 1;
            // The trigger word names the control; "Start" gives "StartRadioButton".
            var radioButtonName = trigger + "RadioButton";

            // The radio button is selected by setting its state, not by clicking it.
            app.Main.GpiList.Rows[gpiIndex].Get<RadioButton>(SearchCriteria.ByAutomationId(radioButtonName)).IsSelected = true;
        }

        [When(@"I set GPI (\d+) start level to (High|Low)")]
        public void WhenISetGPIStartLevelToHigh(int gpi, string level)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var gpiIndex = gpi - 1;
            var startLevelComboName = "StartLevelCombo";

            // Selects the combo entry whose text is the captured "High" or "Low".
            app.Main.GpiList.Rows[gpiIndex].Get<ComboBox>(SearchCriteria.ByAutomationId(startLevelComboName)).Select(level);
        }

        [When(@"I set GPI (\d+) stop level to level (High|Low)")]
        public void WhenISetGPIStopLevelToLevelHigh(int gpi, string level)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var gpiIndex = gpi - 1;
            var stopLevelComboName = "StopLevelCombo";

            app.Main.GpiList.Rows[gpiIndex].Get<ComboBox>(SearchCriteria.ByAutomationId(stopLevelComboName)).Select(level);
        }

        [When(@"I check GPI (\d+) for (Start|Stop)")]
        public void WhenICheckGPIForStart(int gpi, string trigger)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var gpiIndex = gpi - 1;
            var checkBoxName = trigger + "TriggerCheckbox";

            // Click flips the box, so running this step twice on the same row unchecks it again.
            app.Main.GpiList.Rows[gpiIndex].Get<TestStack.White.UIItems.CheckBox>(SearchCriteria.ByAutomationId(checkBoxName)).Click();
        }
    }
}
