namespace BrasaZa.Location.Wpf.ViewModels.Interfaces
{
    /// <summary>
    /// Interface to maintain TOI File Summary from TOI file processing.
    /// </summary>
    public interface ITOIFileSummaryProcess
    {
        /// <summary>
        /// Read-only here; only the summary view side can change it.
        /// </summary>
        bool IsStrayTagsActive { get; }

        int TotalNoOfTagsRead { set; }

        /// <summary>
        /// isTagAdded true counts one more tag from the file, false one fewer, not going below
        /// zero.
        /// </summary>
        void SetFileInfoSummary(string toiFilename, bool isTagAdded, int totalNoOfTagsRead);
        bool GetTOIFileActiveStatus(string toiFilename);
        void ResetTagsReadFromFiles();
    }
}
