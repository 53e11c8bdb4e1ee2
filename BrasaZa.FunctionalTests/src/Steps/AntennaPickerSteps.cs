/*
 * Step bindings that click antenna-picker buttons in the running app. The All button and the
 * center buttons are reached through named properties of the main window, while numbered Sector or
 * Ring buttons are found by automation id. Each step fetches the app object stored in the scenario
 * context under the key "Application", so that object must be present before any of these steps
 * runs.
 */
using System;
using BrasaZa.FunctionalTests.Support;
using TechTalk.SpecFlow;
using TestStack.White.UIItems;
using TestStack.White.UIItems.Finders;

namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class AntennaPickerSteps
    {
        [When("I click the button for All")]
        public void WhenIClickTheButtonForAll()
        {
            ScenarioContext.Current.Get<BrasaZaApp>("Application").Main.AllButton.Click();
        }

        /// <summary>
        /// The regex admits only Sector or Ring followed by digits, so "Ring 3" yields automation
        /// id "Ring3". The default branch can only be reached by calling the method directly.
        /// </summary>
        [When(@"I click the button for (Sector|Ring) (\d+)")]
        public void WhenIClickTheButtonForSectorOrRingOr(string sectorRingAll, int id)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Button button;

            switch (sectorRingAll)
            {
                case "Sector":
                    button = app.ThisWindow.Get<Button>(SearchCriteria.ByAutomationId($"Sector{id}"));
                    break;
                case "Ring":
                    button = app.ThisWindow.Get<Button>(SearchCriteria.ByAutomationId($"Ring{id}"));
                    break;
                default:
                    throw new ArgumentException("Unknown parameter", nameof(sectorRingAll));
            }

            button.Click();
        }

        /// <summary>
        /// Center resolves to the main window's Sector1Button or Ring1Button properties rather than
        /// to an automation-id search.
        /// </summary>
        [When("I click the button for Center (Sector|Ring)")]
        public void WhenIClickTheButtonForCenterSectorOrCenterRing(string sectorRingAll)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Button button;

            switch (sectorRingAll)
            {
                case "Sector":
                    button = app.Main.Sector1Button;
                    break;
                case "Ring":
                    button = app.Main.Ring1Button;
                    break;
                default:
                    throw new ArgumentException("Unknown parameter", nameof(sectorRingAll));
            }

            button.Click();
        }
    }
}
