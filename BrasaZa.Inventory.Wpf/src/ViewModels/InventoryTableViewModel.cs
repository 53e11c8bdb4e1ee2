/*
 * Keeps a tag count table for an inventory run. A Start action replaces the table with one built
 * from the enabled tags of interest and the enabled readers, and each tag report increments the
 * count for its EPC and reader. The saved PivotTableView setting chooses which of the two table
 * types is built. Settings load only after the base class has made its subscriptions on
 * navigation.
 */
using System.Linq;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Inventory.Wpf.Models;
using BrasaZa.Inventory.Wpf.Models.Interfaces;
using BrasaZa.Inventory.Wpf.Properties;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;
using BrasaZa.Toi.Interfaces;
using Prism.Events;
using Prism.Regions;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
    public class InventoryTableViewModel : AbstractInventoryContentViewModel, IInventoryTableViewModel
    {
        private readonly IEnabledTagOfInterestManager _enabledTagOfInterestManager;
        private readonly IInventoryDataSourceManager _inventoryDataSourceManager;
        private readonly ISettingsManager _settingsManager;
        private ITagTableSummary _toiTagTableSummary;
        private InventorySettings _settings;

        public InventoryTableViewModel(IEventAggregator eventAggregator, IEnabledTagOfInterestManager
            enabledTagOfInterestManager, IInventoryDataSourceManager inventoryDataSourceManager, ISettingsManager settingsManager) :
            base(eventAggregator)
        {
            _enabledTagOfInterestManager = enabledTagOfInterestManager;
            _inventoryDataSourceManager = inventoryDataSourceManager;
            _settingsManager = settingsManager;
        }

        public ITagTableSummary TagTableSummary
        {
            get { return _toiTagTableSummary; }
            set { SetProperty(ref _toiTagTableSummary, value); }
        }

        public InventorySettings Settings
        {
            get { return _settings; }
            set { SetProperty(ref _settings, value); }
        }

        protected override void InventoryTagReportReceived(InventoryTagReport inventoryTagReport)
        {
            // The report holds its reader through a weak reference; if that reader is gone, the
            // report is dropped instead of counted.
            if (inventoryTagReport.DataSource.TryGetTarget(out var dataSource))
            {
                TagTableSummary.IncrementCount(inventoryTagReport.Epc, dataSource);
            }
        }

        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            Settings = await _settingsManager.LoadSettings<InventorySettings>(Resources.Inventory_ShowcaseName);
        }

        protected override void InventoryAction(DataSourceAction dataSourceAction)
        {
            // Only Start rebuilds the table, so counts stay through a stop or any other action
            // until the next start.
            if (dataSourceAction != DataSourceAction.Start)
            {
                return;
            }

            // Each enabled entry contributes its own TagsOfInterest, so the summary gets one group
            // per entry.
            var toiList = _enabledTagOfInterestManager.EnabledTagsOfInterest.Select((itoi) => itoi.TagsOfInterest);
            var readers = _inventoryDataSourceManager.EnabledDataSources;

            // The two summary types take the same two inputs in opposite order.
            if (Settings.PivotTableView)
            {
                TagTableSummary = new ToiTagTableSummary(toiList, readers);
            }
            else
            {
                TagTableSummary = new DataSourceTagTableSummary(readers, toiList);
            }
        }
    }

}
