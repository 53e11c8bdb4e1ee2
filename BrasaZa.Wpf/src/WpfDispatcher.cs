/*
 * Wraps WPF dispatching behind IDispatcherWrapper. BeginInvoke queues the action on the current
 * application's dispatcher and returns a task that completes once it has run, while Invoke runs
 * the action synchronously on the dispatcher given to the constructor.
 */
using BrasaZa.UI.Infrastructure.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BrasaZa.Wpf
{
	public class WpfDispatcher : IDispatcherWrapper
	{
		private Dispatcher _dispatcher;

		public WpfDispatcher(Dispatcher dispatcher)
		{
			// A null dispatcher is rejected at construction rather than at the first Invoke.
			_dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
		}

		public Task BeginInvoke(Action action)
		{
			return Application.Current.Dispatcher.BeginInvoke(action).Task;
		}

		public Task BeginInvoke(Action action, DispatcherPriority priority)
		{
			return Application.Current.Dispatcher.BeginInvoke(action, priority).Task;
		}

		public void Invoke(System.Action action)
		{
			_dispatcher.Invoke(action);
		}
	}
}
