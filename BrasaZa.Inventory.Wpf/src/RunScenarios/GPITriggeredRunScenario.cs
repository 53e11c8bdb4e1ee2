/*
 * Overrides the timed state machine: start and stop raise the run events directly, with finished
 * following stop.
 */
namespace BrasaZa.Inventory.Wpf.RunScenarios
{
    internal class GPITriggeredRunScenario : AbstractTriggeredRunScenario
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
