/*
 * Keeps two bindable lists of tag-of-interest read counts in step with a summary source while a
 * showcase runs. One list has a row for each enabled tag-of-interest file, and the other has a
 * single row for stray tags. The constructor subscribes to showcase start and stop events, which
 * attach and detach the summary-change handler; a start also rebuilds both lists. Each summary
 * change is run on the dispatcher, updates the matching file row, and sets the stray count to the
 * overall count minus the sum of all file rows. A property change on any row sends that row's
 * IsActive flag back to the summary source.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using BrasaZa.Location.Wpf.Events;
using BrasaZa.Location.Wpf.Models;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using BrasaZa.Showcases.Events;
using BrasaZa.Toi.Interfaces;
using BrasaZa.UI.Infrastructure.Interfaces;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace BrasaZa.Location.Wpf.ViewModels
{
   public class LocationTOISummaryViewModel : BindableBase, INavigationAware
   {
      private readonly IEnabledTagOfInterestManager _enabledTagOfInterestManager;
      private readonly IEventAggregator _eventAggregator;
      private readonly ITOIFileSummaryView _toiFileSummaryView;
      private readonly IDispatcherWrapper _dispatcherWrapper;
      /// <summary>
      /// Overall tags-read count from the latest summary change, kept only to derive the stray
      /// count.
      /// </summary>
      private int _totalNoOfTags;

      public ObservableCollection<LocationTOIFileSummaryViewInfo> DataCollection { get; } =
         new ObservableCollection<LocationTOIFileSummaryViewInfo>();
      public ObservableCollection<LocationTOIFileSummaryViewInfo> StrayFileDataCollection { get; } =
         new ObservableCollection<LocationTOIFileSummaryViewInfo>();


      public LocationTOISummaryViewModel(IEventAggregator eventAggregator,
                                         IDispatcherWrapper dispatcherWrapper,
                                         IEnabledTagOfInterestManager enabledTagOfInterestManager,
                                         ITOIFileSummaryView toiFileSummaryView)
      {
         _eventAggregator = eventAggregator;
         _dispatcherWrapper = dispatcherWrapper;
         _enabledTagOfInterestManager = enabledTagOfInterestManager;
         _toiFileSummaryView = toiFileSummaryView;
         // Nothing is loaded or updated until a showcase start finishes, so both lists stay empty
         // before then.
         _eventAggregator.GetEvent<ShowcaseStartFinishedEvent>().Subscribe(() => { StartLocationShowcase(); });
         _eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Subscribe(() => { StopLocationShowcase(); });
      }

      private void StartLocationShowcase()
      {
         // Each start adds one handler and each stop removes one, so starts and stops are expected
         // to alternate.
         _toiFileSummaryView.TOIFileSummaryChanged += TOIFileSummaryView_TOIFileSummaryChanged;
         LoadData();
         // Index 0 is safe here because LoadData has just added exactly one stray row.
         StrayFileDataCollection[0].NoOfTagsRead = 0;
      }

      private void StopLocationShowcase()
      {
         _toiFileSummaryView.TOIFileSummaryChanged -= TOIFileSummaryView_TOIFileSummaryChanged;
      }

      

      private void StrayViewInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         SetPropertyChanged(true, sender, e.PropertyName);
      }

      private void LoadData()
      {
         // The list is copied before handlers are removed; Clear does not unhook them, so old rows
         // would otherwise keep pushing IsActive changes to the summary source.
         DataCollection.ToList().ForEach(toiFileViewInfo =>
         {
            toiFileViewInfo.PropertyChanged -= LocationTOIFileSummaryViewInfo_PropertyChanged;
         });

         DataCollection.Clear();

         StrayFileDataCollection.ToList().ForEach(toiStrayFileViewInfo =>
         {
            toiStrayFileViewInfo.PropertyChanged -= StrayViewInfo_PropertyChanged;
         });
         
         StrayFileDataCollection.Clear();


         // The stray row has no file and no total; its count is only ever derived from the overall
         // count.
         var strayTOIFile = new LocationTOIFileSummaryViewInfo()
         {
            TOIFilename = "",
            NoOfTagsRead = 0,
            TotalNoOfTagsInFile = 0,
            PercentageOfTagsRead = 0d.ToString("P"),
            IsActive = true
         };
         strayTOIFile.PropertyChanged += StrayViewInfo_PropertyChanged;
         StrayFileDataCollection.Add(strayTOIFile);
         
         // Each row starts at zero read, and its total is the number of tags in that file.
         foreach (var internalToi in _enabledTagOfInterestManager.EnabledTagsOfInterest)
         {
            var locationTOIFileSummaryViewInfo = new LocationTOIFileSummaryViewInfo()
            {
               TOIFilename = internalToi.TagsOfInterest.Name,
               NoOfTagsRead = 0,
               TotalNoOfTagsInFile = internalToi.TagsOfInterest.Tags.Count,
               PercentageOfTagsRead = 0d.ToString("P"),
               IsActive = true,
            };

            locationTOIFileSummaryViewInfo.PropertyChanged +=
               LocationTOIFileSummaryViewInfo_PropertyChanged;

            DataCollection.Add(locationTOIFileSummaryViewInfo);
         }
      }

      private void TOIFileSummaryView_TOIFileSummaryChanged(TOIFileSummaryEventArgs args)
      {
         // Summary changes may arrive off the UI thread, so row updates are queued to the
         // dispatcher at Render priority.
         _dispatcherWrapper.BeginInvoke(
            () =>
            {
               var totalTOITagsRead = 0;

               foreach (var viewInfo in DataCollection)
               {
                  // Only a file-summary event updates a row, and only the row whose filename
                  // matches, but every row's count is still added to the sum.
                  if (args.EventType == TOISummaryInfoEventType.FileSummaryInfo
                      && (viewInfo.TOIFilename == args.TOIFileName))
                  {
                     viewInfo.NoOfTagsRead = args.TotalNoOfTagsReadFromTOIFile;
                     // For example, 3 read out of 12 gives 0.25, which "P" formats as a percentage
                     // for the current culture.
                     viewInfo.PercentageOfTagsRead =
                        ((double)viewInfo.NoOfTagsRead / (double)viewInfo.TotalNoOfTagsInFile).ToString("P");
                  }
                  totalTOITagsRead += viewInfo.NoOfTagsRead;
               }

               _totalNoOfTags = args.TotalNoOfTagsRead;
               // For example, file rows at 3 and 2 with an overall count of 10 leave 5 stray tags.
               var totalTagsRead = _totalNoOfTags - totalTOITagsRead;
               StrayFileDataCollection[0].NoOfTagsRead = totalTagsRead;
            }, System.Windows.Threading.DispatcherPriority.Render);
      }


      private void LocationTOIFileSummaryViewInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         SetPropertyChanged(false, sender, e.PropertyName);
      }

      /// <summary>
      /// isStray picks the target: the stray row sets a single flag, while a file row sets the flag
      /// for its own filename.
      /// </summary>
      private void SetPropertyChanged(bool isStray, object sender, string propertyName)
      {
         if (isStray)
         {
            var view = sender as LocationTOIFileSummaryViewInfo;
            _toiFileSummaryView.IsStrayTagsActive = view.IsActive;
         }
         else
         {
            var view = sender as LocationTOIFileSummaryViewInfo;
            _toiFileSummaryView.SetTOIFileActiveStatus(view.TOIFilename, view.IsActive);
         }
      }

      public bool IsNavigationTarget(NavigationContext navigationContext)
      {
         // Returns true, so navigation always reuses this instance rather than creating a new one.
         return true;
      }

      public void OnNavigatedFrom(NavigationContext navigationContext)
      {
      }

      public void OnNavigatedTo(NavigationContext navigationContext)
      {
      }
   }
}
