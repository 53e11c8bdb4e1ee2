namespace BrasaZa.Inventory.Wpf.ViewModels.Interfaces
{
    using System.Collections.ObjectModel;

    using BrasaZa.Infrastructure;

    using Prism.Commands;

    /// <summary>
    /// Defines the contracts of the inventory list view model.
    /// </summary>
    public interface IInventoryListViewModel
    {
        /// <summary>
        /// Gets the data collection of this instance.
        /// </summary>
        ObservableCollection<InventoryReportData> DataCollection { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is running.
        /// </summary>
        bool IsRunning { get; set; }

        /// <summary>
        /// Gets the navigation to tag memory access command.
        /// </summary>
        DelegateCommand<InventoryReportData> NavigateToTagMemoryAccessCommand { get; }
    }
}
