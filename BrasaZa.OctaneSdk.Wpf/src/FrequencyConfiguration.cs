/*
 * Wraps a frequency with a selection flag; both setters notify bound views through SetProperty,
 * and ToString gives the text shown.
 */
using Prism.Mvvm;

namespace BrasaZa.OctaneSdk.Wpf
{
    public class FrequencyConfiguration : BindableBase
    {
        private bool _isSelected;
        private double _frequency;

        public FrequencyConfiguration(double frequency, bool isSelected)
        {
            Frequency = frequency;
            IsSelected = isSelected;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public double Frequency
        {
            get { return _frequency; }
            set { SetProperty(ref _frequency, value); }
        }

        public override string ToString()
        {
            // For 915.25 this gives "915.25 MHz", formatted with the current culture.
            return $"{Frequency} MHz";
        }
    }
}
