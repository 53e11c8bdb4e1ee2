/*
 * Inventory settings that raise PropertyChanged through their own SetProperty, which notifies only
 * when a value really changes. Changing the run scenario, start power, end power or power step
 * recalculates TotalRuns, but only for the MarginTest scenario; other scenarios leave TotalRuns as
 * it was. The auto-implemented properties raise no notification.
 */
using BrasaZa.Configuration;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BrasaZa.Inventory.Wpf.RunScenarios;

namespace BrasaZa.Inventory.Wpf
{
    public class InventorySettings : Settings, INotifyPropertyChanged
    {
        private InventoryRunScenario _runScenarioType;
        /// <summary>
        /// Starts at one run until a margin test recalculates it.
        /// </summary>
        private uint _totalRuns = 1;
        private double _startPower;
        private double _endPower;
        private double _powerStep = 0.25;
        private InventoryViewType _selectedInventoryView;

        /// <summary>
        /// Auto-properties such as this one raise no PropertyChanged when set.
        /// </summary>
        public bool EnableUniqueTagPlot { get; set; }
        
        public InventoryRunScenario RunScenarioType
        {
            get => _runScenarioType;
            set
            {
                // The field is stored before CalculateTotalRuns runs, so the recalculation reads
                // the new value. The three power setters below follow the same order.
                SetProperty(ref _runScenarioType, value);
                CalculateTotalRuns();
            }
        }

        public uint StartDelay { get; set; }
        public uint OnTime { get; set; } = 10;
        public uint OffTime { get; set; }
        public bool BeepOnStart { get; set; }

        public uint TotalRuns
        {
            get => _totalRuns;
            set => SetProperty(ref _totalRuns, value);
        }

        public double StartPower
        {
            get => _startPower;
            set
            {
                SetProperty(ref _startPower, value);
                CalculateTotalRuns();
            }
        }

        public double EndPower
        {
            get => _endPower;
            set
            {
                SetProperty(ref _endPower, value);
                CalculateTotalRuns();
            }
        }

        public double PowerStep
        {
            get => _powerStep;
            set
            {
                SetProperty(ref _powerStep, value);
                CalculateTotalRuns();
            }
        }
        
        public bool PivotTableView { get; set; } = true;
        public bool ShowTableViewTotals { get; set; } = true;

        private void CalculateTotalRuns()
        {
            if (RunScenarioType == InventoryRunScenario.MarginTest)
            {
                // One run per power step, including both ends. Abs makes the order of start and
                // end irrelevant. For example, 20 to 30 with step 0.25 gives 10/0.25 + 1 = 41
                // runs. The cast truncates, so step 3 gives 3.33, which becomes 3, plus 1 for 4
                // runs.
                TotalRuns = (uint)(System.Math.Abs(EndPower - StartPower) / PowerStep) + 1;
            }
        }

        public InventoryViewType SelectedInventoryView
        {
            get => _selectedInventoryView;
            set => SetProperty(ref _selectedInventoryView, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // The static object.Equals handles null on either side. Value types are compared after
            // boxing.
            if (Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is passed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
