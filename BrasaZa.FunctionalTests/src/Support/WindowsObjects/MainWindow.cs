/*
 * Maps the main application window's controls to typed properties for functional tests. Each
 * property is an expression-bodied getter that calls a lookup helper inherited from WindowObject,
 * passing an id string, a caption, SearchCriteria, or a view name with an index. Nothing is
 * cached, so a control has to be on screen at the moment its property is read. Each ToolTipError
 * property hands another property's control to ToolTipErrorString, so reading it first performs
 * that control's lookup. A few lookups are narrowed to a container, such as a group box or the
 * first list item, before searching inside it.
 */
using System;
using System.Linq;
using System.Windows.Automation;
using TestStack.White.UIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.UIItems.MenuItems;
using TestStack.White.UIItems.TabItems;
using TestStack.White.UIItems.TreeItems;
using TestStack.White.UIItems.WindowItems;
using TestStack.White.UIItems.WPFUIItems;

namespace BrasaZa.FunctionalTests.Support.WindowsObjects
{
    /// <summary>
    /// Page object for the main application window; each property runs a fresh lookup on every
    /// read, so a stored control reference can go stale once the view changes.
    /// </summary>
    public class MainWindow : WindowObject
    {
        /// <summary>
        /// The window goes straight to the base class and nothing else is set up, so every lookup
        /// below depends on the Window handed in here.
        /// </summary>
        public MainWindow(Window window) : base(window)
        {
        }

        /// <summary>
        /// ErrorWindow and ErrorMessageBox both look for a modal window titled "Error"; which
        /// wrapper fits depends on whether the app shows its own dialog or a Win32 message box.
        /// </summary>
        public ErrorWindow ErrorWindow => new ErrorWindow(ModalWindow("Error"));
        /// <summary>
        /// Each read builds a new wrapper around a new modal lookup, so a wrapper taken before the
        /// dialog closes does not follow a dialog that opens later.
        /// </summary>
        public Win32MessageBox ErrorMessageBox => new Win32MessageBox(ModalWindow("Error"));

        /// <summary>
        /// No id or criteria is passed, so which popup menu comes back is decided entirely by the
        /// base PopupMenu helper.
        /// </summary>
        public PopUpMenu PopUpMenu => PopupMenu();
        /// <summary>
        /// Takes the first text box in search order, so adding a text box earlier in the window
        /// changes which control this returns.
        /// </summary>
        public TextBox MainTextBox => TextBox(0);

        /// <summary>
        /// These menus are White ListBox controls rather than menu items, so tests drive them with
        /// list selection calls.
        /// </summary>
        public ListBox SettingsMenu => ListBox("SettingsMenu");
        public ListBox ShowcasesMenu => ListBox("ShowcasesMenu");
        public ListBox DataSourcesMenu => ListBox("DataSourcesMenu");
        public ListBox TagsOfInterestMenu => ListBox("TagsOfInterestMenu");

        /// <summary>
        /// The property name and the id differ; only the id string "TagReportsListView" has to
        /// match the app.
        /// </summary>
        public ListView InventoryTagReportsList => ListView("TagReportsListView");

        /// <summary>
        /// This Button overload takes an explicit ByAutomationId criterion, unlike the plain string
        /// overload used for the caption-named buttons further down.
        /// </summary>
        public Button AddDataSourceButton => Button(SearchCriteria.ByAutomationId("AddDataSourceButton"));
        /// <summary>
        /// Both ids carry an "Input" prefix that the property names leave out.
        /// </summary>
        public TextBox HostnameTextBox => TextBox("InputHostnameTextBox");
        public TextBox NicknameTextBox => TextBox("InputNicknameTextBox");
        public Button AddDataSourceOkButton => Button(SearchCriteria.ByAutomationId("AddDataSourceOkButton"));
        public Button AddDataSourceCancelButton => Button(SearchCriteria.ByAutomationId("AddDataSourceCancelButton"));
        /// <summary>
        /// This is a plain ComboBox, while the profile and power selectors use WPFComboBox from the
        /// WpfComboBox helper. The two types expose different White APIs, so changing one into the
        /// other breaks its callers.
        /// </summary>
        public ComboBox DataSourceKindComboBox => ComboBox("DataSourceKindComboBox");

        public Button StartStopButton => Button(SearchCriteria.ByAutomationId("StartStopButton"));
        /// <summary>
        /// Although the name says text block, the control is fetched and typed as a White Label, so
        /// its text is read through the Label API.
        /// </summary>
        public Label ElapsedTimeTextBlock => Label("ElapsedTimeTextBlock");

        /// <summary>
        /// Lookups by text follow the visible caption, so renaming a caption in the app breaks
        /// them, while lookups by automation id survive caption changes.
        /// </summary>
        public Button StartButton => Button("Start");
        public Button StopButton => Button("Stop");
        public Button ImportProfileButton => Button("Import");
        public Button ExportProfileButton => Button("Export");
        /// <summary>
        /// The config button is matched by automation id, while its neighbours Import and Export go
        /// through the string overload.
        /// </summary>
        public Button ConfigButton => Button(SearchCriteria.ByAutomationId("ConfigButton"));

        public WPFComboBox ProfileComboBox => WpfComboBox("ProfileComboBox");
        /// <summary>
        /// Two different controls are involved: "PowerComboBox" here is a WPFComboBox, while
        /// TxPowerCombobox further down looks up "TxPowerCombobox" as a ComboBox. The property
        /// names differ only in the case of one letter.
        /// </summary>
        public WPFComboBox TxPowerComboBox => WpfComboBox("PowerComboBox");

        public Button BrowseButton => Button("Select File...");
        /// <summary>
        /// OK, Save and Cancel are generic captions that several dialogs can carry, so the control
        /// returned depends on which view is showing when the property is read.
        /// </summary>
        public Button OkButton => Button("OK");
        public Button SaveButton => Button("Save");
        /// <summary>
        /// PART_ names are template part ids, so these buttons match whichever dialog using that
        /// template is open.
        /// </summary>
        public Button DialogAffirmativeButton => Button(SearchCriteria.ByAutomationId("PART_AffirmativeButton"));
        public Button DialogNegativeButton => Button(SearchCriteria.ByAutomationId("PART_NegativeButton"));
        public Button CancelButton => Button("Cancel");
        public TextBox MapPathTextBox => TextBox("MapPathText");

        /// <summary>
        /// The caption is supplied at call time and goes unchanged into SearchCriteria.ByText.
        /// There is no check in this method, so an empty or unknown caption just yields a failed
        /// lookup in White.
        /// </summary>
        public RadioButton RadioButtonByText(string text) => RadioButton(SearchCriteria.ByText(text));

        public Button CopyButton => Button("Copy");
        public Button DeleteButton => Button("Delete");
        public Button ResetButton => Button("Reset");
        public Button ReadButton => Button("Read");
        public Button WriteButton => Button("Write");
        /// <summary>
        /// This id starts with a lowercase letter, unlike its neighbours, and must be kept exactly
        /// as the app spells it.
        /// </summary>
        public TextBox ProfileTextBox => TextBox("profileTextBox");

        public WPFComboBox SearchMode => WpfComboBox("SearchModeComboBox");
        public WPFComboBox Session => WpfComboBox("SessionComboBox");
        public WPFComboBox RfMode => WpfComboBox("RfModeComboBox");
        public Label FrequencyChannelLabel => Label("FrequencyChannelLabel");
        public WPFComboBox FrequencyChannels => WpfComboBox("FrequencyConfigurationComboBox");

        /// <summary>
        /// Tabs are looked up by short strings. The property RegulatoryTestingTab uses just
        /// "Regulatory", so the string and not the property name has to match the app.
        /// </summary>
        public TabPage InventoryTab => TabPage("Inventory");
        public TabPage LocationTab => TabPage("Location");
        public TabPage DirectionTab => TabPage("Direction");
        public TabPage DiagnosticsTab => TabPage("Diagnostics");
        public TabPage RegulatoryTestingTab => TabPage("Regulatory");
        public TextBox AntennaList => TextBox("AntennaListTextBox");
        public TextBox DisabledAntennaList => TextBox("DisabledAntennasTextBox");
        public TextBox ComputeWindow => TextBox("ComputeWindowTextBox");
        public TextBox Height => TextBox("HeightTextBox");
        public TextBox XLocation => TextBox("XLocationTextBox");
        public TextBox YLocation => TextBox("YLocationTextBox");
        public TextBox Orientation => TextBox("OrientationTextBox");
        public CheckBox EnableLocationUpdateReport => CheckBox("EnableUpdateReportCheckbox");

        public Button AllButton => Button("All");
        public Button ClearButton => Button("Clear");
        public Button OptimizeButton => Button("Optimize");
        public Button SelectButton => Button("Select...");
        /// <summary>
        /// Reading this does two lookups in order: first the AntennaList text box, then its tooltip
        /// error text.
        /// </summary>
        public string AntennaListToolTipError => ToolTipErrorString(AntennaList);

        public WPFComboBox FilterMode => WpfComboBox("FilterModeComboBox");
        public TextBox Filter1 => TextBox("Filter1TextBox");
        /// <summary>
        /// Each filter text field has a matching ToolTipError property built the same way, while
        /// the memory bank and options combo boxes have none.
        /// </summary>
        public string Filter1ToolTipError => ToolTipErrorString(Filter1);
        public TextBox Filter1Length => TextBox("Filter1LengthTextBox");
        public string Filter1LengthToolTipError => ToolTipErrorString(Filter1Length);
        public TextBox Filter1Offset => TextBox("Filter1OffsetTextBox");
        public string Filter1OffsetToolTipError => ToolTipErrorString(Filter1Offset);
        public WPFComboBox Filter1MemoryBank => WpfComboBox("Filter1MemoryBankComboBox");
        public WPFComboBox Filter1Options => WpfComboBox("Filter1OptionsComboBox");
        public TextBox Filter2 => TextBox("Filter2TextBox");
        public string Filter2ToolTipError => ToolTipErrorString(Filter2);
        public TextBox Filter2Length => TextBox("Filter2LengthTextBox");
        public string Filter2LengthToolTipError => ToolTipErrorString(Filter2Length);
        public TextBox Filter2Offset => TextBox("Filter2OffsetTextBox");
        /// <summary>
        /// Sits among the filter fields, but its id is "MaxSensitivityCheckBox", with no "Rx" in
        /// it.
        /// </summary>
        public CheckBox MaxRxSensitivity => CheckBox("MaxSensitivityCheckBox");
        public string Filter2OffsetToolTipError => ToolTipErrorString(Filter2Offset);
        /// <summary>
        /// This passes a CheckBox that is declared near the end of the class. Across this class
        /// ToolTipErrorString receives text boxes, a check box and a label, so it is not limited to
        /// text boxes.
        /// </summary>
        public string DopplerCheckBoxToolTipError => ToolTipErrorString(DopplerFrequencyCheckBox);
        public WPFComboBox Filter2MemoryBank => WpfComboBox("Filter2MemoryBankComboBox");
        public WPFComboBox Filter2Options => WpfComboBox("Filter2OptionsComboBox");

        public ListBox SectorListBox => ListBox("SectorListBox");
        /// <summary>
        /// Reads the tooltip error from the label inside the first sector item; this throws if the
        /// sector list is empty when read.
        /// </summary>
        public string SectorListBoxToolTipError => ToolTipErrorString(SectorListBox.Items[0].Get<Label>(SearchCriteria.All));
        /// <summary>
        /// The four sector bounds are separate text boxes, each looked up by its own id with no
        /// ToolTipError partner.
        /// </summary>
        public TextBox LeftSectorText => TextBox("LeftSectorText");
        public TextBox RightSectorText => TextBox("RightSectorText");
        public TextBox TopSectorText => TextBox("TopSectorText");
        public TextBox BottomSectorText => TextBox("BottomSectorText");
        public TextBox TagAgeInterval => TextBox("TagAgeIntervalTextBox");
        /// <summary>
        /// Same two-step pattern as the other ToolTipError properties. TagAgeInterval,
        /// TagUpdateInterval and TagPopulationLimit each get one.
        /// </summary>
        public string TagAgeIntervalToolTipError => ToolTipErrorString(TagAgeInterval);
        public TextBox TagUpdateInterval => TextBox("TagUpdateIntervalTextBox");
        public string TagUpdateIntervalToolTipError => ToolTipErrorString(TagUpdateInterval);
        public TextBox TagPopulationLimit => TextBox("TagPopulationLimitTextBox");
        public string TagPopulationLimitToolTipError => ToolTipErrorString(TagPopulationLimit);
        public WPFComboBox FieldOfView => WpfComboBox("FieldOfViewComboBox");
        public WPFComboBox DirectionMode => WpfComboBox("DirectionModeComboBox");

        public WPFLabel AboutVersion => WpfLabel("Version");
        public WPFLabel AboutCopyright => WpfLabel("Copyright");
        public Image AboutLogo => Image("ImpinjLogo");

        public Button TagsOfInterestImportButton => Button(SearchCriteria.ByAutomationId("ImportTagsOfInterestButton"));
        public Button TagsOfInterestExportButton => Button(SearchCriteria.ByAutomationId("ExportTagsOfInterestButton"));
        /// <summary>
        /// The tags grid is read through White's ListView type, as is InventoryTableViewDataGrid
        /// further down.
        /// </summary>
        public ListView TagsOfInterestTagsDataGrid => ListView("TagsOfInterestTagsDataGrid");
        public WPFLabel TagsOfInterestNameTextBlock => WpfLabel("TagsOfInterestNameTextBlock");
        public ListBox AntennasListBox => ListBox("AntennasListBox");
        /// <summary>
        /// Named an expander but fetched as a GroupBox, so callers get the GroupBox API.
        /// AdvancedOptionsExpander does the same.
        /// </summary>
        public GroupBox AntennaListExpander => GroupBox("AntennaListExpander");
        public Button AddAntennaButton => Button("Add Antenna");

        public CheckBox InventoryShowUniqueTagPlot => CheckBox("ShowUniqueTagsPlot");
        /// <summary>
        /// Returns the untyped IUIItem interface, so callers get only generic item operations
        /// unless they cast.
        /// </summary>
        public IUIItem InventoryUniqueTagPlot => IuiItem("UniqueTagPlot");

        public CheckBox LowDutyCycleCheckBox => CheckBox("LowDutyCycleCheckbox");
        /// <summary>
        /// These ids have no "TextBox" suffix, unlike most text box ids in this class.
        /// </summary>
        public TextBox LowDutyCycleEmptyFieldTimeoutTextBox => TextBox("LowDutyCycleEmptyFieldTimeout");
        public TextBox LowDutyCycleFieldPingInterval => TextBox("LowDutyCycleFieldPing");
        public string LowDutyCycleEmptyFieldTimeoutTextBoxToolTipError => ToolTipErrorString(LowDutyCycleEmptyFieldTimeoutTextBox);
        public string LowDutyCycleFieldPingIntervalToolTipError => ToolTipErrorString(LowDutyCycleFieldPingInterval);
        
        public ComboBox RxSensitivity => ComboBox("SensitivityComboBox");
        public CheckBox FastId => CheckBox("FastId");

        /// <summary>
        /// Switches are picked by view name and index, so reordering the switches inside a view
        /// changes which control each property returns.
        /// </summary>
        public Button TagLogging => Switch("TagLoggingConfigurationView", 0);
        public Button UpdateOnStartupSwitch => Switch("UpdateSettingsView", 0);
        /// <summary>
        /// PrefixToolTipError covers only TagLoggingPrefix; DiagnosticsPrefix has no tooltip
        /// property.
        /// </summary>
        public TextBox TagLoggingPrefix => TextBox("TagLoggingPrefix");
        public string PrefixToolTipError => ToolTipErrorString(TagLoggingPrefix);
        /// <summary>
        /// TagLoggingBrowse and DiagnosticsBrowse both search for a button captioned "Browse...",
        /// so each finds the right button only while its own view is the one on screen.
        /// </summary>
        public Button TagLoggingBrowse => Button("Browse...");
        /// <summary>
        /// Pairs with TagLogging as indexes 0 and 1 of the same view, so that view must hold at
        /// least two switches for both to resolve.
        /// </summary>
        public Button UniqueTagLogging => Switch("TagLoggingConfigurationView", 1);
        public Button DiagnosticsBrowse => Button("Browse...");
        public TextBox DiagnosticsPrefix => TextBox("DiagnosticPrefix");
        /// <summary>
        /// The lookup is scoped to the capture group box because PART_TextBox is a template id that
        /// can occur in several places in the window.
        /// </summary>
        public TextBox DiagnosticsCaptureWindow => GroupBox("RddCaptureGroupBox").Get<TextBox>(SearchCriteria.ByAutomationId("PART_TextBox"));

        public WPFLabel AntennaHubEnabledLabel => WpfLabel("AntennaHubEnabled");

        public WPFLabel DataSourceRegion => WpfLabel("RegionLabel");

        /// <summary>
        /// The id says "GpoListBox" but the control is typed ListView, and the White type decides
        /// which API callers use.
        /// </summary>
        public GroupBox GpoControlGroup => GroupBox("GpoControlGroupBox");
        public ListView GpoControlList => ListView("GpoListBox");
        public WPFLabel GpoAntennaHubTextBlock => WpfLabel("GpoAntennaHubEnabledTextBlock");

        /// <summary>
        /// The run scenario fields are independent lookups. Start delay, on and off time, and total
        /// runs are text boxes read as text, and no value is checked here.
        /// </summary>
        public ListBox InventoryRunScenarioListBox => ListBox("RunScenarioListBox");
        public TextBox StartDelayTextBox => TextBox("StartDelayTextBox");
        public TextBox OnTimeTextBox => TextBox("OnTimeTextBox");
        public TextBox OffTimeTextBox => TextBox("OffTimeTextBox");
        public CheckBox BeepOnStartCheckBox => CheckBox("BeepOnStartCheckBox");
        public TextBox TotalRunsTextBox => TextBox("TotalRunsTextBox");

        /// <summary>
        /// Nothing here ties start power, end power and step together; any relation between the
        /// chosen values is left to the app.
        /// </summary>
        public ComboBox StartPowerComboBox => ComboBox("StartPowerComboBox");
        public ComboBox EndPowerComboBox => ComboBox("EndPowerComboBox");
        public ComboBox PowerStepComboBox => ComboBox("PowerStepComboBox");
        public ComboBox WordCountComboBox => ComboBox("WordCountComboBox");
        public ComboBox WordOffsetComboBox => ComboBox("WordOffsetComboBox");
        public WPFLabel RunScenarioIndicatorLabel => WpfLabel("RunScenarioIndicatorLabel");

        public ListView GpiList => ListView("GpiListView");

        public ListBox AntennaPickerListBox => ListBox("AntennaPickerListBox");

        /// <summary>
        /// Both buttons are found through the string overload with captions that include a number,
        /// so only the first sector and ring are reachable this way.
        /// </summary>
        public Button Sector1Button => Button("Sector 1");
        public Button Ring1Button => Button("Ring 1");

        public GroupBox ManualSettingsGroupBox => GroupBox("GroupBoxManualSettings");
        public GroupBox EngineeringModeGroupBox => GroupBox("EngineeringModeGroupBox");
        public GroupBox TestContinuousGroupBox => GroupBox("TestContinuousGroupBox");
        /// <summary>
        /// These ids are distinct from the engineering mode login fields below, which use the
        /// template ids PART_TextBox and PART_TextBox2.
        /// </summary>
        public TextBox UsernameTextBox => TextBox("UsernameTextBox");
        public TextBox PasswordTextBox => TextBox("PasswordTextBox");
        public TextBox AsciiDataTextBox => TextBox("AsciiDataTextBox");
        public TextBox StatusTextBox => TextBox("StatusTextBox");
        public TextBox EngineeringCodeTextBox => TextBox("EngineeringCodeTextBox");

        public WPFLabel RegulatoryNotSupportedMessage => WpfLabel("RegulatoryNotSupportedMessage");
        /// <summary>
        /// The regulatory selectors spell their ids "Combobox" with a lowercase b, and that
        /// spelling has to match the app.
        /// </summary>
        public ComboBox AntennasCombobox => ComboBox("AntennasCombobox");
        public ComboBox TxPowerCombobox => ComboBox("TxPowerCombobox");
        public ComboBox EmitModeCombobox => ComboBox("EmitModeCombobox");
        public ComboBox RfModeCombobox => ComboBox("RfModeCombobox");
        public ComboBox TxChannelCombobox => ComboBox("TxChannelCombobox");
        public ComboBox PolarityCombobox => ComboBox("PolarityCombobox");
        public Button EnableButton => Button("Enable");
        public Button RetryButton => Button("Retry");

        public ListView InventoryTableViewDataGrid => ListView("InventoryTableViewDataGrid");
        /// <summary>
        /// The totals labels are WPFLabel lookups, read for their displayed counts and percentage.
        /// </summary>
        public WPFLabel AllFilesCountLabel => WpfLabel("AllFilesCountLabel");
        public WPFLabel AllFilesPercentageLabel => WpfLabel("AllFilesPercentageLabel");
        public WPFLabel OverallTotalCountLabel => WpfLabel("OverallTotalCountLabel");

        /// <summary>
        /// Matches the same PART_TextBox id as the capture window field above, without scoping, so
        /// it finds the login field only when no other control with that id comes first.
        /// </summary>
        public TextBox EngineeringModeUsernameTextBox => TextBox("PART_TextBox");
        public TextBox EngineeringModePasswordTextBox => TextBox("PART_TextBox2");
        /// <summary>
        /// Uses an explicit ByText criterion, while other caption buttons go through the string
        /// overload.
        /// </summary>
        public Button EngineeringModeLoginButton => Button(SearchCriteria.ByText("Login"));

        public GroupBox TagMemoryAccessGroupBox => GroupBox("TagMemoryAccessGroupBox");

        /// <summary>
        /// Both come from InventoryConfigurationView by index, and switches are returned as Button,
        /// so callers click them rather than check them.
        /// </summary>
        public Button FlipRowsAndColumns => Switch("InventoryConfigurationView", 0);
        public Button ShowTotalsRow => Switch("InventoryConfigurationView", 1);

        /// <summary>
        /// The three window toggles are ordinary check boxes found by id, unlike the switch-based
        /// toggles.
        /// </summary>
        public CheckBox ToggleMaximumWindowCheckbox => CheckBox("ToggleMaximumWindowCheckbox");
        public CheckBox ToggleRestoreWindowCheckbox => CheckBox("ToggleRestoreWindowCheckbox");
        public CheckBox ToggleReaderVisibilityCheckbox => CheckBox("ToggleReaderVisibilityCheckbox");

        /// <summary>
        /// Named a checkbox, but it returns the first switch of AddDataSourceView as a Button.
        /// </summary>
        public Button ToggleUseTlsCheckbox => Switch("AddDataSourceView", 0);
        public GroupBox AdvancedOptionsExpander => GroupBox("AdvancedOptionsExpander");
        public TextBox TagMemoryEpcMatchTextBox => TextBox("EpcMemoryMatch");

        /// <summary>
        /// No id is passed; how the chart is found is left entirely to the LocationCartesianChart
        /// call.
        /// </summary>
        public LocationCartesianChart LocationChart => this.LocationCartesianChart();
        public CheckBox PhaseDataAngleCheckBox => CheckBox("PhaseDataCheckBox");
        public CheckBox DopplerFrequencyCheckBox => CheckBox("DopplerFrequencyCheckBox");

        /// <summary>
        /// The index picks among text boxes that share the id AntennaTextBox, so the order of the
        /// antenna rows decides which box is returned.
        /// </summary>
        public TextBox AntennaTextBoxByIndex(int index) => TextBox("AntennaTextBox", index);
    }
}
