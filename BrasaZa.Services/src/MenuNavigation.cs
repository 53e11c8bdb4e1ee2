/*
 * Immutable menu entry pairing a display name, navigation target and navigation kind.
 */
using System;

namespace BrasaZa.Services
{
	public class MenuNavigation
	{
		public MenuNavigation(string displayName, string navigationTarget, NavigationType navigationType)
		{
			// Null, empty or whitespace-only values all raise ArgumentNullException, so each
			// instance has a usable name and target.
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
			NavigationType = navigationType;
		}

		public String DisplayName { get; }

		public String NavigationTarget { get; }

		public NavigationType NavigationType { get; }
	}
}
