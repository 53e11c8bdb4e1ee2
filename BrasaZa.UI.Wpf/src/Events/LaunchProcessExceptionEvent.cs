/*
 * Prism pub/sub event whose payload is an Exception, delivered to subscribers.
 */
using System;
using Prism.Events;

namespace BrasaZa.UI.Wpf.Events
{
    public class LaunchProcessExceptionEvent : PubSubEvent<Exception>
    {
    }
}
