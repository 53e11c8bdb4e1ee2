/*
 * Gives the configuration host view an object for design-time binding that implements the host
 * view model interface, whose SelectedDataSource has no setter and stays null.
 */
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Wpf.ViewModels.Interfaces;
using Prism.Mvvm;

namespace BrasaZa.DataSources.Wpf.ViewModels
{
    public class DataSourceConfigurationHostViewModelDesigner : BindableBase, IDataSourceConfigurationHostViewModel
    {
        /// <summary>
        /// The currently selected data source.
        /// </summary>
        public IDataSource SelectedDataSource { get; }
    }
}
