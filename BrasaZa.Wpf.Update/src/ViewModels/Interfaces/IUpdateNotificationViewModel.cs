/*
 * Internal view-model contract for an update notice that exposes three Prism commands, the new
 * release and current version, and a settable updating flag.
 */
using BrasaZa.Wpf.Update.Models;
using NuGet;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace BrasaZa.Wpf.Update.ViewModels.Interfaces
{
    internal interface IUpdateNotificationViewModel
    {
        DelegateCommand UpdateCommand { get; }
        DelegateCommand NeverRemindMeCommand { get; }
        DelegateCommand DismissCommand { get; }
        ReleaseInfo NewReleaseInfo { get; set; }
        string ReleaseNotes { get; set; }
        SemanticVersion CurrentVersion { get; set; }
        /// <summary>
        /// Raising this request passes an INotification to view-side triggers that display it.
        /// </summary>
        InteractionRequest<INotification> UpdateCompleteNotification { get; set; }
        bool IsUpdating { get; set; }
    }
}
