/*
 * Step bindings for restarting the app, fixed waits and context menus of the inventory tag report
 * list. Each step reads the app from the scenario context under "Application". The menu steps
 * right-click a header column or a row, then choose a popup item by its text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.FunctionalTests.Support;
using TechTalk.SpecFlow;

namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class ApplicationControl
    {
        /// <summary>
        /// The same text binds as both a Given and a When step. The step pauses 1 s before closing
        /// and 5 s after starting, and later steps get no other wait for the restarted window.
        /// </summary>
        [Given("I restart BrasaZa")]
        [When("I restart BrasaZa")]
        public async Task WhenRestartBrasaZa()
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            await Task.Delay(TimeSpan.FromSeconds(1));
            app.Close();
            app.Start();
            await Task.Delay(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Returning the delay task lets SpecFlow await it, so "wait 3 seconds" holds the scenario
        /// for 3 s.
        /// </summary>
        [When(@"wait (\d+) seconds")]
        public Task WhenWaitSeconds(int waitTime)
        {
            return Task.Delay(TimeSpan.FromSeconds(waitTime));
        }

        [When(@"I click on ""([^""]+)"" in the tag report list context menu")]
        public void WhenIClickOnInTheTagReportListContextMenu(string columnName)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            app.Main.InventoryTagReportsList.Header.Columns.First().RightClick();
            app.Main.PopUpMenu.Item(columnName).Click();
        }

        [When(@"I click on ""([^""]+)"" in the EPC's context menu")]
        public void WhenIClickOnInTheEpcContextMenu(string contextMenuOption)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            app.Main.InventoryTagReportsList.Rows.First().RightClick();
            app.Main.PopUpMenu.Item(contextMenuOption).Click();
        }

        /// <summary>
        /// SingleOrDefault yields null when no row's EPC cell text equals the argument exactly, and
        /// RightClick then fails. Two matching rows make SingleOrDefault throw.
        /// </summary>
        [When(@"I click on ""([^""]+)"" in the EPC's context menu with EPC '(.*)'")]
        public void WhenIClickOnInTheEpcContextMenuWithGivenEPC(string contextMenuOption, string epc)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
           
            app.Main.InventoryTagReportsList.Rows.SingleOrDefault(r => r.Cells["EPC"].Text.Equals(epc)).RightClick();
            app.Main.PopUpMenu.Item(contextMenuOption).Click();
        }
        
        /// <summary>
        /// This step only opens the menu from the first header column and leaves it open for a
        /// later step to use.
        /// </summary>
        [When("I open the context menu on the tag report list")]
        public void WhenIOpenTheContextMenuOnTheTagReportList()
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.InventoryTagReportsList.Header.Columns.First().RightClick();
        }
    }
}
