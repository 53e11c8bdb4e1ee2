using System.Collections.Concurrent;
using BrasaZa.Location.Wpf.Events;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;

namespace BrasaZa.Location.Wpf.Services
{
    /// <summary>
    /// TOI File Summary Service to track TOI File Summary data.
    /// This service has TOIFileSummaryProcess and TOIFileSummaryView separate interfaces.
    /// TOIFileSummaryView is designed for View logic.
    /// TOIFileSummaryProcess is designed for ViewModel logic.
    /// </summary>
    public class TOIFileSummaryService : ITOIFileSummaryProcess, ITOIFileSummaryView
    {
        /// <summary>
        /// TOIFileSummaryChanged event to notify TOIFileSummary View to update values.
        /// </summary>
        public event TOIFileSummary TOIFileSummaryChanged;

        #region Member Variables
        /// <summary>
        /// lock not be used for accessing Collections in UI thread.
        /// Mainly used for member variables which having setters and getters for accessing them in non UI thread.
        /// </summary>
        private readonly object _lockData = new object();

        /// <summary>
        /// Keyed by TOI file name; an entry is created the first time a tag from that file is
        /// reported and removed only by ResetTagsReadFromFiles.
        /// </summary>
        private readonly ConcurrentDictionary<string, TOIFileInfo> _fileInfoList =
            new ConcurrentDictionary<string, TOIFileInfo>();

        /// <summary>
        /// Starts true and is set back to true on every reset, so stray tags count as active until
        /// the view turns them off.
        /// </summary>
        private bool _isStrayTagsActive = true;
        #endregion
        #region Constructors
        public TOIFileSummaryService()
        {

        }

        #endregion

        #region Properties
        public bool IsStrayTagsActive
        {
            get
            {
                // The initial value is overwritten under the lock; reads and writes share
                // _lockData so a non-UI thread sees the latest value.
                var tmpStrayTagEnabled = true;
                lock (_lockData)
                {
                    tmpStrayTagEnabled = _isStrayTagsActive;
                }
                return tmpStrayTagEnabled;
            }
            set
            {
                lock (_lockData)
                {
                    _isStrayTagsActive = value;
                }
            }
        }

        public int TotalNoOfTagsRead
        {
            set
            {
                // Handlers run on the calling thread, the tag processing's, and must marshal to
                // the UI themselves.
                TOIFileSummaryChanged?.Invoke(new TOIFileSummaryEventArgs
                {
                    EventType = TOISummaryInfoEventType.OnlyTotalTagsRead,
                    TotalNoOfTagsRead = value,
                    TOIFileName = string.Empty,
                    TotalNoOfTagsReadFromTOIFile = 0
                });
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Method to update TOI File Summary supplied to TOI File Summary View.
        /// It raises TOIFileSummaryChanged event to update the summary view related TOI File Information.
        /// </summary>
        public void SetFileInfoSummary(string toiFilename, bool isTOIFileTagAdded, int totalNoOfTagsRead)
        {
            // The check and the add are separate steps, so two callers racing on a new file name
            // can both miss; TryAdd then keeps only the first entry.
            if (!_fileInfoList.TryGetValue(toiFilename, out var fileInfo))
            {
                // A new entry starts at one tag read regardless of isTOIFileTagAdded, because the
                // first report for a file is taken as one tag seen.
                _fileInfoList.TryAdd(toiFilename,
                    new TOIFileInfo()
                    {
                        TOIFilename = toiFilename,
                        TotalNoOfTagsReadFromTOIFile = 1,
                    });

                TOIFileSummaryChanged?.Invoke(new TOIFileSummaryEventArgs
                {
                    EventType = TOISummaryInfoEventType.FileSummaryInfo,
                    TotalNoOfTagsRead = totalNoOfTagsRead,
                    TOIFileName = toiFilename,
                    TotalNoOfTagsReadFromTOIFile = 1,
                });

                return;
            }

            if (isTOIFileTagAdded)
            {
                // The increment and decrement on TOIFileInfo are not atomic; concurrent calls for
                // the same file can lose a count.
                fileInfo.TotalNoOfTagsReadFromTOIFile++;
                TOIFileSummaryChanged?.Invoke(new TOIFileSummaryEventArgs
                {
                    EventType = TOISummaryInfoEventType.FileSummaryInfo,
                    TotalNoOfTagsRead = totalNoOfTagsRead,
                    TOIFileName = toiFilename,
                    TotalNoOfTagsReadFromTOIFile = fileInfo.TotalNoOfTagsReadFromTOIFile,
                });
            }
            else
            {
                // The count never goes below zero; a removal with nothing counted raises no event.
                if (fileInfo.TotalNoOfTagsReadFromTOIFile > 0)
                {
                    fileInfo.TotalNoOfTagsReadFromTOIFile--;
                    TOIFileSummaryChanged?.Invoke(new TOIFileSummaryEventArgs
                    {
                        EventType = TOISummaryInfoEventType.FileSummaryInfo,
                        TotalNoOfTagsRead = totalNoOfTagsRead,
                        TOIFileName = toiFilename,
                        TotalNoOfTagsReadFromTOIFile = fileInfo.TotalNoOfTagsReadFromTOIFile,
                    });
                }
            }
        }

        /// <summary>
        /// Method to set File Active Status from TOI File Summary View.
        /// </summary>
        public bool SetTOIFileActiveStatus(string toiFilename, bool isActiveStatus)
        {
            var isFileFound = _fileInfoList.ContainsKey(toiFilename);
            if (isFileFound)
            {
                // An unknown file name leaves the dictionary unchanged and makes the method return
                // false.
                _fileInfoList[toiFilename].IsActive = isActiveStatus;
            }
            return isFileFound;
        }


        /// <summary>
        /// Method to get File Active Status from TOI File Summary View.
        /// </summary>
        public bool GetTOIFileActiveStatus(string toiFilename)
        {
            // The indexer throws KeyNotFoundException for a file name that has not been seen since
            // the last reset.
            return _fileInfoList[toiFilename].IsActive;
        }

        /// <summary>
        /// Method to reset tags read from File.
        /// </summary>
        public void ResetTagsReadFromFiles()
        {
            // After Clear, the next report for any file starts its count again at one.
            _fileInfoList.Clear();
            IsStrayTagsActive = true;
        }
        #endregion
    }
}
