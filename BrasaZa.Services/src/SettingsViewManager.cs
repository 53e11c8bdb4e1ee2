/*
 * Registers settings views for navigation and records a menu entry for each, exposed through a
 * read-only live view of the list. RegisterSettings adds to the list; SettingsViews wraps it, so
 * entries registered later still appear.
 */
using System;
using System.Collections.ObjectModel;
using BrasaZa.Services.Interfaces;
using Unity;
using Prism.Unity;
using BrasaZa.Services.Properties;

namespace BrasaZa.Services
{
    public class SettingsViewManager :
        ISettingsViewManager
    {
        #region Field members

        private readonly IUnityContainer _container;
        private readonly ObservableCollection<MenuNavigation> _settingsMenuNavigations = new ObservableCollection<MenuNavigation>();
        /// <summary>
        /// Created lazily and cached by SettingsViews so callers share one wrapper.
        /// </summary>
        private ReadOnlyObservableCollection<MenuNavigation> _readOnlySettingsMenuNavigations;

        #endregion Field members

        #region Constructors

        public SettingsViewManager(IUnityContainer container)
        {
            _container = container;
        }

        #endregion Contructors

        #region Implementation of ISettingsViewManager

        /// <summary>
        /// Each call appends one entry, so registering the same view twice lists it twice; the
        /// target is the bare type name without namespace.
        /// </summary>
        public void RegisterSettings<TSettingsView>(string displayName)
        {
			// Checked first so a bad name leaves neither a navigation registration nor a menu
			// entry.
			if(string.IsNullOrWhiteSpace(displayName))
			{
				throw new ArgumentException(Resources.SettingsViewManager_DisplayNameMustBeDefined, "displayName");
			}

			// Register settings views for navigation
			_container.RegisterTypeForNavigation<TSettingsView>();

            // Add the View to the Menu
            _settingsMenuNavigations.Add(new MenuNavigation(
				displayName,
                typeof(TSettingsView).Name,
                NavigationType.Settings));
        }

        public ReadOnlyObservableCollection<MenuNavigation> SettingsViews
        {
            get
            {
                if (_readOnlySettingsMenuNavigations == null)
                {
                    _readOnlySettingsMenuNavigations = new ReadOnlyObservableCollection<MenuNavigation>(_settingsMenuNavigations);
                }
                return _readOnlySettingsMenuNavigations;
            }
        }

        #endregion
    }
}
