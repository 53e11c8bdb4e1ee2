/*
 * Wraps an Impinj AntennaConfig as a bindable antenna, using its port number as the id and reading
 * and writing its enabled flag directly.
 */
using Prism.Mvvm;
using System.ComponentModel;
using BrasaZa.DataSources;
using Impinj.OctaneSdk;


namespace BrasaZa.OctaneSdk.Wpf
{
    public class OctaneSdkAntenna : BindableBase, IAntenna, INotifyPropertyChanged
    {
        private readonly AntennaConfig _antennaConfig;

        public OctaneSdkAntenna(AntennaConfig antennaConfig)
        {
            _antennaConfig = antennaConfig;
        }

        public int AntennaId => _antennaConfig.PortNumber;

        public bool IsEnabled
        {
            get => _antennaConfig.IsEnabled;
            set 
            {
                _antennaConfig.IsEnabled = value;
                // Raised on each write, even an unchanged value, unlike SetProperty.
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }
    }
}
