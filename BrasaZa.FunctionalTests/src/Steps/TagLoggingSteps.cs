/*
 * SpecFlow steps that set the app's tag logging options through UI automation: the two logging
 * toggles, the file prefix and the output folder. The folder comes from the "TagLogsPath" or
 * "InvalidTagLogsPath" entry in ScenarioContext and is entered through the app's directory dialog.
 */
using System.IO;
using System.Windows.Automation;
using BrasaZa.FunctionalTests.Support;
using TechTalk.SpecFlow;

namespace BrasaZa.FunctionalTests.Steps
{
  [Binding]
  public sealed class TagLoggingSteps
  {
    [When("the Tag Logging toggle button is (enabled|disabled)")]
    public void WhenTheTagLoggingToggleButtonForIsDisabled(string enabledDisabled)
    {
      // The step regex allows only "enabled" or "disabled", so any text other than "enabled" maps
      // to Off.
      var state = enabledDisabled == "enabled" ? ToggleState.On : ToggleState.Off;
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
      app.Main.TagLogging.State = state;
    }

    [When("the Unique Tag Logging toggle button is (enabled|disabled)")]
    public void WhenTheUniqueTagLoggingToggleButtonForIsDisabled(string enabledDisabled)
    {
      var state = enabledDisabled == "enabled" ? ToggleState.On : ToggleState.Off;
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
      app.Main.UniqueTagLogging.State = state;
    }

    [When("the Tag logging path is set")]
    public void WhenTheTagLoggingPathIsSet()
    {
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
      var tempPath = ScenarioContext.Current.Get<string>("TagLogsPath");

      // Browse opens the directory dialog, the path is typed into its folder box and SelectFolder
      // confirms it.
      app.Main.TagLoggingBrowse.Click();
      app.OpenDirectoryDialog.FolderPaths.Text = tempPath;
      app.OpenDirectoryDialog.SelectFolder.Click();
    }

    [When("the Tag logging path is set to a nonexistent directory")]
    public void WhenTheTagLoggingPathIsSetToANonexistentDirectory()
    {
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
      var tempPath = ScenarioContext.Current.Get<string>("InvalidTagLogsPath");

      // The folder is created so the dialog can select it, then deleted afterwards so the app
      // holds a path that no longer exists.
      Directory.CreateDirectory(tempPath);

      app.Main.TagLoggingBrowse.Click();
      app.OpenDirectoryDialog.FolderPaths.Text = tempPath;
      app.OpenDirectoryDialog.SelectFolder.Click();

      Directory.Delete(tempPath);
    }

    [When("the Prefix is \"(.*)\"")]
    public void WhenThePrefixIs(string prefix)
    {
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
      // The (.*) capture allows an empty prefix.
      app.Main.TagLoggingPrefix.Text = prefix;
    }
  }
}
