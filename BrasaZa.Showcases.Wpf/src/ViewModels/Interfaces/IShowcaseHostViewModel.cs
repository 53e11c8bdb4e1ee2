/*
 * Members the showcase host view binds to: start, stop and settings commands, the running and
 * settings-button state, the active showcase name and the session stopwatch.
 */
using Prism.Commands;
using BrasaZa.Showcases.Interfaces;

namespace BrasaZa.Showcases.Wpf.ViewModels.Interfaces
{
    public interface IShowcaseHostViewModel
    {
        DelegateCommand StartCommand { get; set; }
        DelegateCommand StopCommand { get; set; }
        DelegateCommand ToConfigCommand { get; set; }
        bool IsRunning { get; }
        bool ShowSettingsButton { get; }
        string ActiveShowcase { get; set; }
        ISessionStopwatch SessionStopwatch { get; }
    }
}
