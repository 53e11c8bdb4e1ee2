/*
 * Contract for registering settings views and exposing their menu entries read-only.
 */
using System.Collections.ObjectModel;

namespace BrasaZa.Services.Interfaces
{
    public interface ISettingsViewManager
    {
		void RegisterSettings<TShowcaseView>(string displayName);

		ReadOnlyObservableCollection<MenuNavigation> SettingsViews { get; }
    }
}
