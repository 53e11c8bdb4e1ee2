using System;

namespace BrasaZa.Location.Wpf.Events
{
    /// <summary>
    /// Delegate defined to raise TOIFileSummaryChanged event.
    /// </summary>
    /// <param name="args"></param>
    public delegate void TOIFileSummary(TOIFileSummaryEventArgs args);

    /// <summary>
    /// Event argument used to get TOIFileSummary related information.
    /// </summary>
    public class TOIFileSummaryEventArgs : EventArgs
    {
        /// <summary>
        /// TOI Filename.
        /// </summary>
        public string TOIFileName { get; set; }

        /// <summary>
        /// No. of Tags Read from TOI File.
        /// </summary>
        public int TotalNoOfTagsReadFromTOIFile { get; set; }

        /// <summary>
        /// Total no. of tags read from an experience.
        /// </summary>
        public int TotalNoOfTagsRead { get; set; }

        /// <summary>
        /// To check whether the event raised to update TOI File summary or only total no of tags read from an experience. 
        /// </summary>
        public TOISummaryInfoEventType EventType { get; set; }
    }
}
