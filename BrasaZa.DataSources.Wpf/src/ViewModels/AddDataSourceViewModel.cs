using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Wpf.ViewModels.Interfaces;
using BrasaZa.Infrastructure;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaZa.DataSources.Wpf.ViewModels
{
    /// <summary>
    /// Validatable view model for adding a data source; errors feed the text boxes through
    /// INotifyDataErrorInfo and gate the confirm command.
    /// </summary>
    public class AddDataSourceViewModel : ValidatableBindableBase, IAddDataSourceViewModel, INavigationAware
    {
        readonly IDataSourceLifeTimeManager _dataSourceLifeTimeManager;
        readonly IEventAggregator _eventAggregator;
        readonly IRegionManager _regionManager;
        /// <summary>
        /// Limits validation to one run at a time, because every property change starts an
        /// overlapping asynchronous pass.
        /// </summary>
        readonly SemaphoreSlim _validationSemaphore = new SemaphoreSlim(1, 1);
        string _hostname;
        string _nickname;
        string _selectedDataSourceKind;
        bool _useTLS;
        bool _isRetrying;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddDataSourceViewModel"/> class.
        /// </summary>
        public AddDataSourceViewModel(IDataSourceLifeTimeManager dataSourceLifeTimeManager, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            _dataSourceLifeTimeManager = dataSourceLifeTimeManager;
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;

            ConfirmCommand = new DelegateCommand(Confirm, CanConfirm);
            CancelCommand = new DelegateCommand(CancelInteraction);
            // Any property change, including IsRetrying, triggers a full revalidation, which then
            // refreshes CanConfirm.
            PropertyChanged += async (s, e) => await PerformAsyncValidation();
        }


        /// <summary>
        /// The unique network host name or IP address of the data source.
        /// </summary>
        public string Hostname
        {
            get { return _hostname; }
            // Surrounding whitespace is trimmed before storing, so duplicate checks compare the
            // trimmed host name; null stays null.
            set { SetProperty(ref _hostname, value?.Trim()); }
        }
        /// <summary>
        /// An optional, human readable nickname for the data source.
        /// </summary>
        public string Nickname
        {
            get { return _nickname; }
            set { SetProperty(ref _nickname, value); }
        }
        /// <summary>
        /// The list of registered data source factories.
        /// </summary>
        public IReadOnlyList<IDataSourceFactory> DataSourceFactoryList
        {
            get { return _dataSourceLifeTimeManager.DataSourceFactories; }
        }
        /// <summary>
        /// The selected data source kind.
        /// </summary>
        public string SelectedDataSourceKind
        {
            get { return _selectedDataSourceKind; }
            set { SetProperty(ref _selectedDataSourceKind, value); }
        }
        /// <summary>
        /// Indicates whether or not the data source should be configured to use TLS/SSL transport security.
        /// </summary>
        public bool UseTLS
        {
            get { return _useTLS; }
            set { SetProperty(ref _useTLS, value); }
        }

        /// <summary>
        /// Indicates whether the view model is in retry state or not.
        /// </summary>
        public bool IsRetrying
        {
            get { return _isRetrying; }
            set { SetProperty(ref _isRetrying, value); }
        }

        /// <summary>
        /// The confirmation command.
        /// </summary>
        public DelegateCommand ConfirmCommand { get; }
        /// <summary>
        /// The cancellation command.
        /// </summary>
        public DelegateCommand CancelCommand { get; }


        /// <summary>
        /// Indicates whether or not the confirmation operation may proceed.
        /// </summary>
        bool CanConfirm()
        {
            // Requires a non-blank host name, a selected kind and no outstanding validation
            // errors.
            return !string.IsNullOrWhiteSpace(Hostname) &&
                   !string.IsNullOrEmpty(SelectedDataSourceKind) &&
                   !GetAllErrors().Any();
        }
        /// <summary>
        /// Confirms the configured data source and adds it to the list.
        /// </summary>
        async void Confirm()
        {
            // Set before validation so the progress bar shows during the add; it is reset only on
            // DataSourceException, and stays set on success because the view is left.
            IsRetrying = true;
            await PerformAsyncValidation();
            // Revalidates first so a duplicate introduced since the last check blocks the add.
            if (HasErrors) { return; }

            try
            {
                await _dataSourceLifeTimeManager.AddDataSource(Hostname, Nickname, SelectedDataSourceKind, null, UseTLS);
                // On success, returns to the previous page of the content region.
                _regionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
            }
            catch (DataSourceException ex)
            {
                IsRetrying = false;
                // With TLS on, the error text is extended with a TLS hint in a new exception, so
                // the original stack trace is not published.
                if (UseTLS)
                {
                    var mex = new DataSourceException(ex.Message + " " + Properties.Resources.AddDataSource_TlsExceptionMessage);
                    _eventAggregator
                        .GetEvent<DataSourceExceptionEvent>()
                        .Publish(mex);
                }
                else
                {
                    _eventAggregator
                        .GetEvent<DataSourceExceptionEvent>()
                        .Publish(ex);
                }
            }
        }
        /// <summary>
        /// Cancels the current operation.
        /// </summary>
        void CancelInteraction()
        {
            _regionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
        }



        /// <summary>
        /// Asynchronously validates all properties.
        /// </summary>
        async Task PerformAsyncValidation()
        {
            await _validationSemaphore.WaitAsync();

            var hostNameErrors = ValidateHostname(Hostname);
            SetErrors(() => Hostname, hostNameErrors.ToArray());

            var nickNameErrors = ValidateNickname(Nickname);
            SetErrors(() => Nickname, nickNameErrors.ToArray());

            // Release happens before raising CanExecuteChanged.
            _validationSemaphore.Release();
            ConfirmCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Validates the given nickname. Asynchronous validation of the nickname is not required. 
        /// </summary>
        /// <param name="nickname">The nickname to validate.</param>
        /// <returns>An enumerable of validation errors.</returns>
        IEnumerable<string> ValidateNickname(string nickname)
        {
            List<string> errors = new List<string>();

            // Duplicate check ignores case and skips sources without a nickname; a null nickname
            // never matches.
            if (_dataSourceLifeTimeManager.DataSources.Any(ds => ds.Nickname != null && ds.Nickname.Equals(nickname, System.StringComparison.OrdinalIgnoreCase)))
            {
                errors.Add(Properties.Resources.AddDataSource_Nickname_Duplicate);
            }
            return errors;
        }
        /// <summary>
        /// Validates the given host name. 
        /// </summary>
        /// <param name="hostname">The host name or IP address to validate.</param>
        /// <returns>An enumerable of validation errors.</returns>
        IEnumerable<string> ValidateHostname(string hostname)
        {
            List<string> errors = new List<string>();

            if (string.IsNullOrWhiteSpace(hostname))
            {
                errors.Add(Properties.Resources.AddDataSource_Hostname_Required);
            }
            // Duplicate host names are found ignoring case; a null host name yields both the
            // required and, only if a stored name equals null, no duplicate error.
            if (_dataSourceLifeTimeManager.DataSourceHostnames.Any(d => d.Equals(hostname, System.StringComparison.OrdinalIgnoreCase)))
            {
                errors.Add(Properties.Resources.AddDataSource_Hostname_Duplicate);
            }
            return errors;
        }


        /// <summary>
        /// This view is the navigation target.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Resets the form on every arrival, since the same instance is reused as navigation
            // target.
            Hostname = null;
            Nickname = null;
            SelectedDataSourceKind = Properties.Resources.AddDataSource_DefaultDataSourceType;
            UseTLS = false;
            IsRetrying = false;
        }
        /// <summary>
        /// Indicates whether this is a valid navigation target.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        /// <summary>
        /// This method is called before navigating to another view.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
