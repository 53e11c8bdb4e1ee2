/*
 * Builds the live tag list of an inventory run. Each tag report either updates the row already
 * kept for that tag or adds a new numbered row. Each stopwatch tick refreshes every row's time
 * since last seen and publishes the unique tag count. Approval of a start, with or without a
 * warning, clears the rows and marks the run active, and a finished stop marks it inactive; while
 * a run is active, the command that opens tag memory access for a row is disabled.
 */
using System;
using System.Collections.ObjectModel;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory.Events;
using BrasaZa.Inventory.Wpf.Events;
using BrasaZa.Inventory.Wpf.Models;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;
using BrasaZa.Showcases.Events;
using BrasaZa.Showcases.Interfaces;
using Prism.Commands;
using Prism.Events;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
    public class InventoryListViewModel : AbstractInventoryContentViewModel, IInventoryListViewModel
    {
        private readonly ISessionStopwatch _sessionStopwatch;
        private readonly IEventAggregator _eventAggregator;

        private bool _isRunning;

        public InventoryListViewModel(ISessionStopwatch sessionStopwatch, IEventAggregator eventAggregator) : base(
            eventAggregator)
        {
            _sessionStopwatch = sessionStopwatch;
            _eventAggregator = eventAggregator;

            _sessionStopwatch.TimeElapsed += SessionStopwatchOnTimeElapsed;

            this.NavigateToTagMemoryAccessCommand = new DelegateCommand<InventoryReportData>(
                NavigateToTagMemoryAccess, CanNavigateToTagMemoryAccess);

            // These subscriptions are made once in the constructor rather than on navigation, so
            // the running state and clearing follow the showcase even while this view is not
            // shown.
            eventAggregator.GetEvent<ShowcaseStartApprovedEvent>().Subscribe(() =>
            {
                UpdateIsRunning(true);

                ReadCountTracker.Clear();
                DataCollection.Clear();
            });
            eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Subscribe(() => { UpdateIsRunning(false); });
            eventAggregator.GetEvent<ShowcaseStartApprovedEventWithWarning>().Subscribe((msg) =>
            {
                UpdateIsRunning(true);

                ReadCountTracker.Clear();
                DataCollection.Clear();
            });
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetProperty(ref _isRunning, value); }
        }

        /// <summary>
        /// Keyed for lookup of repeat reads, while DataCollection keeps the same rows in first-seen
        /// order for display.
        /// </summary>
        public ObservableDictionary<string, InventoryReportData> ReadCountTracker { get; } =
            new ObservableDictionary<string, InventoryReportData>();

        public ObservableCollection<InventoryReportData> DataCollection { get; } =
            new ObservableCollection<InventoryReportData>();

        public DelegateCommand<InventoryReportData> NavigateToTagMemoryAccessCommand { get; }

        private bool CanNavigateToTagMemoryAccess(InventoryReportData reportData)
        {
            // Memory access is offered only between runs.
            return !IsRunning;
        }

        private void NavigateToTagMemoryAccess(InventoryReportData reportData)
        {
            _eventAggregator.GetEvent<TagMemoryAccessRequestedEvent>().Publish(
                new TagInformation(reportData.Epc, reportData.Tid, reportData.LastReadFrom));
        }

        private void UpdateIsRunning(bool isRunning)
        {
            IsRunning = isRunning;
            // The command caches its can-execute result, so it has to be told to requery whenever
            // IsRunning changes.
            NavigateToTagMemoryAccessCommand.RaiseCanExecuteChanged();
        }

        private void SessionStopwatchOnTimeElapsed(object sender, TimeElapsedEventArgs e)
        {
            foreach (var reportData in ReadCountTracker.Values)
            {
                reportData.RefreshTimeSinceLastSeen(e.ElapsedTime);
            }

            // The count is the number of distinct keys seen since the last start, e.g. three
            // different tags read many times give 3.
            _eventAggregator.GetEvent<UniqueTagEvent>().Publish(new UniqueTagUpdate()
            {
                UniqueTagCount = ReadCountTracker.Count, ElapsedTime = e.ElapsedTime
            });
        }

        protected override void InventoryTagReportReceived(InventoryTagReport inventoryTagReport)
        {
            var time = _sessionStopwatch.ElapsedTime;
            if (ReadCountTracker.TryGetValue(inventoryTagReport.Epc + "" + inventoryTagReport.Tid,
                out var reportData))
            {
                // A repeat read updates the existing row in place and adds no new row.
                reportData.NewTagRead(inventoryTagReport, time);
            }
            else
            {
                var item = new InventoryReportData(inventoryTagReport, _sessionStopwatch.ElapsedTime);
                ReadCountTracker.Add(item.EpcTidKey, item);
                // The row number is taken after the add, so rows count from 1 in first-seen order:
                // the third distinct tag gets row 3.
                item.RowNumber = ReadCountTracker.Count;
                DataCollection.Add(item);
            }
        }

        protected override void InventoryAction(DataSourceAction dataSourceAction)
        {
        }
    }
}
