/*
 * Base for run scenarios: a subclass implements start and stop, then calls the protected On
 * methods. Those methods raise the start-run, stop-run and finished events, each with empty
 * arguments.
 */
using System;

namespace BrasaZa.Inventory.Wpf.RunScenarios
{
	public abstract class AbstractRunScenario
	{
		public abstract void StartScenario();
		public abstract void StopScenario();

		public event EventHandler StartRunEvent;
		public event EventHandler StopRunEvent;
		public event EventHandler FinishedEvent;

		protected virtual void OnStartRunEvent()
		{
			StartRunEvent?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnStopRunEvent()
		{
			StopRunEvent?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnFinishedEvent()
		{
			FinishedEvent?.Invoke(this, EventArgs.Empty);
		}
	}
}
