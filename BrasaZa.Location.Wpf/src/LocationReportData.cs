/*
 * Prism-bindable object that holds the tag report given to its constructor in a private field.
 */
using Prism.Mvvm;

namespace BrasaZa.Location.Wpf
{
    public class LocationReportData : BindableBase
    {
        private readonly LocationTagReport _locationTagReport;

        public LocationReportData(LocationTagReport locationTagReport)
        {
            _locationTagReport = locationTagReport;
        }
    }
}
