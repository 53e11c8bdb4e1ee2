using System;
using BrasaZa.UI.Wpf.Events;
using BrasaZa.UI.Wpf.ViewModels.Interfaces;
using BrasaZa.Wpf.Update.Interfaces;
using NuGet;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace BrasaZa.UI.Wpf.ViewModels
{
    public class AboutViewModel : BindableBase, IAboutViewModel
    {
        private IEventAggregator _eventAggregator;

        public AboutViewModel(IUpdater updater, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Outside an installed app there is no current version to report, so the version falls
            // back to 0.0.0.
            Version = updater.IsInstalledApp() ? updater.CurrentVersion : SemanticVersion.Parse("0.0.0");
            LaunchDocsCommand = new DelegateCommand(LaunchDocs);
        }
        public string ImpinjLogoPath => "../Assets/impinj_logo.png";
        public int CopyrightYear => DateTime.Now.Year;
        public SemanticVersion Version { get; }
        public DelegateCommand LaunchDocsCommand { get; }

        public void LaunchDocs()
        {
            try
            {
                // With shell execute, the PDF opens in the system's default handler. The path
                // resolves against the working directory, and the returned process handle is
                // disposed at once.
                using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(@"Docs\BrasaZaUserGuide.pdf") { UseShellExecute = true }))
                {
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so subscribers to this event are the only ones
                // who see it.
                _eventAggregator.GetEvent<LaunchProcessExceptionEvent>().Publish(e);
            }
        }
    }
}
