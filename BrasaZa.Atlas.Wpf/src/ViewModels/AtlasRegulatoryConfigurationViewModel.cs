/*
 * Drives a regulatory test on the data source handed in by navigation: OnNavigatedTo reads the
 * source, awaits its capabilities and, when tests are supported, fills the choice lists and seeds
 * RegulatoryRequest with the first entries. The start and stop commands call the same source and
 * take their enabled state from its IsRunning, which is only re-queried after start, stop or
 * navigation. Start errors of type AtlasException stop the source and are published through the
 * event aggregator; leaving the view stops the source.
 */
using System.Collections.Generic;
using System.Linq;
using Impinj.Atlas;
using BrasaZa.Atlas.Regulatory.Interfaces;
using BrasaZa.Atlas.Wpf.Properties;
using BrasaZa.Atlas.Wpf.ViewModels.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace BrasaZa.Atlas.Wpf.ViewModels
{
    public class AtlasRegulatoryConfigurationViewModel : BindableBase, INavigationAware, IAtlasRegulatoryConfigurationViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Every test type the view can label; TestTypes is the subset of these that the source
        /// reports.
        /// </summary>
        private Dictionary<RegulatoryTestType, string> _regulatoryTestTypeToString;
        private IAtlasRegulatoryDataSource _selectedDataSource ;
        private RegulatoryTestRequest _regulatoryRequest;
        private List<int> _antennaPorts;
        private List<int> _channelFrequenciesKHz;
        private List<int> _transmitPowersCdBm;
        private int _minFpgaMode;
        private int _maxFpgaMode;
        private Dictionary<RegulatoryTestType, string> _testTypes;
        private bool _isRegulatoryTestSupported;


        public string Title => Resources.RegulatoryConfigurationView_Title;

        public AtlasRegulatoryConfigurationViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Both commands are disabled while no data source is selected, since their checks
            // treat a null source as not runnable.
            StartRegulatoryTestCommand = new DelegateCommand(StartRegulatoryTest, CanStartRegulatoryTest);
            StopRegulatoryTestCommand = new DelegateCommand(StopRegulatoryTest, CanStopRegulatoryTest);

            RegulatoryRequest = new RegulatoryTestRequest();
            IsRegulatoryTestSupported = true;         

            _regulatoryTestTypeToString = new Dictionary<RegulatoryTestType, string>
                {   {RegulatoryTestType.CarrierWave, Resources.RegulatoryTestType_CarrierWave},
                    {RegulatoryTestType.RandomData, Resources.RegulatoryTestType_RandomData},
                    {RegulatoryTestType.EtsiBurst, Resources.RegulatoryTestType_EtsiBurst}
                };
        }

        public IAtlasRegulatoryDataSource SelectedAtlasDataSource
        {
            get => _selectedDataSource;
            set => SetProperty(ref _selectedDataSource, value);
        }

        public RegulatoryTestRequest RegulatoryRequest
        {
            get => _regulatoryRequest;
            set => SetProperty(ref _regulatoryRequest, value);
        }

        public List<int> AntennaPorts
        {
            get => _antennaPorts;
            set => SetProperty(ref _antennaPorts, value);
        }

        public List<int> ChannelFrequenciesKHz
        {
            get => _channelFrequenciesKHz;
            set => SetProperty(ref _channelFrequenciesKHz, value);
        }

        public List<int> TransmitPowersCdBm
        {
            get => _transmitPowersCdBm;
            set => SetProperty(ref _transmitPowersCdBm, value);
        }

        public int MinFpgaMode
        {
            get => _minFpgaMode;
            set => SetProperty(ref _minFpgaMode, value);
        }

        public int MaxFpgaMode
        {
            get => _maxFpgaMode;
            set => SetProperty(ref _maxFpgaMode, value);
        }

        public Dictionary<RegulatoryTestType, string> TestTypes
        {
            get => _testTypes;
            set => SetProperty(ref _testTypes, value);
        }

        public bool IsRegulatoryTestSupported
        {
            get => _isRegulatoryTestSupported;
            set => SetProperty(ref _isRegulatoryTestSupported, value); 
        }



        #region Start Regulatory Test Command

        public bool IsRunning { get; private set; }

        public DelegateCommand StartRegulatoryTestCommand { get; }
        /// <summary>
        /// The method is async void, so only AtlasException is handled here; any other exception
        /// from Start escapes to the dispatcher. The finally block refreshes both commands whether
        /// Start succeeded or failed.
        /// </summary>
        private async void StartRegulatoryTest()
        {
            try
            {
                await SelectedAtlasDataSource.Start(RegulatoryRequest);
            }
            catch (AtlasException e)
            {
                // The source is stopped before the wrapped error is published with the start-error
                // resource text.
                SelectedAtlasDataSource.Stop();
                _eventAggregator.GetEvent<DataSourceExceptionEvent>().Publish(new DataSourceException(Resources.RegulatoryTesting_Start_Error, e));
            }
            finally
            {
                RaiseStartStopCanExecute();
            }
        }
        /// <summary>
        /// Comparing to false makes a null source, which gives null, count as not startable.
        /// </summary>
        private bool CanStartRegulatoryTest() => SelectedAtlasDataSource?.IsRunning == false;
        #endregion
        

        #region Stop Regulatory Test Command

        public DelegateCommand StopRegulatoryTestCommand { get; }
        private void StopRegulatoryTest()
        {
            SelectedAtlasDataSource.Stop();
            RaiseStartStopCanExecute();
        }

        private bool CanStopRegulatoryTest() => SelectedAtlasDataSource?.IsRunning ?? false;
        #endregion


        /// <summary>
        /// DelegateCommand does not watch IsRunning, so this must follow any change to the source's
        /// running state for the buttons to enable or disable.
        /// </summary>
        private void RaiseStartStopCanExecute()
        {
            StartRegulatoryTestCommand.RaiseCanExecuteChanged();
            StopRegulatoryTestCommand.RaiseCanExecuteChanged();
        }

        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Navigation must pass the source under the key "DataSource"; a value of another type
            // throws InvalidCastException.
            SelectedAtlasDataSource = (IAtlasRegulatoryDataSource)navigationContext.Parameters["DataSource"];
            await SelectedAtlasDataSource.GetRegulatoryCapabilities();

            IsRegulatoryTestSupported = SelectedAtlasDataSource.IsRegulatoryTestSupported;
            if (IsRegulatoryTestSupported)
            {
                AntennaPorts = SelectedAtlasDataSource.AntennaPorts;
                ChannelFrequenciesKHz = SelectedAtlasDataSource.ChannelFrequenciesKHz;
                // Copied and sorted highest first, so First() below picks the largest power, e.g.
                // {1000, 3350, 2000} gives 3350.
                TransmitPowersCdBm = new List<int>(SelectedAtlasDataSource.TransmitPowersCdBm.OrderByDescending(i => i));

                MinFpgaMode = SelectedAtlasDataSource.MinFpgaMode;
                MaxFpgaMode = SelectedAtlasDataSource.MaxFpgaMode;

                // Keeps only labels for types the source reports; a reported type with no entry in
                // the map gets no label and is dropped.
                TestTypes = _regulatoryTestTypeToString
                    .Where(kvp => SelectedAtlasDataSource.TestTypes.Contains(kvp.Key))
                    .ToDictionary(i => i.Key, i => i.Value);

                // First() throws InvalidOperationException if any of these lists is empty.
                RegulatoryRequest.AntennaPort = AntennaPorts.First();
                RegulatoryRequest.ChannelFrequencyKHz = ChannelFrequenciesKHz.First();
                RegulatoryRequest.TransmitPowerCdbm = TransmitPowersCdBm.First();
                RegulatoryRequest.FpgaMode = MinFpgaMode;
                // The test type comes from the source's own list, not from the filtered TestTypes
                // dictionary.
                RegulatoryRequest.TestType = SelectedAtlasDataSource.TestTypes.First();

                RaiseStartStopCanExecute();
            }
        }


        /// <summary>
        /// Returning true makes the region reuse this instance, so OnNavigatedTo runs again with
        /// the new source.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;
        

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Stops whatever test is running whenever the view is left.
            SelectedAtlasDataSource.Stop();
        }
    }
}
