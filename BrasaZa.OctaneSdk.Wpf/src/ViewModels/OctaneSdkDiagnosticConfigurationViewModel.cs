/*
 * Drives the diagnostics page, which records FDD and RDD captures from a selected reader into
 * files and persists the capture settings. Navigation supplies the data source and loads the saved
 * DiagnosticConfiguration. Every property change, on this view model or on the loaded
 * configuration, reruns prefix validation, which refreshes the can-execute state of start, stop
 * and save. Starting a capture awaits the FDD recorder and then the RDD recorder; on success it
 * marks the page running and saves the settings. Leaving the page with unsaved, valid changes asks
 * whether to save first, unless Cancel was used.
 */
namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    using BrasaZa.Configuration.Interfaces;
    using BrasaZa.DataSources.Interfaces;
    using BrasaZa.DataSources.Utilities;
    using BrasaZa.Infrastructure;
    using BrasaZa.OctaneSdk.Diagnostics.Fdd.Interfaces;
    using BrasaZa.OctaneSdk.Diagnostics.Rdd.Interfaces;
    using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
    using BrasaZa.UI.Infrastructure.Events;
    using BrasaZa.UI.Infrastructure.Interfaces;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Regions;
    using System;
    using System.IO;
    using System.Linq;

    public class OctaneSdkDiagnosticConfigurationViewModel : ValidatableBindableBase, IOctaneSdkDiagnosticConfigurationViewModel, IConfirmNavigationRequest
    {
        private readonly IFddRecorder _fddRecorder;
        private readonly IRddRecorder _rddRecorder;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogs _dialogs;
        private readonly ISettingsManager _settingsManager;

        /// <summary>
        /// Set by Cancel so that the next navigation away skips the save prompt, and reset on each
        /// OnNavigatedTo.
        /// </summary>
        private bool _isCancelled;

        /// <summary>
        /// True once Prefix is edited since the last load or save. CanSave and the leave-page
        /// prompt both depend on it.
        /// </summary>
        private bool _settingPropertyChanged;

        private const string SettingsType = "Diagnostics";

        private DiagnosticConfiguration _diagnosticConfiguration;
        private IDiagnosticDataSource _selectedInventoryDataSource;
        private bool _isRunning;

        public string Title => Properties.Resources.DiagnosticConfiguration_Title;

        public OctaneSdkDiagnosticConfigurationViewModel(IFddRecorder fddRecorder, IRddRecorder rddRecorder, IEventAggregator eventAggregator, IDialogs dialogs,
            ISettingsManager settingsManager)
        {
            this._fddRecorder = fddRecorder;
            this._rddRecorder = rddRecorder;
            this._eventAggregator = eventAggregator;
            this._dialogs = dialogs;
            this._settingsManager = settingsManager;

            // The page starts out as running only when both recorders already report running.
            this._isRunning = this._fddRecorder.IsRunning && this._rddRecorder.IsRunning;

            this.SelectFolderCommand = new DelegateCommand(this.SelectFolder);
            this.StartRddFddCaptureCommand = new DelegateCommand(this.StartRddFddCapture, this.CanStart);
            this.StopRddFddCaptureCommand = new DelegateCommand(this.StopRddFddCapture, this.CanStop);
            this.SaveCommand = new DelegateCommand(this.SaveAndNavigate, this.CanSave);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            this.GpoToggledCommand = new DelegateCommand<int?>(this.GpoToggled);

            // Validation runs on every property change of this view model, so command states
            // follow IsRunning, Prefix and the rest.
            this.PropertyChanged += (sender, args) => this.Validate();
        }

        public DiagnosticConfiguration DiagnosticConfiguration
        {
            get => this._diagnosticConfiguration;
            set
            {
                // Prefix reads through DiagnosticConfiguration, so replacing the configuration
                // must also announce Prefix to bound controls.
                if (this.SetProperty(ref this._diagnosticConfiguration, value))
                {
                    this.RaisePropertyChanged(nameof(Prefix));
                }
            }
        }

        public DelegateCommand SelectFolderCommand { get; }
        private void SelectFolder()
        {
            var folder = this._dialogs.SelectFolder(this.DiagnosticConfiguration.SavePath);
            // A null or empty result, as from a cancelled folder dialog, leaves SavePath
            // unchanged.
            if (!string.IsNullOrEmpty(folder))
            {
                this.DiagnosticConfiguration.SavePath = folder;
            }
        }

        public DelegateCommand StartRddFddCaptureCommand { get; }

        private async void StartRddFddCapture()
        {
            // The base name is the prefix and an underscore, then the local date as
            // month-day-year, then the 12-hour hour, minutes and seconds, each followed by a
            // literal h, m or s. Both capture files share this name and differ only in extension.
            var fileName = $"{this.DiagnosticConfiguration.Prefix}_{DateTime.Now:MM-dd-yyyy_hh\\h_mm\\m_ss\\s}";
            try
            {
                // Files go to a subfolder named after the reader's hostname under SavePath. The
                // RDD start runs only after the FDD start has completed.
                await this._fddRecorder.Start(Path.Combine(this.DiagnosticConfiguration.SavePath, this.SelectedOctaneSdkDataSource.Hostname, fileName + ".fdd"),
                    this.SelectedOctaneSdkDataSource.Hostname, this.DiagnosticConfiguration.Username, this.DiagnosticConfiguration.Password, this.DiagnosticConfiguration.CaptureWindow);
                await this._rddRecorder.Start(Path.Combine(this.DiagnosticConfiguration.SavePath, this.SelectedOctaneSdkDataSource.Hostname, fileName + ".rdd"),
                    this.SelectedOctaneSdkDataSource.Hostname, this.DiagnosticConfiguration.Username, this.DiagnosticConfiguration.Password, this.DiagnosticConfiguration.CaptureWindow);
            }
            catch (Exception e)
            {
                // A reader that refuses the login or cannot be reached: the error is shown, and a
                // capture that did start is stopped again.
                if (this._fddRecorder.IsRunning)
                {
                    await this._fddRecorder.Stop();
                }
                this._dialogs.ShowOkError(e.Message);
                return;
            }
            // Set only after both starts are awaited.
            this.IsRunning = true;
            // Persists the settings used for a successful capture, subject to Save's own error
            // check.
            this.Save();
        }

        public DelegateCommand StopRddFddCaptureCommand { get; }

        private async void StopRddFddCapture()
        {
            // Stops in reverse order of starting, RDD then FDD, before clearing IsRunning.
            await this._rddRecorder.Stop();
            await this._fddRecorder.Stop();
            this.IsRunning = false;
        }

        public IDiagnosticDataSource SelectedOctaneSdkDataSource
        {
            get => this._selectedInventoryDataSource;
            set => this.SetProperty(ref this._selectedInventoryDataSource, value);
        }

        public bool IsRunning
        {
            get => this._isRunning;
            set
            {
                // Command states are refreshed on every assignment, even when the value is
                // unchanged.
                this.SetProperty(ref this._isRunning, value);
                this.RaiseCommandEvents();
            }
        }

        public DelegateCommand SaveCommand { get; }
        private async void Save()
        {
            // Settings with validation errors are not written, but the change flag is cleared
            // below either way.
            if (!this.HasErrors)
            {
                await this._settingsManager.SaveSettings(SettingsType, this.DiagnosticConfiguration);
            }

            this._settingPropertyChanged = false;
        }

        private void SaveAndNavigate()
        {
            this.Save();
            // Save is async void and returns at its first await, so the collapse event is
            // published without waiting for the write to finish.
            this._eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.Read);
        }

        /// <summary>
        /// Reads the field directly. Saving is blocked while a capture runs, when nothing was
        /// edited, or while the prefix is invalid.
        /// </summary>
        private bool CanSave() => !this._isRunning && this._settingPropertyChanged && !this.HasErrors;

        public DelegateCommand CancelCommand { get; }

        private bool CanStart() => !this.IsRunning && !this.HasErrors;

        private bool CanStop() => this.IsRunning;

        private void Cancel()
        {
            this._isCancelled = true;
            // Publishes the same collapse event with ShowcaseType.Read that SaveAndNavigate does,
            // only without saving.
            this._eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.Read);
        }

        private void RaiseCommandEvents()
        {
            this.StartRddFddCaptureCommand.RaiseCanExecuteChanged();
            this.StopRddFddCaptureCommand.RaiseCanExecuteChanged();
            this.SaveCommand.RaiseCanExecuteChanged();
        }

        public string Prefix
        {
            get => this.DiagnosticConfiguration?.Prefix;
            set
            {
                // Writes through to the loaded configuration, which must exist. This is the only
                // place in this class that marks settings as changed.
                this.DiagnosticConfiguration.Prefix = value;
                this._settingPropertyChanged = true;
                this.RaisePropertyChanged();
            }
        }

        public DelegateCommand<int?> GpoToggledCommand { get; }

        private void GpoToggled(int? portId)
        {
            if (!portId.HasValue)
            {
                return;
            }

            // Single throws if no GPO control, or more than one, has this port. The toggle asks
            // for the opposite of the control's current State.
            var gpoContoller = this.SelectedOctaneSdkDataSource.GpoDataSource.GpoControls.Single(gc => gc.Port == portId.Value);
            gpoContoller.Toggle(!gpoContoller.State);
        }

        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The navigation parameter named DataSource must hold an IDiagnosticDataSource.
            this.SelectedOctaneSdkDataSource = (IDiagnosticDataSource)navigationContext.Parameters["DataSource"];
            this.DiagnosticConfiguration = await this._settingsManager.LoadSettings<DiagnosticConfiguration>(SettingsType);
            // Edits made on the configuration object itself, such as SavePath from SelectFolder,
            // also trigger validation and a command refresh.
            this.DiagnosticConfiguration.PropertyChanged += (sender, args) => this.Validate();
            // A fresh load counts as a clean state, so the flags are reset only after the load
            // finishes.
            this._settingPropertyChanged = false;
            this._isCancelled = false;

            RaiseCommandEvents();
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for any navigation to the page.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        { }

        public async void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            // Prompts only when leaving without Cancel and with a saveable edit pending.
            // Navigation always proceeds afterward, whichever button is chosen.
            if (!this._isCancelled && this.CanSave())
            {
                if (await this._dialogs.ShowMetroDialogAffirmativeAndNegativeAsync(this, BrasaZa.OctaneSdk.Wpf.Properties.Resources.Configuration_SaveChangesDialogTitle,
                    BrasaZa.OctaneSdk.Wpf.Properties.Resources.Configuration_SaveChangesDialogMessage, BrasaZa.OctaneSdk.Wpf.Properties.Resources.Configuration_SaveChangesDialogAffirmativeButtonText,
                    BrasaZa.OctaneSdk.Wpf.Properties.Resources.Configuration_SaveChangesDialogNegativeButtonText) == MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative)
                {
                    // Runs SaveAndNavigate, which also publishes the collapse event.
                    this.SaveCommand.Execute();
                }
            }

            continuationCallback.Invoke(true);
        }

        private void Validate()
        {
            // The prefix becomes part of the capture file names, so it must be non-blank and free
            // of any character that Path.GetInvalidFileNameChars reports.
            if (String.IsNullOrWhiteSpace(this.Prefix))
            {
                this.SetErrors(() => this.Prefix, Properties.Resources.DiagnosticConfiguration_Prefix_Empty);
            }
            else if (this.Prefix.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                this.SetErrors(() => this.Prefix, Properties.Resources.DiagnosticConfiguration_Prefix_Invalid);
            }
            else
            {
                this.SetErrors(() => this.Prefix);
            }

            // Start and save depend on HasErrors, so their can-execute state is refreshed after
            // each check.
            this.RaiseCommandEvents();
        }
    }
}
