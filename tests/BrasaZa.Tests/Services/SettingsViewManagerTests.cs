using System;
using System.Linq;
using BrasaZa.Services;
using Unity;
using Xunit;

namespace BrasaZa.Tests.Services
{
    public class SettingsViewManagerTests
    {
        private class AboutPage
        {
        }

        /// <summary>
        /// A settings page becomes a Settings menu entry whose target the container resolves as
        /// navigation does; a blank name is refused before anything is registered.
        /// </summary>
        [Fact]
        public void RegisterSettings_AddsNavigableMenuEntry_AndRefusesBlankName()
        {
            var container = new UnityContainer();
            var manager = new SettingsViewManager(container);

            manager.RegisterSettings<AboutPage>("About");
            var ex = Assert.Throws<ArgumentException>(() => manager.RegisterSettings<string>(" "));

            var entry = Assert.Single(manager.SettingsViews);
            Assert.Equal(("About", nameof(AboutPage), NavigationType.Settings), (entry.DisplayName, entry.NavigationTarget, entry.NavigationType));
            Assert.IsType<AboutPage>(container.Resolve<object>(entry.NavigationTarget));
            Assert.Equal("displayName", ex.ParamName);
            Assert.False(string.IsNullOrEmpty(ex.Message));
        }
    }
}
