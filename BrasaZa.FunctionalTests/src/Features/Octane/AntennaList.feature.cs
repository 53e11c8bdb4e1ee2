#pragma warning disable
namespace BrasaZa.FunctionalTests.Features.Octane
{
    using TechTalk.SpecFlow;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TechTalk.SpecFlow", "2.4.0.0")]
    [NUnit.Framework.TestFixtureAttribute()]
    [NUnit.Framework.DescriptionAttribute("Antenna List")]
    public class AntennaListFeature
    {
        
        private TechTalk.SpecFlow.ITestRunner testRunner;
        
        [NUnit.Framework.OneTimeSetUpAttribute()]
        public virtual void FeatureSetup()
        {
            testRunner = TechTalk.SpecFlow.TestRunnerManager.GetTestRunner();
            TechTalk.SpecFlow.FeatureInfo featureInfo = new TechTalk.SpecFlow.FeatureInfo(new System.Globalization.CultureInfo("en-US"), "Features/Octane", "Antenna List", "    In order to select specific antennas and their order of read\r\n    As an BrasaZa" +
                    " user\r\n    I want to be able to specify antennas and their order of read", TechTalk.SpecFlow.ProgrammingLanguage.CSharp, ((string[])(null)));
            testRunner.OnFeatureStart(featureInfo);
        }
        
        [NUnit.Framework.OneTimeTearDownAttribute()]
        public virtual void FeatureTearDown()
        {
            testRunner.OnFeatureEnd();
            testRunner = null;
        }
        
        [NUnit.Framework.SetUpAttribute()]
        public virtual void TestInitialize()
        {
        }
        
        [NUnit.Framework.TearDownAttribute()]
        public virtual void ScenarioTearDown()
        {
            testRunner.OnScenarioEnd();
        }
        
        public virtual void ScenarioInitialize(TechTalk.SpecFlow.ScenarioInfo scenarioInfo)
        {
            testRunner.OnScenarioInitialize(scenarioInfo);
            testRunner.ScenarioContext.ScenarioContainer.RegisterInstanceAs<NUnit.Framework.TestContext>(NUnit.Framework.TestContext.CurrentContext);
        }
        
        public virtual void ScenarioStart()
        {
            testRunner.OnScenarioStart();
        }
        
        public virtual void ScenarioCleanup()
        {
            testRunner.CollectScenarioErrors();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The antenna list is populated for the config")]
        [NUnit.Framework.IgnoreAttribute("Ignored scenario")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R420")]
        [NUnit.Framework.CategoryAttribute("tagemulator")]
        public virtual void TheAntennaListIsPopulatedForTheConfig()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R420",
                    "tagemulator",
                    "ignore"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The antenna list is populated for the config", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 8
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 9
 testRunner.Given("I check out a \"speedway\" \"R420\" with devices \"tagemulator\" reader from the CI l" +
                    "ab", null, null, "Given ");
#line hidden
#line 10
 testRunner.And("I add a reader with the hostname of the checked out machine", null, null, "And ");
#line hidden
#line 11
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 12
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 13
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 14
 testRunner.And("enter \"Spock\" as the new configuration name", null, null, "And ");
#line hidden
#line 15
 testRunner.Then("the antenna list is \"1, 2, 3, 4\"", null, null, "Then ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The antenna list can be specified")]
        [NUnit.Framework.IgnoreAttribute("Ignored scenario")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R700")]
        [NUnit.Framework.CategoryAttribute("USA")]
        public virtual void TheAntennaListCanBeSpecified()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R700",
                    "USA",
                    "ignore"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The antenna list can be specified", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 19
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 20
 testRunner.Given("I check out a \"speedway\" \"R700\" with region \"USA\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 21
 testRunner.And("I add a reader with the hostname of the checked out machine", null, null, "And ");
#line hidden
#line 22
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 23
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 24
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 25
 testRunner.And("enter \"Spock\" as the new configuration name", null, null, "And ");
#line hidden
#line 26
 testRunner.When("I specify the following antennas \"4, 1, 2, 3\"", null, null, "When ");
#line hidden
#line 27
 testRunner.Then("the Save button is enabled", null, null, "Then ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("A sub list of antennas can be specified")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R420")]
        public virtual void ASubListOfAntennasCanBeSpecified()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R420"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("A sub list of antennas can be specified", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 31
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 32
 testRunner.Given("I check out a \"speedway\" \"R420\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 33
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 34
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 35
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 36
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 37
 testRunner.And("enter \"Spock\" as the new configuration name", null, null, "And ");
#line hidden
#line 38
 testRunner.When("I specify the following antennas \"2, 3\"", null, null, "When ");
#line hidden
#line 39
 testRunner.Then("the Save button is enabled", null, null, "Then ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The antenna list can be cleared")]
        [NUnit.Framework.IgnoreAttribute("Ignored scenario")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R700")]
        [NUnit.Framework.CategoryAttribute("USA")]
        public virtual void TheAntennaListCanBeCleared()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R700",
                    "USA",
                    "ignore"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The antenna list can be cleared", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 43
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 44
 testRunner.Given("I check out a \"speedway\" \"R700\" with region \"USA\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 45
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 46
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 47
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 48
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 49
 testRunner.And("enter \"Spock\" as the new configuration name", null, null, "And ");
#line hidden
#line 50
 testRunner.When("I click the clear button", null, null, "When ");
#line hidden
#line 51
 testRunner.Then("the antenna list is empty", null, null, "Then ");
#line hidden
#line 52
 testRunner.And("the Save button is disabled", null, null, "And ");
#line hidden
#line 53
 testRunner.And("the antenna tool tip says \"At least one antenna must be selected.\"", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("All the antennas can be selected")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R420")]
        public virtual void AllTheAntennasCanBeSelected()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R420"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("All the antennas can be selected", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 57
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 58
 testRunner.Given("I check out a \"speedway\" \"R420\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 59
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 60
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 61
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 62
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 63
 testRunner.And("enter \"Spock\" as the new configuration name", null, null, "And ");
#line hidden
#line 64
 testRunner.And("I specify the following antennas \"1\"", null, null, "And ");
#line hidden
#line 65
 testRunner.When("I click the all button", null, null, "When ");
#line hidden
#line 66
 testRunner.Then("the antenna list is \"1, 2, 3, 4\"", null, null, "Then ");
#line hidden
#line 67
 testRunner.And("the Save button is enabled", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("Only a set of positive integers within the range of the available antennas ca" +
            "n be defined.")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R420")]
        [NUnit.Framework.TestCaseAttribute("1, 2.2, 3, 4", "Only a comma separated list of positive integers are allowed.", null)]
        [NUnit.Framework.TestCaseAttribute("1, a, 3, 4", "Only a comma separated list of positive integers are allowed.", null)]
        [NUnit.Framework.TestCaseAttribute("1, -2, 3, 4", "Only a comma separated list of positive integers are allowed.", null)]
        [NUnit.Framework.TestCaseAttribute("1, 3, 3, 4", "Duplicate antenna numbers are not allowed.", null)]
        [NUnit.Framework.TestCaseAttribute("1, 2, 3, 5", "Antenna numbers may only be valid for the reader. 1 - 4", null)]
        public virtual void OnlyASetOfPositiveIntegersWithinTheRangeOfTheAvailableAntennasCanBeDefined_(string input, string validationError, string[] exampleTags)
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R420"};
            if ((exampleTags != null))
            {
                tagsOfScenario = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(tagsOfScenario, exampleTags));
            }
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("Only a set of positive integers within the range of the available antennas can" +
                    " be defined.", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 71
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 72
 testRunner.Given("I check out a \"speedway\" \"R420\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 73
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 74
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 75
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 76
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 77
 testRunner.And("enter \"Spock\" as the new configuration name", null, null, "And ");
#line hidden
#line 78
 testRunner.When(string.Format("I specify the following antennas \"{0}\"", input), null, null, "When ");
#line hidden
#line 79
 testRunner.Then(string.Format("the antenna tool tip says \"{0}\"", validationError), null, null, "Then ");
#line hidden
#line 80
 testRunner.And("the Save button is disabled", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The Optimize and Select buttons are missing for R120")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R120")]
        public virtual void TheOptimizeAndSelectButtonsAreMissingForR120()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R120"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The Optimize and Select buttons are missing for R120", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 86
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 87
 testRunner.Given("I check out a \"speedway\" \"R120\" with devices \"tagemulator\" reader from the CI l" +
                    "ab", null, null, "Given ");
#line hidden
#line 88
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 89
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 90
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 91
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 92
 testRunner.When("enter \"Spock\" as the new configuration name", null, null, "When ");
#line hidden
#line 93
 testRunner.Then("the Optimize button is missing", null, null, "Then ");
#line hidden
#line 94
 testRunner.And("the Select button is missing", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The Optimize and Select buttons are missing for R220")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R220")]
        public virtual void TheOptimizeAndSelectButtonsAreMissingForR220()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R220"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The Optimize and Select buttons are missing for R220", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 98
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 99
 testRunner.Given("I check out a \"speedway\" \"R220\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 100
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 101
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 102
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 103
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 104
 testRunner.When("enter \"Spock\" as the new configuration name", null, null, "When ");
#line hidden
#line 105
 testRunner.Then("the Optimize button is missing", null, null, "Then ");
#line hidden
#line 106
 testRunner.And("the Select button is missing", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The Optimize and Select buttons are missing for R420")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R420")]
        public virtual void TheOptimizeAndSelectButtonsAreMissingForR420()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R420"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The Optimize and Select buttons are missing for R420", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 110
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 111
 testRunner.Given("I check out a \"speedway\" \"R420\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 112
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 113
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 114
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 115
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 116
 testRunner.When("enter \"Spock\" as the new configuration name", null, null, "When ");
#line hidden
#line 117
 testRunner.Then("the Optimize button is missing", null, null, "Then ");
#line hidden
#line 118
 testRunner.And("the Select button is missing", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The Optimize and Select buttons are missing for R640")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R640")]
        public virtual void TheOptimizeAndSelectButtonsAreMissingForR640()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R640"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The Optimize and Select buttons are missing for R640", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 122
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 123
 testRunner.Given("I check out a \"speedway\" \"R640\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 124
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 125
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 126
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 127
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 128
 testRunner.When("enter \"Spock\" as the new configuration name", null, null, "When ");
#line hidden
#line 129
 testRunner.Then("the Optimize button is missing", null, null, "Then ");
#line hidden
#line 130
 testRunner.And("the Select button is missing", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The Optimize button is missing and Select button is visible for R660")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R660")]
        public virtual void TheOptimizeButtonIsMissingAndSelectButtonIsVisibleForR660()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R660"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The Optimize button is missing and Select button is visible for R660", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 134
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 135
 testRunner.Given("I check out a \"speedway\" \"R660\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 136
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 137
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 138
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 139
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 140
 testRunner.When("enter \"Spock\" as the new configuration name", null, null, "When ");
#line hidden
#line 141
 testRunner.Then("the Optimize button is missing", null, null, "Then ");
#line hidden
#line 142
 testRunner.And("the Select button is visible", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The Optimize and Select buttons are visible for R680")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R680")]
        public virtual void TheOptimizeAndSelectButtonsAreVisibleForR680()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R680"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The Optimize and Select buttons are visible for R680", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 146
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 147
 testRunner.Given("I check out a \"speedway\" \"R680\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 148
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 149
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 150
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 151
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 152
 testRunner.When("enter \"Spock\" as the new configuration name", null, null, "When ");
#line hidden
#line 153
 testRunner.Then("the Optimize button is visible", null, null, "Then ");
#line hidden
#line 154
 testRunner.And("the Select button is visible", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
        
        [NUnit.Framework.TestAttribute()]
        [NUnit.Framework.DescriptionAttribute("The optimized list of antennas for an XArray can be used")]
        [NUnit.Framework.CategoryAttribute("octane")]
        [NUnit.Framework.CategoryAttribute("R680")]
        public virtual void TheOptimizedListOfAntennasForAnXArrayCanBeUsed()
        {
            string[] tagsOfScenario = new string[] {
                    "octane",
                    "R680"};
            TechTalk.SpecFlow.ScenarioInfo scenarioInfo = new TechTalk.SpecFlow.ScenarioInfo("The optimized list of antennas for an XArray can be used", null, tagsOfScenario, new System.Collections.Specialized.OrderedDictionary());
#line 158
this.ScenarioInitialize(scenarioInfo);
#line hidden
            this.ScenarioStart();
#line 159
 testRunner.Given("I check out a \"speedway\" \"R680\" reader from the CI lab", null, null, "Given ");
#line hidden
#line 160
 testRunner.When("I add a reader with the hostname of the checked out machine", null, null, "When ");
#line hidden
#line 161
 testRunner.And("I select the 1st reader", null, null, "And ");
#line hidden
#line 162
 testRunner.And("I select the Inventory tab", null, null, "And ");
#line hidden
#line 163
 testRunner.And("I click the Copy button", null, null, "And ");
#line hidden
#line 164
 testRunner.And("enter \"Spock\" as the new configuration name", null, null, "And ");
#line hidden
#line 165
 testRunner.When("I click the optimize button", null, null, "When ");
#line hidden
#line 166
 testRunner.Then("the antenna list is \"45, 16, 35, 6, 41, 28, 47, 18, 29, 8, 43, 22, 4, 49, 20, 31, " +
                    "10, 37, 24, 51, 14, 33, 12, 39, 26, 2, 13, 32, 11, 38, 25, 52, 15, 34, 5, 40, 2" +
                    "7, 46, 1, 17, 36, 7, 42, 21, 48, 19, 30, 9, 44, 23, 50, 3\"", null, null, "Then ");
#line hidden
#line 167
 testRunner.And("the Save button is enabled", null, null, "And ");
#line hidden
            this.ScenarioCleanup();
        }
    }
}
#pragma warning restore
