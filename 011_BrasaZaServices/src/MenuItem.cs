using System;

namespace BrasaZa.Services
{
	public sealed class MenuItem
	{
		/// <summary>
		/// Both values must be non-blank; whitespace-only strings are rejected too, though reported
		/// as ArgumentNullException.
		/// </summary>
		public MenuItem(string displayName, string navigationTarget)
		{
			if(string.IsNullOrWhiteSpace(displayName))
			{
				throw new ArgumentNullException("displayName");
			}

			if (string.IsNullOrWhiteSpace(navigationTarget))
			{
				throw new ArgumentNullException("navigationTarget");
			}

			DisplayName = displayName;
			NavigationTarget = navigationTarget;
		}

		public String DisplayName { get; }

		public String NavigationTarget { get; }
	}
}
