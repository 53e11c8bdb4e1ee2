/*
 * Contract for registering showcase views, with or without a settings view, listing them as menu
 * entries, and navigating from a showcase name to its settings view.
 */
using System.Collections.ObjectModel;
using BrasaZa.Services;

namespace BrasaZa.Showcases.Wpf.Interfaces
{
    public interface IShowcaseViewManager
    {
        void RegisterShowcase<TShowcaseView>(string showcaseName);

        void RegisterShowcase<TShowcaseView, TShowcaseViewSetting>(string showcaseName);

        ReadOnlyObservableCollection<MenuNavigation> ShowcaseViews { get; }

        bool ShowcaseHasSettingsView(string activeShowcase);

        void NavigateToShowcaseSettingsView(string activeShowcase);
    }
}
