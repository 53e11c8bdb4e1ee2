/*
 * Fills the "DataSourceConfigurationRegion" with the configuration tabs that fit one data source.
 * On navigation it takes the data source from the "DataSource" parameter and asks the registry for
 * view names matching that object's runtime type. It then empties the region, navigates each view
 * into it with the same parameter, and activates one tab. When leaving, active tabs are told first
 * and the region is emptied; before leaving, each active tab may veto the navigation.
 */
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Wpf.Interfaces;
using BrasaZa.DataSources.Wpf.ViewModels.Interfaces;
using Prism.Common;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrasaZa.DataSources.Wpf.ViewModels
{
    public class DataSourceConfigurationHostViewModel : BindableBase, IDataSourceConfigurationHostViewModel, IConfirmNavigationRequest
    {
        readonly IConfigurationViewRegistry _configurationViewRegistry;
        readonly IRegionManager _regionManager;
        IDataSource _selectedDataSource;

        public DataSourceConfigurationHostViewModel(IConfigurationViewRegistry configurationViewRegistry, IRegionManager regionManager)
        {
            _configurationViewRegistry = configurationViewRegistry;
            _regionManager = regionManager;
        }

        /// <summary>
        /// The curretly selected data source.
        /// </summary>
        public IDataSource SelectedDataSource
        {
            get { return _selectedDataSource; }
            private set { SetProperty(ref _selectedDataSource, value); }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The "as" cast yields null when the parameter is missing or is not an IDataSource.
            IDataSource selectedDataSource = navigationContext.Parameters["DataSource"] as IDataSource;
            SelectedDataSource = selectedDataSource;

            // An empty string means no tab is singled out. If the "Showcase" value is not a
            // string, the "as" cast makes it null, which has the same effect.
            string tabToShowcase = "";
            foreach (var pair in navigationContext.Parameters)
            {
                if (pair.Key == "Showcase") tabToShowcase = pair.Value as string;
            }

            IEnumerable<string> viewNames = _configurationViewRegistry.ResolveAllConfigurationViewNames(selectedDataSource.GetType());
            var configurationRegion = _regionManager.Regions["DataSourceConfigurationRegion"];
            // The region is cleared before navigating so that tabs left from a previously shown
            // data source do not stay in it.
            configurationRegion.RemoveAll();

            // Every tab gets the same data source under the "DataSource" key, which tab view
            // models read in their own OnNavigatedTo.
            var navigationParameters = new NavigationParameters { { "DataSource", selectedDataSource } };
            object viewToActivate = null;

            foreach (var viewName in viewNames)
            {
                _regionManager.RequestNavigate("DataSourceConfigurationRegion", viewName, navigationParameters);

                // The match is a substring test on the view name: a Showcase of "Unreachable"
                // matches "UnreachableDataSourceConfigurationView". The region's last view is
                // taken to be the one just navigated in. When several views match, the last one
                // wins.
                if (!string.IsNullOrEmpty(tabToShowcase) && viewName.Contains(tabToShowcase))
                {
                    viewToActivate = configurationRegion.Views.LastOrDefault();
                }
            }

            if (viewToActivate == null)
            {
                // The first view in the region is used when no name matched or when no showcase
                // was given.
                viewToActivate = configurationRegion.Views.FirstOrDefault();
            }
            configurationRegion.Activate(viewToActivate);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            var configurationRegion = _regionManager.Regions["DataSourceConfigurationRegion"];
            // Active tabs and their view models get OnNavigatedFrom before they are removed, so
            // they see the host being left.
            foreach (var view in configurationRegion.ActiveViews)
            {
                MvvmHelpers.ViewAndViewModelAction<INavigationAware>(view, n => n.OnNavigatedFrom(navigationContext));
            }
            configurationRegion.RemoveAll();
        }

        /// <summary>
        /// Every tab that asks receives the same continuationCallback, so with several such tabs
        /// the callback can be called more than once.
        /// </summary>
        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            var configurationRegion = _regionManager.Regions["DataSourceConfigurationRegion"];
            var asked = false;
            // A copy: a tab that answers at once lets navigation go on, which empties the region.
            foreach (var view in configurationRegion.ActiveViews.ToList())
            {
                // Each active tab may veto leaving; with none that asks, navigation goes on.
                MvvmHelpers.ViewAndViewModelAction<IConfirmNavigationRequest>(view, n =>
                {
                    asked = true;
                    n.ConfirmNavigationRequest(navigationContext, continuationCallback);
                });
            }
            if (!asked)
            {
                continuationCallback(true);
            }
        }
    }
}
