namespace BrasaZa.Inventory.Wpf.RunScenarios.Interfaces
{
    /// <summary>
    /// Define the interface for a run scenario sound player
    /// </summary>
    public interface IRunScenarioSoundPlayer
    {
        /// <summary>
        /// Plays a beep to indicate that power has increased
        /// </summary>
        void Beep();
    }
}
