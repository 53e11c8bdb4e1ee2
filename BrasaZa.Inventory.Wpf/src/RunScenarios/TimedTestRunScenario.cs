/*
 * Timed scenario that deactivates after the run whose number equals TotalRuns.
 */
namespace BrasaZa.Inventory.Wpf.RunScenarios
{
    internal class TimedTestRunScenario : AbstractTriggeredRunScenario
    {
        public uint TotalRuns { get; set; }

        protected override void OnStopRunEvent()
        {
            base.OnStopRunEvent();
            if (CurrentRunNumber == TotalRuns)
                Deactivate();
        }
    }
}
