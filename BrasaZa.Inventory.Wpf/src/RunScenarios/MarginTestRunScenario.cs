/*
 * Timed scenario that raises CurrentPower from StartPower by PowerStep after each run, and
 * deactivates once the next step would exceed EndPower.
 */
namespace BrasaZa.Inventory.Wpf.RunScenarios
{
    internal class MarginTestRunScenario : AbstractTriggeredRunScenario
    {
        public double CurrentPower { get; private set; }

        public double StartPower { get; set; }
        public double EndPower { get; set; }
        public double PowerStep { get; set; }

        public override void StartScenario()
        {
            CurrentPower = StartPower;
            base.StartScenario();
        }

        protected override void OnStopRunEvent()
        {
            base.OnStopRunEvent();

            // Increment TX power at the next run cycle
            if (CurrentPower + PowerStep > EndPower)
                Deactivate();
            else
                CurrentPower += PowerStep;
        }

        protected override void ClearVariables()
        {
            // Resets the power whenever the base clears its counters, on both activation and
            // deactivation.
            CurrentPower = StartPower;
            base.ClearVariables();
        }
    }
}
