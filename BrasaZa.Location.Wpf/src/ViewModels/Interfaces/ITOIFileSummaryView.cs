using BrasaZa.Location.Wpf.Events;

namespace BrasaZa.Location.Wpf.ViewModels.Interfaces
{
    /// <summary>
    /// Interface to TOI File Summary View.
    /// </summary>
    public interface ITOIFileSummaryView
    {
        /// <summary>
        /// Event to notify TOI File summary view.
        /// </summary>
        event TOIFileSummary TOIFileSummaryChanged;

        /// <summary>
        /// Property to Set/Get StrayTag Active status.
        /// </summary>
        bool IsStrayTagsActive { set; get; }

        /// <summary>
        /// Method to set TOI File Active Status.
        /// </summary>
        bool SetTOIFileActiveStatus(string toiFilename, bool isActiveStatus);
    }
}
