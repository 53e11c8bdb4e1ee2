using Prism.Commands;
using BrasaZa.Wpf.Update.Models;
using BrasaZa.Wpf.Update.ViewModels.Interfaces;
using Prism.Interactivity.InteractionRequest;
using NuGet;

namespace BrasaZa.Wpf.Update.ViewModels
{
    /// <summary>
    /// Design-time data for the Update Notification dialog.
    /// </summary>
    internal class UpdateNotificationViewModelDesigner : IUpdateNotificationViewModel
    {
        /// <summary>
        /// No initializer sets the three commands, so they stay null.
        /// </summary>
        public DelegateCommand UpdateCommand { get; }

        public DelegateCommand NeverRemindMeCommand { get; }

        public DelegateCommand DismissCommand { get; }

        public ReleaseInfo NewReleaseInfo { get; set; }

        public SemanticVersion CurrentVersion { get; set; }

        public InteractionRequest<INotification> UpdateCompleteNotification { get; set; }

        public bool IsUpdating { get; set; }

        public string ReleaseNotes { get; set; }
    }
}
