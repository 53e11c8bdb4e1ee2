/*
 * SpecFlow step bindings that drive the app's data source list through TestStack.White: adding
 * sources in the add dialog, selecting, toggling, hovering and deleting them. Every step reads the
 * app object stored under "Application" in the scenario context, so the before-scenario hook must
 * have set it first. Positions in the step text are 1-based and are turned into list indexes. The
 * delete step also trims the shared "AddedDataSources" fixture list so it matches what the list
 * still shows.
 */
using System;
using System.Linq;
using BrasaZa.FunctionalTests.Support;
using Impinj.LabManager;
using NUnit.Framework;
using TechTalk.SpecFlow;
using System.Collections.Generic;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.Utility;
using TestStack.White.UIItems;


namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class DataSourceSettingsSteps
    {
        [When(@"I hover on the data source of the checked out reader")]
        public void WhenIHoverOnTheDataSourceOfTheCheckedOutReader()
        {
            var llamaFixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            ListItem dataSourceItem = null;
            // First throws while no item's display label equals the checked-out reader's hostname,
            // so Retry keeps polling until that entry appears or the default timeout passes.
            Retry.For(() => dataSourceItem = brasaZaApp.Main.DataSourcesMenu.Items.First(ds => ds.Get<WPFLabel>(SearchCriteria.ByAutomationId("DataSourceDisplayName")).Name.Equals(llamaFixture.Reader.Hostname)), Constants.RetryDefaultTimeSpan);

            // Moving the pointer onto the item's clickable point, without clicking, is what
            // produces the hover.
            brasaZaApp.ThisWindow.Mouse.Location = dataSourceItem.ClickablePoint;

        }

        [When(@"I add a data source with a hostname of ""([^""]+)""")]
        public void WhenIAddADataSource(string hostname)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            app.Main.AddDataSourceButton.Click();
            app.Main.HostnameTextBox.Text = hostname;
            app.Main.AddDataSourceOkButton.Click();
        }

        [When(@"I add a new data source with a hostname of ""([^""]+)"" and a nickname of ""([^""]+)""")]
        public void WhenIAddADataSourceWithNickname(string hostname, string nickname)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            app.Main.AddDataSourceButton.Click();
            app.Main.HostnameTextBox.Text = hostname;
            app.Main.NicknameTextBox.Text = nickname;
            app.Main.AddDataSourceOkButton.Click();
        }

        [When(@"I add a data source and type ""(.*)"" for the hostname")]
        public void WhenIAddADataSourceAndTypeForTheHostname(string hostname)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            app.Main.AddDataSourceButton.Click();
            // OK is not pressed, so the add dialog stays open with the typed hostname for the
            // steps that follow.
            app.Main.HostnameTextBox.Text = hostname;
        }

        [When(@"I add ""([^""]+)"" unique data sources")]
        public void WhenIAddManyDataSources(int numberOfDataSources)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // Each pass opens the dialog and submits a fresh GUID as the hostname, so every added
            // entry differs; a count of 0 adds nothing.
            for (int i = 0; i < numberOfDataSources; i++)
            {
                app.Main.AddDataSourceButton.Click();
                app.Main.HostnameTextBox.Text = Guid.NewGuid().ToString();
                app.Main.AddDataSourceOkButton.Click();
            }
        }

        [When(@"I press the delete key on the data source list")]
        public void WhenIPressDeleteOnTheDataSourceList()
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            app.Main.DataSourcesMenu.KeyIn(TestStack.White.WindowsAPI.KeyboardInput.SpecialKeys.DELETE);
            var addedDataSources = ScenarioContext.Current.Get<List<ILlamaFixture>>("AddedDataSources");

            // The projection is deferred, so each Contains call below re-reads the display labels
            // of the items left after the key press.
            var readerHostnames = app.Main.DataSourcesMenu.Items.Select(i => i.Get<WPFLabel>(SearchCriteria.ByAutomationId("DataSourceDisplayName")).Name);
            // Fixtures whose hostname no longer appears in the list are dropped; with added hosts
            // A and B and only B still listed, A is removed.
            addedDataSources.RemoveAll(fixture => !readerHostnames.Contains(fixture.Reader.Hostname));
        }

        [Given(@"I select the (\d+).* reader")]
        [When(@"I select the (\d+).* reader")]
        public void WhenISelectTheStReader(int readerPosition)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // The step text "2nd" gives readerPosition 2 and item index 1; the double-click is
            // retried while it fails, up to the default timeout.
            Retry.For(() => app.Main.DataSourcesMenu.Items[readerPosition - 1].DoubleClick(), Constants.RetryDefaultTimeSpan);
        }

        [When(@"I toggle the (.*)\w{2} data source")]
        public void WhenIToggleTheNthDataSource(int readerIndex)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // The greedy group leaves the last two word characters for the suffix, so "3rd" yields
            // 3 and index 2; the item's Switch button is then clicked under retry.
            Retry.For(() => app.Main.DataSourcesMenu.Items[readerIndex - 1]
                .Get<Button>(SearchCriteria.ByAutomationId("Switch")).Click(), Constants.RetryDefaultTimeSpan);
        }
    }
}
