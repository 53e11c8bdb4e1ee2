/*
 * Steps that set inventory view options on the main window: picking an inventory mode radio button
 * by its label, and switching two named toggle settings on or off.
 */
using System;
using BrasaZa.FunctionalTests.Support;
using Impinj.LabManager;
using System.Windows.Automation;
using TechTalk.SpecFlow;

namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class InventoryConfigurationSteps
    {
        [Given(@"I switch inventory to ""(.*)"" mode")]
        [When(@"I switch inventory to ""(.*)"" mode")]
        public void WhenISwitchInventoryToMode(string inventoryMode)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.RadioButtonByText(inventoryMode).Select();
        }
        
        [When(@"I (toggle|untoggle) ""(.*)""")]
        public void WhenIToggleUnToggle(string toggleUntoggle, string setting)
        {
            // Only the exact word "toggle" maps to On; "untoggle" maps to Off.
            var toggleState = toggleUntoggle == "toggle" ? ToggleState.On : ToggleState.Off;
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            switch (setting)
            {
                case "Flip rows and columns":
                    app.Main.FlipRowsAndColumns.State = toggleState;
                    break;
                case "Show totals row":
                    app.Main.ShowTotalsRow.State = toggleState;
                    break;
                default:
                    // Any setting text other than the two listed fails the step with this
                    // exception.
                    throw new ArgumentException("Invalid setting.", nameof(setting));
            }
        }
    }
}
