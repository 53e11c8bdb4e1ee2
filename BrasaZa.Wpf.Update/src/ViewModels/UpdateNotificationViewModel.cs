using System;
using Prism.Commands;
using System.Text;
using BrasaZa.Wpf.Update.Interfaces;
using BrasaZa.Wpf.Update.Models;
using BrasaZa.Wpf.Update.ViewModels.Interfaces;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using NuGet;

namespace BrasaZa.Wpf.Update.ViewModels
{
    /// <summary>
    /// Code behind for the Update Notification dialog to show when a new update is available.
    /// </summary>
    public class UpdateNotificationViewModel : BindableBase, IUpdateNotificationViewModel, IInteractionRequestAware
    {
        private readonly IUpdater _updater;
        private readonly IUpdateSettings _updateSettings;

        private INotification _notification;
        private ReleaseInfo _newReleaseInfo;
        private string _releaseNotes;
        private SemanticVersion _currentVersion;
        private bool _isUpdating;

        readonly string HTML_OPENING_P_TAG = "<p>";
        readonly string HTML_CLOSING_P_TAG = "</p>";

        /// <summary>
        /// Initializes a new instance of <see cref="UpdateNotificationViewModel"/> with Unity injection.
        /// </summary>
        /// <param name="updater">Updater instance to capture active channel and trigger updates.</param>
        /// <param name="updateSettings">UserSettings instance to read user's settings.</param>
        public UpdateNotificationViewModel(IUpdater updater, IUpdateSettings updateSettings)
        {
            _updater = updater;
            _updateSettings = updateSettings;

            UpdateCompleteNotification = new InteractionRequest<INotification>();
           
            IsUpdating = false;
            UpdateCommand = new DelegateCommand(Update, CanUpdate);
            // Shares CanUpdate, so "never remind me" is offered only when an update could actually
            // be applied.
            NeverRemindMeCommand = new DelegateCommand(NeverRemindMe, CanUpdate);
            DismissCommand = new DelegateCommand(Dismiss);

            // CurrentVersion stays null outside an installed copy, which keeps CanUpdate false.
            if (_updater.IsInstalledApp())
            {
                CurrentVersion = _updater.CurrentVersion;
            }
        }

        /// <summary>
        /// Performing the update may take awhile, so the application is updated asynchronously.
        /// </summary>
        private async void Update()
        {
            // This is async void, so every exception must be caught here; the catch turns it into
            // an error notification. IsUpdating is set before awaiting so the view can reflect
            // progress.
            IsUpdating = true;
            string resultTitle = string.Empty;
            string resultContent = string.Empty;
            try
            {
                // ConfigureAwait(true) resumes on the UI thread, which the notification raise and
                // the property changes below need.
                await _updater.Update().ConfigureAwait(true);
                resultTitle = Properties.Resources.UpdateCompletionNotification_SuccessTitle;
                resultContent = Properties.Resources.UpdateCompletionNotification_SuccessContent;
            }
            catch (Exception e)
            {
                resultTitle = Properties.Resources.UpdateCompletionNotification_ErrorTitle;
                resultContent = string.Format(Properties.Resources.UpdateCompletionNotification_ErrorContent, e.Message);
            }

            // The result is raised before the dialog closes, and IsUpdating is reset only after
            // the user has been notified.
            UpdateCompleteNotification.Raise(new Notification { Title = resultTitle, Content = resultContent });
            IsUpdating = false;
            FinishInteraction();
        }

        /// <summary>
        /// Closes the dialog window.
        /// </summary>
        private void Dismiss()
        {
            FinishInteraction();
        }

        /// <summary>
        /// Disables future update notifications from showing up.
        /// </summary>
        private void NeverRemindMe()
        {
            // AutoUpdateChecker reads this flag before every scheduled check, so scheduled prompts
            // stop from now on.
            _updateSettings.PromptForUpdates = false;
            FinishInteraction();
        }

        public DelegateCommand UpdateCommand { get; private set; }
        public DelegateCommand NeverRemindMeCommand { get; private set; }
        public DelegateCommand DismissCommand { get; private set; }

        /// <summary>
        /// Logic checks for whether or not the update button should be visible. 
        /// 
        /// The current installed version of the software must be lower than the version for the new release.
        /// The current installed version of the software must be an installed app, as opposed to a run-from-source version.
        /// </summary>
        /// <returns>Whether or not updating should be permitted.</returns>
        private bool CanUpdate()
        {
            // Null means this is not an installed app, so updating is never offered.
            if (CurrentVersion == null)
            {
                return false;
            }

            // Requires a strictly newer release; an equal version disables both buttons.
            return CurrentVersion < NewReleaseInfo?.NewVersion && _updater.IsInstalledApp();
        }

        /// <summary>
        /// The notification passed to the update dialog.
        /// 
        /// If the notification is changed, the release notes and new version are also updated based on the new notification's contents.
        /// </summary>
        public INotification Notification
        {
            get { return _notification; }
            set
            {
                // If Content is not a ReleaseInfo, NewReleaseInfo becomes null and the release
                // notes become empty.
                _notification = value;

                // Parse the new release notes text
                NewReleaseInfo = _notification.Content as ReleaseInfo;
            }
        }

        /// <summary>
        /// Set by the hosting interaction to close the dialog; every command calls it as its last
        /// step.
        /// </summary>
        public Action FinishInteraction { get; set; }

        /// <summary>
        /// The interaction to trigger once the Update has been completed.
        /// </summary>
        public InteractionRequest<INotification> UpdateCompleteNotification { get; set; }


        /// <summary>
        /// The new release that is detected to be available for upgrading.
        /// Changing this property will update all dependent data-bindings to the release.
        /// </summary>
        public ReleaseInfo NewReleaseInfo
        {
            get
            {
                return _newReleaseInfo;
            }
            set
            {
                SetProperty(ref _newReleaseInfo, value);

                // When new version is set, update the release notes
                ReleaseNotes = ParseReleaseNotes(value);

                // Raise can execute changed, since the NewReleaseInfo may have caused CanUpdate to now be true
                UpdateCommand.RaiseCanExecuteChanged();
                // Both commands share CanUpdate, so both must re-query it.
                NeverRemindMeCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Takes the text between the first &lt;p&gt; and the last &lt;/p&gt; and prefixes each
        /// line with "- ". For example, "&lt;p&gt;Fix A\nFix B&lt;/p&gt;" gives "- Fix A", then "-
        /// Fix B", each ending in Environment.NewLine. A null release gives an empty string.
        /// </summary>
        private string ParseReleaseNotes(ReleaseInfo releaseInfo)
        {
            string strippedNotes = string.Empty;

            try
            {
                // Get release notes inside between <p></p> HTML tags
                strippedNotes = releaseInfo.ReleaseNotes;
                // A missing <p> still adds the tag length to -1, so the text starts at index 2. A
                // missing </p> makes Substring throw, and the unformatted notes are returned.
                var startOfSubsting = strippedNotes.IndexOf(HTML_OPENING_P_TAG) + HTML_OPENING_P_TAG.Length;
                var endOfSubstring = strippedNotes.LastIndexOf(HTML_CLOSING_P_TAG);
                strippedNotes = strippedNotes.Substring(startOfSubsting, endOfSubstring - startOfSubsting);

                // Handle multiple release notes separated by a newline '\n' char
                StringBuilder sb = new StringBuilder();
                // Splits on '\n' only, so "\r\n" input leaves a trailing '\r' on each line.
                foreach (var line in strippedNotes.Split('\n'))
                {
                    sb.AppendLine("- " + line);
                }
                strippedNotes = sb.ToString();
            }
            catch { }

            return strippedNotes;
        }

        /// <summary>
        /// The release notes to show for the new release.
        /// </summary>
        public string ReleaseNotes
        {
            get { return _releaseNotes; }
            set
            {
                SetProperty(ref _releaseNotes, value);
            }
        }

        /// <summary>
        /// Information about the current version of the software.
        /// </summary>
        public SemanticVersion CurrentVersion
        {
            get { return _currentVersion; }
            set
            {
                SetProperty(ref _currentVersion, value);
            }
        }

        /// <summary>
        /// Whether or not the new release is being installed.
        /// </summary>
        public bool IsUpdating
        {
            get
            {
                return _isUpdating;
            }
            set
            {
                SetProperty(ref _isUpdating, value);
            }
        }
    }
}
