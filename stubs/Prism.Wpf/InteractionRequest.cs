// Stand-in for Prism 6's Prism.Interactivity.InteractionRequest (the plain part), written from the calls this
// program makes: a view model raises a request, a view shows it (see InteractionRequestPopup.cs) and runs the
// callback when the interaction is over. Nothing shows, and no callback runs, when no view listens.
namespace Prism.Interactivity.InteractionRequest
{
    using System;

    public interface INotification
    {
        string Title { get; set; }

        object Content { get; set; }
    }

    public class Notification : INotification
    {
        public string Title { get; set; }

        public object Content { get; set; }
    }

    public interface IConfirmation : INotification
    {
        bool Confirmed { get; set; }
    }

    public class Confirmation : Notification, IConfirmation
    {
        public bool Confirmed { get; set; }
    }

    /// <summary>
    /// Implemented by the view shown for a request, or its view model: it gets the notification and the action
    /// that ends the interaction (closes the window).
    /// </summary>
    public interface IInteractionRequestAware
    {
        INotification Notification { get; set; }

        Action FinishInteraction { get; set; }
    }

    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(INotification context, Action callback)
        {
            Context = context;
            Callback = callback;
        }

        public INotification Context { get; }

        /// <summary>
        /// To be run by the view once the interaction is over.
        /// </summary>
        public Action Callback { get; }
    }

    public interface IInteractionRequest
    {
        event EventHandler<InteractionRequestedEventArgs> Raised;
    }

    public class InteractionRequest<T> : IInteractionRequest where T : INotification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context) => Raise(context, null);

        public void Raise(T context, Action<T> callback)
        {
            Raised?.Invoke(this, new InteractionRequestedEventArgs(context, () => callback?.Invoke(context)));
        }
    }
}
