/*
 * Drives the direction showcase by turning each incoming DirectionTagReport into a row in
 * TagCollection and an animated marker in AnimatedTagCollection, both matched by Epc. It keeps the
 * active, inactive and total counts in step. Starting configures the tag logger, runs the base
 * start, then clears both collections and the counts; stopping halts every row's one-second timer.
 * An entrance adds or refreshes a tag, an exit freezes its row and marks its marker as exited, and
 * a sector change moves the marker.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Direction.Wpf.Properties;
using BrasaZa.Direction.Wpf.ViewModels.Interfaces;
using BrasaZa.Showcases.Events;
using BrasaZa.Showcases.Wpf;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.Toi.Interfaces;
using BrasaZa.UI.Infrastructure.Interfaces;
using Prism.Events;
using Prism.Regions;

namespace BrasaZa.Direction.Wpf.ViewModels
{
    public class DirectionViewModel : BaseShowcaseViewModel<IDirectionDataSourceManager, IDirectionDataSource,
        DirectionTagReport>, IDirectionViewModel
    {
        private readonly IEnabledTagOfInterestManager _enabledTagOfInterestManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ITagLogManager _tagLogManager;
        private readonly IDirectionDataSourceManager _directionDataSourceManager;

        private int _activeTagCount;
        private int _inactiveTagCount;
        private int _totalTagCount;

        public DirectionViewModel(IDirectionDataSourceManager dataSourceManager, 
                                  IEventAggregator eventAggregator,
                                  IRegionManager regionManager, 
                                  IDispatcherWrapper dispatcherWrapper, 
                                  IEnabledTagOfInterestManager enabledTagOfInterestManager,
                                  ITagLogManager tagLogManager) : base(dataSourceManager,
                                                                       eventAggregator, 
                                                                       regionManager,
                                                                       dispatcherWrapper,
                                                                       tagLogManager)
        {
            _eventAggregator = eventAggregator;
            _enabledTagOfInterestManager = enabledTagOfInterestManager;
            _tagLogManager = tagLogManager;
            _directionDataSourceManager = dataSourceManager;

            TagCollection = new ObservableCollection<DirectionReportData>();
            AnimatedTagCollection = new ObservableCollection<DirectionAnimatedTag>();
            _eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Subscribe(ShowcaseStartRequested);
        }

        protected override string ShowcaseName => Resources.Direction_ShowcaseName;

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance when navigating to the view instead
            // of creating a new one.
            return true;
        }

        public ObservableCollection<DirectionReportData> TagCollection { get; }
        public ObservableCollection<DirectionAnimatedTag> AnimatedTagCollection { get; }

        public int ActiveTagCount
        {
            get => _activeTagCount;
            set => SetProperty(ref _activeTagCount, value);
        }

        public int InactiveTagCount
        {
            get => _inactiveTagCount;
            set => SetProperty(ref _inactiveTagCount, value);
        }

        public int TotalTagCount
        {
            get => _totalTagCount;
            set => SetProperty(ref _totalTagCount, value);
        }

        public IDirectionDataSourceManager DirectionDataSourceManager => DataSourceManager;

        private void ShowcaseStartRequested()
        {
            if (_isActiveShowcase)
            {
                _eventAggregator.GetEvent<ShowcaseStartApprovedEvent>().Publish();
            }
        }

        protected override async Task StartAsync()
        {
            // Both headers are set before the logger is requested for the current time, and all of
            // this happens before the base start.
            _tagLogManager.UpdateConfigurationHeader(_directionDataSourceManager.GetConfigurationHeader());
            _tagLogManager.UpdateFieldHeader(_directionDataSourceManager.GetFieldHeader());
            await _tagLogManager.GetConfiguredLogger(System.DateTime.Now);
            await base.StartAsync();
            // Clearing after the base start drops rows from the previous run. Their timers are
            // stopped by StopAsync, not here.
            TagCollection.Clear();
            AnimatedTagCollection.Clear();
            UpdateTagCounts();
            _eventAggregator.GetEvent<ShowcaseStartFinishedEvent>().Publish();
        }

        protected override async Task StopAsync()
        {
            await base.StopAsync();
            // Each row's timer is stopped so that InViewTime freezes at its final value. The rows
            // stay in the collection.
            foreach (DirectionReportData tag in TagCollection)
            {
                tag.StopDispatcherTimer();
            }
            _eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Publish();
        }

        protected override void ReaderEventReceived(DataSources.ReaderEvent readerEvent)
        {
        }

        protected override void TagReceivedReport(DirectionTagReport tagReport)
        {
            // A new row is built for every report, but its timer only starts for UturnEntrance.
            // Rows made for other types and then dropped do not tick.
            DirectionReportData directionTagReport = new DirectionReportData(tagReport);

            // Returns the first row for this Epc. New rows are inserted at index 0, so when a tag
            // has several rows this is the most recently added one.
            DirectionReportData directionReport =
                TagCollection.FirstOrDefault(r => r.Epc == directionTagReport.Epc);

            DirectionAnimatedTag animatedTag =
                AnimatedTagCollection.FirstOrDefault(r => r.Epc == directionTagReport.Epc);
            switch (tagReport.DirectionReportType)
            {
                case DirectionReportType.UturnExit:
                    // An exit for a tag that has no row or no marker is ignored.
                    if (directionReport == null || animatedTag == null)
                    {
                        break;
                    }

                    animatedTag.ExitSector = animatedTag.CurrentSector = directionTagReport.LastSeenSector;
                    animatedTag.ReportType = DirectionReportType.UturnExit;
                    // The seconds counted so far are copied before the old timer stops. The
                    // replacement is an exit row whose timer never starts, so its time stays
                    // fixed, and replacing by index keeps the row's place in the list.
                    directionTagReport.InViewTime = directionReport.InViewTime;
                    directionReport.StopDispatcherTimer();
                    TagCollection[TagCollection.IndexOf(directionReport)] = directionTagReport;
                    UpdateTagCounts();

                    break;
                case DirectionReportType.UturnEntrance:
                    
                    // A repeated entrance only refreshes the row. Its replacement carries over the
                    // time already counted, and the old row's timer is stopped here.
                    if (directionReport != null
                        && directionReport.DirectionReportType == DirectionReportType.UturnEntrance)
                    {
                        directionTagReport.InViewTime = directionReport.InViewTime;
                        directionReport.StopDispatcherTimer();
                        TagCollection[TagCollection.IndexOf(directionReport)] = directionTagReport;
                    }
                    else
                    {    
                        // This branch runs for a new tag or for one whose row is an exit. Remove
                        // drops any old marker and just returns false when there is none. The old
                        // exit row stays in TagCollection, and the new entrance row goes on top.
                        AnimatedTagCollection.Remove(animatedTag);
                        // The tag-of-interest lookup supplies an optional colour from its first
                        // item. When that item is null, the marker gets a null colour.
                        var TOI = _enabledTagOfInterestManager[tagReport.Epc];
                        DirectionAnimatedTag newDirectionReport = new DirectionAnimatedTag(tagReport, TOI.Item1?.Color);
                        AnimatedTagCollection.Add(newDirectionReport);
                        TagCollection.Insert(0, directionTagReport);
                    }
                    UpdateTagCounts();
                    break;
                case DirectionReportType.ActiveSectorChanged:
                    // Sector changes for tags with no row are dropped. Only the row's
                    // LastSeenSector and the marker's CurrentSector move; the row itself is not
                    // replaced.
                    if (directionReport != null)
                    {
                        if (directionReport.LastSeenSector != directionTagReport.LastSeenSector)
                        {
                            directionReport.LastSeenSector = directionTagReport.LastSeenSector;
                        }

                        animatedTag.CurrentSector = directionTagReport.LastSeenSector;
                    }

                    break;
            }
        }

        void UpdateTagCounts()
        {
            // Groups rows by Epc and keeps the first row of each group, which is the newest
            // because entrances insert at index 0. For example, rows [A entrance, B exit, A exit]
            // give a total of 2, with 1 active and 1 inactive.
            var tagCollection = (from t in TagCollection
                                 group t by t.Epc
                into grp
                                 select (from r in grp
                                         select r).First());

            // The query is deferred, so each Count enumerates TagCollection again.
            TotalTagCount = tagCollection.Count();
            ActiveTagCount = tagCollection.Count(t => t.DirectionReportType == DirectionReportType.UturnEntrance);
            InactiveTagCount = tagCollection.Count(tag => tag.DirectionReportType == DirectionReportType.UturnExit);
        }
    }
}
