/*
 * View model behind the tag logging configuration view. On navigation it loads the configuration
 * from the settings manager. Any property change on itself or on the loaded configuration reruns
 * validation of the file-name prefix, and the validation errors decide whether Save is enabled.
 * Save stores the configuration and then publishes the collapse event. Cancel publishes the same
 * event without storing anything.
 */
using System.IO;
using System.Linq.Expressions;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.TagLogging.Wpf.Properties;
using BrasaZa.TagLogging.Wpf.ViewModels.Interfaces;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;

namespace BrasaZa.TagLogging.Wpf.ViewModels
{
    public class TagLoggingConfigurationViewModel : ValidatableBindableBase, ITagLoggingConfigurationViewModel,
        INavigationAware
    {
        private readonly IDialogs _dialogs;
        private readonly ISettingsManager _settingsManager;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// The same key is used for loading and saving, so both address the same stored settings;
        /// nameof of the namespace segment gives the string "TagLogging".
        /// </summary>
        private const string SettingsType = nameof(TagLogging);

        private TagLoggingConfiguration _tagLoggingConfiguration;

        public TagLoggingConfigurationViewModel(IDialogs dialogs, ISettingsManager settingsManager,
            IEventAggregator eventAggregator)
        {
            _dialogs = dialogs;
            _settingsManager = settingsManager;
            _eventAggregator = eventAggregator;

            SelectFolderCommand = new DelegateCommand(SelectFolder);
            SaveCommand = new DelegateCommand(Save, CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            // Replacing TagLoggingConfiguration or setting Prefix both raise PropertyChanged here,
            // so validation runs again after each of them.
            PropertyChanged += (sender, args) => Validate();
        }

        /// <summary>
        /// WPF asks CanSave again only when RaiseCanExecuteChanged is called, and the Prefix setter
        /// is where that call is made.
        /// </summary>
        private bool CanSave() => !HasErrors;

        public DelegateCommand SelectFolderCommand { get; }

        private void SelectFolder()
        {
            // The folder dialog opens at the current SavePath; a null or empty result leaves
            // SavePath as it was.
            var result = _dialogs.SelectFolder(TagLoggingConfiguration.SavePath);

            if (!string.IsNullOrEmpty(result))
            {
                TagLoggingConfiguration.SavePath = result;
            }
        }

        public DelegateCommand SaveCommand { get; }

        private async void Save()
        {
            // The collapse event is published only after the save has completed.
            await _settingsManager.SaveSettings(SettingsType, TagLoggingConfiguration);
            _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.System);
        }

        public DelegateCommand CancelCommand { get; }

        private void Cancel() => _eventAggregator.GetEvent<ConfigurationViewCollapseEvent>().Publish(ShowcaseType.System);

        public TagLoggingConfiguration TagLoggingConfiguration
        {
            get => _tagLoggingConfiguration;
            set => SetProperty(ref _tagLoggingConfiguration, value);
        }

        public string Prefix
        {
            get => TagLoggingConfiguration.Prefix;
            set
            {
                TagLoggingConfiguration.Prefix = value;
                RaisePropertyChanged(nameof(Prefix));
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Assigning the loaded object raises PropertyChanged, which runs Validate against the
            // new configuration.
            TagLoggingConfiguration = await _settingsManager.LoadSettings<TagLoggingConfiguration>(SettingsType);
            // Assigning Prefix its own value still raises its change notification, which
            // revalidates and refreshes Save's enabled state.
            Prefix = TagLoggingConfiguration.Prefix;
            // Changes made directly on the configuration object, such as toggling
            // EnableTagLogging, also rerun validation.
            TagLoggingConfiguration.PropertyChanged += (sender, args) => Validate();
        }

        /// <summary>
        /// Returning true makes region navigation reuse this instance every time the view is shown.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private void Validate()
        {
            // When tag logging is disabled, the prefix is not checked, and SetErrors is called for
            // Prefix with no message.
            if (!TagLoggingConfiguration.EnableTagLogging)
            {
                SetErrors(() => Prefix);
                return;
            }

            // For example, "a/b" contains '/', which is an invalid file-name character, so
            // IndexOfAny returns 1 and the error is set; "tags_" returns -1 and no message is set.
            if (Prefix.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                SetErrors(() => Prefix, Resources.TagLogConfiguration_Prefix_InvalidChars);
            }
            else
            {
                SetErrors(() => Prefix);
            }
        }
    }
}
