/*
 * Prism pub-sub event whose subscribers receive an Exception payload.
 */
using Prism.Events;
using System;

namespace BrasaZa.Wpf.Update.Events
{
    public class UpdateExceptionEvent : PubSubEvent<Exception>
    {
    }
}
