/*
 * Defines SpecFlow steps that drive the Regulatory Testing tab through TestStack.White UI
 * automation and then check its controls. The steps share no fields, and all state passes through
 * the scenario context. Each step reads the application object stored there under "Application".
 * The credentials step also reads a fixture stored under "CurrentFixture". A scenario selects the
 * tab, enters engineering credentials, waits for the continuous-test group box to become enabled,
 * and then asserts visibility, combobox option counts or selected items.
 */
using BrasaZa.FunctionalTests.Support;
using NUnit.Framework;
using System;
using TechTalk.SpecFlow;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.Utility;

namespace BrasaZa.FunctionalTests.Steps
{
   /// <summary>
   /// The Binding attribute lets SpecFlow find these step methods and match their patterns against
   /// feature file text.
   /// </summary>
   [Binding]
   public sealed class RegulatorySteps
   {
      [Given(@"I select the Regulatory Testing tab")]
      [When(@"I select the Regulatory Testing tab")]
      public void WhenISelectTheRegulatoryTestingTab()
      {
         var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
         // Retry.For repeats the click within the default timeout, so a tab that is still loading
         // does not fail the step at once.
         Retry.For(() => brasaZaApp.Main.RegulatoryTestingTab.Click(), Constants.RetryDefaultTimeSpan);
      }

      [Given(@"I enter the Engineering Mode Credentials")]
      [When(@"I enter the Engineering Mode Credentials")]
      public void WhenIEnterTheEngineeringModeCredentials()
      {
         var brasaZa = ScenarioContext.Current.Get<BrasaZaApp>("Application");
         var currentFixture = ScenarioContext.Current.Get<Impinj.LabManager.ILlamaFixture>("CurrentFixture");
         // The engineering code is derived from the serial number of the current fixture's reader,
         // so it matches the connected reader.
         string code = HelperMethods.GenerateEngCode(currentFixture.Reader.SerialNumber);
         brasaZa.Main.UsernameTextBox.Text = "root";
         brasaZa.Main.PasswordTextBox.Text = "PASSWORD_PLACEHOLDER";
         brasaZa.Main.EngineeringCodeTextBox.Text = code;
      }

      [Given(@"I wait for Engineering Mode to enable")]
      public void GivenIWaitForEngineeringModeToEnable()
      {
         var brasaZa = ScenarioContext.Current.Get<BrasaZaApp>("Application");
         // Polls the group box's Enabled state for up to 15 seconds.
         Retry.For(() => brasaZa.Main.TestContinuousGroupBox.Enabled, TimeSpan.FromSeconds(15));
      }

      [Then(@"the regulatory configuration controls will be (shown|hidden)")]
      public void ThenIWillSeeTheRegulatoryConfigurationControls(string hiddenShown)
      {
         // The regex allows only "shown" or "hidden", so "shown" gives true and "hidden" gives
         // false.
         bool shown = (hiddenShown == "shown");
         var brasaZa = ScenarioContext.Current.Get<BrasaZaApp>("Application");
         Assert.That(brasaZa.Main.TestContinuousGroupBox.Visible, Is.EqualTo(shown));
      }

      [Then(@"the regulatory not supported message will be (shown|hidden)")]
      public void ThenIWillSeeARegulatoryNotSupportedMessage(string hiddenShown)
      {
         bool shown = (hiddenShown == "shown");
         var brasaZa = ScenarioContext.Current.Get<BrasaZaApp>("Application");
         Assert.That(brasaZa.Main.RegulatoryNotSupportedMessage.Visible, Is.EqualTo(shown));
      }

      [Then(@"the ""(.*)"" combobox will have (.*) options")]
      public void ThenTheComboboxWillHaveOptions(string comboBoxName, int numOptions)
      {
         var brasaZa = ScenarioContext.Current.Get<BrasaZaApp>("Application");
         ComboBox comboBox = null;
         // Maps the name in the feature text to one of four comboboxes; any other name leaves
         // comboBox null.
         if (comboBoxName == "antenna port")
         {
            comboBox = brasaZa.Main.AntennasCombobox;
         }
         else if (comboBoxName == "transmit power")
         {
            comboBox = brasaZa.Main.TxPowerCombobox;
         }
         else if (comboBoxName == "emit type")
         {
            comboBox = brasaZa.Main.EmitModeCombobox;
         }
         else if (comboBoxName == "transmit channel")
         {
            comboBox = brasaZa.Main.TxChannelCombobox;
         }

         // With an unknown name nothing is asserted and the step passes.
         if (comboBox != null)
         {
            // SpecFlow converts the captured count text to an int, so "5" checks for exactly five
            // items.
            Assert.That(comboBox.Items.Count, Is.EqualTo(numOptions));
         }
      }

      [Then(@"the ""(.*)"" selected will be ""(.*)""")]
      public void ThenTheSelectedWillBe(string comboBoxName, string selectedItemText)
      {
         var brasaZa = ScenarioContext.Current.Get<BrasaZaApp>("Application");
         ComboBox comboBox = null;
         if (comboBoxName == "antenna port")
         {
            comboBox = brasaZa.Main.AntennasCombobox;
         }
         else if (comboBoxName == "transmit power")
         {
            comboBox = brasaZa.Main.TxPowerCombobox;
         }
         else if (comboBoxName == "emit type")
         {
            comboBox = brasaZa.Main.EmitModeCombobox;
         }
         else if (comboBoxName == "transmit channel")
         {
            comboBox = brasaZa.Main.TxChannelCombobox;
         }

         if (comboBox != null)
         {
            // Compares the displayed text of the selected item exactly, so case and spacing must
            // match the feature text.
            Assert.That(comboBox.SelectedItemText, Is.EqualTo(selectedItemText));
         }
      }
   }
}
