/*
 * Implements the list view model interface with a fixed two-row DataCollection built in the
 * constructor, so a bound list has rows to lay out without any services.
 */
using System;
using System.Collections.ObjectModel;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;
using BrasaZa.Showcases.Wpf.ViewModels.Interfaces;
using Prism.Commands;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
    public class InventoryListViewModelDesigner : IInventoryListViewModel
    {
        public InventoryListViewModelDesigner()
        {
            var data = new ObservableCollection<InventoryReportData>();
            data.Add(new InventoryReportData(new InventoryTagReport(DateTime.Now,
                new Epc(new ushort[] { 0, 1, 2, 3, 4, 5 }),
                null, 1, new Tid(new ushort[] { 6, 7, 8, 9, 10, 11 }), 1, 900, 30, 0, 0), TimeSpan.Zero));
            // The second row gets an elapsed time of 1 hour, 23 minutes and 4.56 seconds, so time
            // columns show a non-zero value.
            data.Add(new InventoryReportData(new InventoryTagReport(DateTime.Now,
                new Epc(new ushort[] { 6, 7, 8, 9, 10, 11 }),
                null, 2, new Tid(new ushort[] { 0, 1, 2, 3, 4, 5 }), 2, 905, 30, 0, 0),
                TimeSpan.Parse("1:23:04.56")));
            DataCollection = data;
        }

        public ObservableCollection<InventoryReportData> DataCollection { get; }
        /// <summary>
        /// Left null, so no row command is bound, and IsRunning keeps its default of false.
        /// </summary>
        public DelegateCommand<InventoryReportData> NavigateToTagMemoryAccessCommand { get; }
        public bool IsRunning { get; set; }
    }
}
