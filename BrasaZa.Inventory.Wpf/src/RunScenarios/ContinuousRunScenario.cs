/*
 * Untimed scenario: starting raises the run-start event, and stopping raises run-stop, then
 * finished.
 */
namespace BrasaZa.Inventory.Wpf.RunScenarios
{
    internal class ContinuousRunScenario : AbstractRunScenario
    {
        public override void StartScenario()
        {
            OnStartRunEvent();
        }

        public override void StopScenario()
        {
            OnStopRunEvent();
            OnFinishedEvent();
        }
    }
}
