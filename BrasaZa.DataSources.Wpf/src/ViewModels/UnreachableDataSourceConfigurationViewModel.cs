/*
 * View model for the configuration tab of a data source that could not be reached. It takes the
 * data source from the "DataSource" navigation parameter and keeps that same view only for an
 * equal data source. RetryCommand asks the lifetime manager to reconnect and drives IsRetrying,
 * which the view can bind to. This tab always approves navigating away.
 */
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Wpf.ViewModels.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;

namespace BrasaZa.DataSources.Wpf.ViewModels
{
    public class UnreachableDataSourceConfigurationViewModel : BindableBase, IUnreachableDataSourceConfigurationViewModel, IConfirmNavigationRequest
    {
        IEventAggregator _eventAggregator;
        IDataSourceLifeTimeManager _dataSourceLifetimeManager;
        bool _isRetrying;
        IUnreachableDataSource _selectedDataSource;

        /// <summary>
        /// Initializes an instance of the <see cref="UnreachableDataSourceConfigurationViewModel"/> class
        /// </summary>
        public UnreachableDataSourceConfigurationViewModel(IEventAggregator eventAggregator, IDataSourceLifeTimeManager dataSourceLifeTimeManager)
        {
            _eventAggregator = eventAggregator;
            _dataSourceLifetimeManager = dataSourceLifeTimeManager;
            RetryCommand = new DelegateCommand(RetryConnection);
        }


        /// <summary>
        /// Gets or sets a value indicating whether a retry operation is taking place.
        /// </summary>
        public bool IsRetrying
        {
            get { return _isRetrying; }
            set { SetProperty(ref _isRetrying, value); }
        }
        /// <summary>
        /// The unreachable data source.
        /// </summary>
        public IUnreachableDataSource SelectedDataSource
        {
            get { return _selectedDataSource; }
            set { SetProperty(ref _selectedDataSource, value); }
        }
        /// <summary>
        /// Performs an operation to re-establish connection to the unreachable data source.
        /// </summary>
        async void RetryConnection()
        {
            try
            {
                // IsRetrying is set before the await so the view shows the retry state while it
                // runs. It is cleared only in the catch, so after a successful call it stays true.
                IsRetrying = true;
                await _dataSourceLifetimeManager.RetryConnectionToUnreachableDataSource(SelectedDataSource);
            }
            catch (Exception e)
            {
                IsRetrying = false;
                // Because RetryConnection is async void and no caller awaits it, this catch is the
                // only place its failures are handled. Every exception type ends up in a message
                // box.
                System.Windows.MessageBox.Show(e.Message, Properties.Resources.UnreachableDataSourceView_Error);
            }
        }
        /// <summary>
        /// Command for attempting to re-establish a data source connection.
        /// </summary>
        public DelegateCommand RetryCommand { get; }


        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            object dataSource = navigationContext.Parameters["DataSource"];
            // The view is kept only when the parameter is an unreachable source equal to the one
            // already shown. Any other data source fails this test, so the region does not reuse
            // this view for it.
            return dataSource is IUnreachableDataSource && SelectedDataSource.Equals(dataSource);
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The direct cast throws InvalidCastException when the parameter is a different kind
            // of data source.
            SelectedDataSource = (IUnreachableDataSource)navigationContext.Parameters["DataSource"];
        }

        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {

            // Navigation is approved at once, so a tab of this kind never blocks leaving the
            // configuration host.
            continuationCallback(true);
        }
    }
}
