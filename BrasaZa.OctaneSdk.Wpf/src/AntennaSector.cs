/*
 * Pairs a fixed sector number with an enabled flag whose setter notifies bound views.
 */
using System.Windows;
using Prism.Mvvm;


namespace BrasaZa.OctaneSdk.Wpf
{
    public class AntennaSector : BindableBase
    {
        private bool _enabled;

        public AntennaSector(int sector, bool enabled)
        {
            Sector = sector;
            // Sets the field directly, so construction raises no change notification.
            _enabled = enabled;
        }

        public int Sector { get; }

        public bool Enabled
        {
            get { return _enabled; }
            set { SetProperty(ref _enabled, value); }
        }
    }
}
