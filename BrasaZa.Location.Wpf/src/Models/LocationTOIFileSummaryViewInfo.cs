using Prism.Mvvm;

namespace BrasaZa.Location.Wpf.Models
{
    /// <summary>
    /// This class is used as dispaly model on LocationTOIFileSummaryView
    /// </summary>
    public class LocationTOIFileSummaryViewInfo : BindableBase
    {
        #region Private Variables

        private string _toiFilename;
        private int _noOfTagsRead;
        private int _totalTagsInFile;
        private string _percentageOfTagsRead;
        private bool _isActive;
        #endregion

        #region Constructor
        public LocationTOIFileSummaryViewInfo()
        {

        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Property to set get TOI Filename
        /// </summary>
        public string TOIFilename
        {
            get { return _toiFilename; }
            // This setter raises no change notification, so the file name must be set before the
            // item is bound.
            set { _toiFilename = value; }
        }

        /// <summary>
        /// Property to set/get No. of Tags read from TOI file.
        /// </summary>
        public int NoOfTagsRead
        {
            get { return _noOfTagsRead; }
            set
            {
                _noOfTagsRead = value;
                // Raises PropertyChanged with the caller's property name so the bound cell
                // refreshes.
                RaisePropertyChanged();
            }
        }



        /// <summary>
        /// Property to update Total No. Of Tag Of Interestr in a File.
        /// </summary>
        public int TotalNoOfTagsInFile
        {
            get { return _totalTagsInFile; }
            // Unlike the read count, this setter raises no notification; a later change does not
            // reach a bound view.
            set { _totalTagsInFile = value; }
        }

        /// <summary>
        /// Property to set/get Percentage of tags Read in a file.
        /// </summary>
        public string PercentageOfTagsRead
        {
            get { return _percentageOfTagsRead; }
            // Held as preformatted text, so the percentage is formatted by the code that sets it.
            set
            {
                _percentageOfTagsRead = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Property to set/get Active Status of a File.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                RaisePropertyChanged();
            }
        }
        #endregion
    }
}
