/*
 * Plays the embedded beep resource; SoundPlayer.Play is asynchronous, so Beep returns without
 * waiting for the sound to finish.
 */
using BrasaZa.Inventory.Wpf.RunScenarios.Interfaces;
using System.Media;
using BrasaZa.Inventory.Wpf.Properties;

namespace BrasaZa.Inventory.Wpf.RunScenarios
{
    public class RunScenarioSoundPlayer : IRunScenarioSoundPlayer
    {
        private readonly SoundPlayer _soundPlayer;

        public RunScenarioSoundPlayer()
        {
            _soundPlayer = new SoundPlayer(Resources.inventory_beep);
        }

        public void Beep()
        {
            _soundPlayer.Play();
        }
    }
}
