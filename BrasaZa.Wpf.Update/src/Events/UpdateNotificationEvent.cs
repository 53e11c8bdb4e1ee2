/*
 * Prism pub-sub event whose subscribers receive a ReleaseInfo payload.
 */
using BrasaZa.Wpf.Update.Models;
using Prism.Events;

namespace BrasaZa.Wpf.Update.Events
{
    public class UpdateNotificationEvent : PubSubEvent<ReleaseInfo>
    {
    }
}
