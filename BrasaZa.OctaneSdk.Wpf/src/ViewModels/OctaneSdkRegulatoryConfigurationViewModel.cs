/*
 * Drives the regulatory testing screen: it starts and stops a reader data source with the current
 * RegulatorySettings, and it unlocks engineering mode with entered credentials. Navigation
 * supplies the data source through the "DataSource" parameter and creates fresh credentials on
 * each arrival. Leaving the screen turns engineering mode off and stops the source. Start, Stop
 * and EnableEngineeringMode catch nothing themselves except through try blocks that publish a
 * DataSourceExceptionEvent, and after each run they re-query the commands' CanExecute so the
 * buttons follow the source's IsRunning state.
 */
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.Infrastructure;
using BrasaZa.OctaneSdk.Regulatory;
using BrasaZa.OctaneSdk.Regulatory.Interfaces;
using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
using BrasaZa.OctaneSdk.Wpf.Properties;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Linq;
 
namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    public class OctaneSdkRegulatoryConfigurationViewModel 
        : BindableBase
        , IConfirmNavigationRequest
        , INavigationAware
        , IOctaneSdkRegulatoryConfigurationViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private RegulatorySettings _regulatorySettings;
        private EngineeringCredentials _engineeringCredentials;
        private bool _engineeringModeEnabled;
        private IOctaneRegulatoryDataSource _selectedDataSource;
 
        public string Title
        {
            get
            {
                return Resources.RegulatoryConfigurationView_Title;
            }
        }
        
        /// <summary>
        /// The commands are created before any data source exists, so Start and Stop stay disabled
        /// until navigation assigns one and CanExecute is raised again.
        /// </summary>
        public OctaneSdkRegulatoryConfigurationViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            StartCommand = new DelegateCommand(Start, CanStart);
            StopCommand = new DelegateCommand(Stop, CanStop);
            EnableEngineeringModeCommand = new DelegateCommand(EnableEngineeringMode, CanEnableEngineeringMode);
 
            // Default reader configuration desired for Regulatory Testing 
            RegulatorySettings = new RegulatorySettings();
        }
 
        /// <summary>
        /// The settings for the reader.
        /// </summary>
        public RegulatorySettings RegulatorySettings
        {
            get { return _regulatorySettings; }
            set { SetProperty(ref _regulatorySettings, value); }
        }
 
        /// <summary>
        /// Start the regulatory testing.
        /// </summary>
        public DelegateCommand StartCommand { get; }
        /// <summary>
        /// This is async void because a command runs it. The catch stops a failed Start from
        /// escaping to the dispatcher and reports it as an event instead.
        /// </summary>
        private async void Start()
        {
            try
            {
                await SelectedDataSource.Start(RegulatorySettings);
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(
                    new DataSourceException(Properties.Resources.RegulatoryTesting_Start_Error, e));
            }
            finally
            {
                // Runs on success and on failure, so the Start and Stop buttons always reflect
                // IsRunning after the await finishes.
                RaiseStartStopCanExecute();
            }
        }
        private bool CanStart()
        {
            // With no data source, the null-conditional gives null, and null == false is false, so
            // Start is disabled. Start is enabled only when a source exists and reports that it is
            // not running.
            return SelectedDataSource?.IsRunning == false;
        }
 
 
        /// <summary>
        /// Stop the regulatory testing.
        /// </summary>
        public DelegateCommand StopCommand { get; }
 
        /// <summary>
        /// No null check is needed while the command drives this method, because CanStop is false
        /// when no data source is set.
        /// </summary>
        private void Stop()
        {
            SelectedDataSource.Stop();
            RaiseStartStopCanExecute();
        }
 
        private bool CanStop()
        {
            // A missing data source maps to false through ??, so Stop stays disabled.
            return SelectedDataSource?.IsRunning ?? false;
        }
 
        /// <summary>
        /// Credentials to enter test mode.
        /// </summary>
        public EngineeringCredentials EngineeringCredentials
        {
            get { return _engineeringCredentials; }
            set
            {
                SetProperty(ref _engineeringCredentials, value);
            }
        }
 
        /// <summary>
        /// Both commands are re-queried together, because starting and stopping each flip both
        /// buttons.
        /// </summary>
        private void RaiseStartStopCanExecute()
        {
            StartCommand.RaiseCanExecuteChanged();
            StopCommand.RaiseCanExecuteChanged();
        }
 
        public DelegateCommand EnableEngineeringModeCommand { get; }
 
        private async void EnableEngineeringMode()
        {
            try
            {
                // This will throw if the credentials are incorrect
                await SelectedDataSource.EnableEngineeringMode(EngineeringCredentials);
                // This line is reached only if the awaited call did not throw, so the flag is set
                // only after the credentials are accepted.
                EngineeringModeEnabled = true;
 
                // After unlocking, the first antenna, power and channel the source offers become
                // the initial test settings. An empty list makes First() throw, and the catch
                // below reports that as an engineering mode error.
                RegulatorySettings.FpgaMode = 0;
 
                // Default reader configuration desired for chamber testing
                RegulatorySettings.Antenna = SelectedDataSource.Antennas.First();
                RegulatorySettings.TxPower = SelectedDataSource.TxPowers.First();
                RegulatorySettings.TxChannel = SelectedDataSource.TxChannels.First();
 
                RaiseStartStopCanExecute();
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<DataSourceExceptionEvent>()
                    .Publish(new DataSourceException(Properties.Resources.RegulatoryTesting_EngineeringMode_Error, e));
            }
        }
 
        private bool CanEnableEngineeringMode()
        {
            // Null credentials, or credentials whose validation reports errors, keep the command
            // disabled.
            return EngineeringCredentials?.HasErrors == false;
        }
 
        public bool EngineeringModeEnabled
        {
            get { return _engineeringModeEnabled; }
            set { SetProperty(ref _engineeringModeEnabled, value); }
        }
 
        public IOctaneRegulatoryDataSource SelectedDataSource
        {
            get { return _selectedDataSource; }
            set { SetProperty(ref _selectedDataSource, value); }
        }
 
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each arrival gets new empty credentials. The handler re-queries the enable command
            // on every property change, so the button follows validation as the user types.
            EngineeringCredentials = new EngineeringCredentials();
            EngineeringCredentials.PropertyChanged += (sender, args) =>
            {
                EnableEngineeringModeCommand.RaiseCanExecuteChanged();
            };
 
            // The data source is assigned after the credentials are created. The cast throws if
            // the parameter holds an object of another type.
            SelectedDataSource = (IOctaneRegulatoryDataSource)navigationContext.Parameters["DataSource"];
        }
 
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes the region reuse this instance for every navigation to the
            // view, instead of creating a new one.
            return true;
        }
 
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Engineering mode is cleared so that a return visit starts locked. The source is
            // stopped only if one was set.
            EngineeringModeEnabled = false;
            SelectedDataSource?.Stop();
        }
 
        // IConfirmNavigationRequest
        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            // Navigation away is always confirmed, and OnNavigatedFrom then stops any running
            // test.
            continuationCallback(true);
        }
    }
}
