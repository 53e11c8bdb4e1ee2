/*
 * Keeps the registered showcases as menu entries, together with a map from showcase name to
 * settings view name. Each view is registered with the Unity container for region navigation under
 * its type name. The menu list is exposed read-only and wrapped only once, so later registrations
 * still show up through the same observable wrapper. Settings navigation looks up the name and
 * requests that view in the content region, and does nothing for names without a settings view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BrasaZa.Showcases.Wpf.Interfaces;
using Prism.Regions;
using Unity;
using BrasaZa.Services;
using Prism.Unity;
using BrasaZa.Showcases.Wpf.Properties;

namespace BrasaZa.Showcases.Wpf
{
    public class ShowcaseViewManager : IShowcaseViewManager
    {
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;
        private readonly ObservableCollection<MenuNavigation> _showcaseMenuNavigations 
            = new ObservableCollection<MenuNavigation>();
        /// <summary>
        /// Created on the first read of ShowcaseViews and reused after that.
        /// </summary>
        private ReadOnlyObservableCollection<MenuNavigation> _readOnlyShowcaseMenuNavigations;
        /// <summary>
        /// Keyed by showcase name. Adding the same name twice through the settings overload makes
        /// Add throw ArgumentException, after that call's menu entry has already been added.
        /// </summary>
        private readonly Dictionary<string, string> _showcaseSettingsViewDictionary 
            = new Dictionary<string, string>();

        public ShowcaseViewManager(IRegionManager regionManager, IUnityContainer container)
        {
            _regionManager = regionManager;
            _container = container;
        }

        public void RegisterShowcase<TShowcaseView>(string showcaseName)
        {
            if (string.IsNullOrWhiteSpace(showcaseName))
            {
                throw new ArgumentException(Resources
                    .ShowcaseViewManager_FriendlyNameMustBeDefined, $"{nameof(showcaseName)}");
            }

            _container.RegisterTypeForNavigation<TShowcaseView>();
            // The menu entry refers to the view by its short type name, the same name
            // RegisterTypeForNavigation uses by default.
            _showcaseMenuNavigations.Add(new MenuNavigation(showcaseName, typeof(TShowcaseView).Name, NavigationType.Showcase));
        }

        public void RegisterShowcase<TShowcaseView, TShowcaseConfigView>(string showcaseName)
        {
            if (string.IsNullOrWhiteSpace(showcaseName))
            {
                throw new ArgumentException(Resources
                    .ShowcaseViewManager_FriendlyNameMustBeDefined, $"{nameof(showcaseName)}");
            }

            RegisterShowcase<TShowcaseView>(showcaseName);
            _container.RegisterTypeForNavigation<TShowcaseConfigView>();
            _showcaseSettingsViewDictionary.Add(showcaseName, typeof(TShowcaseConfigView).Name);
        }

        public ReadOnlyObservableCollection<MenuNavigation> ShowcaseViews
            => _readOnlyShowcaseMenuNavigations ?? 
               (_readOnlyShowcaseMenuNavigations = new ReadOnlyObservableCollection<MenuNavigation>(_showcaseMenuNavigations));

        public bool ShowcaseHasSettingsView(string activeShowcase)
        {
            // Null or blank names return false before the lookup, because Dictionary.ContainsKey
            // throws on a null key.
            return !string.IsNullOrWhiteSpace(activeShowcase) && _showcaseSettingsViewDictionary.ContainsKey(activeShowcase);
        }

        public void NavigateToShowcaseSettingsView(string activeShowcase)
        {
            string settingsViewName;
            // A name without a registered settings view leaves navigation unchanged.
            if (_showcaseSettingsViewDictionary.TryGetValue(activeShowcase, out settingsViewName))
            {
                _regionManager.RequestNavigate("ContentRegion",settingsViewName);
            }
        }
    }
}
