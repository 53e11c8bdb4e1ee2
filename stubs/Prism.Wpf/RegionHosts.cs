// Stand-in for Prism 6's region hosting in WPF (the RegionManager.RegionName and RegionManager attached
// properties, region creation and the ContentControl, Selector and ItemsControl region adapters), written from
// the views and the bootstrapper of this program. WPF only: nothing on the plain path of RegionManager touches it.
namespace Prism.Regions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public partial class RegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, RegionHosts.OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager));

        public static string GetRegionName(DependencyObject regionTarget) => (string)regionTarget.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

        public static IRegionManager GetRegionManager(DependencyObject target) => (IRegionManager)target.GetValue(RegionManagerProperty);

        public static void SetRegionManager(DependencyObject target, IRegionManager value) => target.SetValue(RegionManagerProperty, value);

        /// <summary>
        /// Registers the regions of hosts that have come in reach of a region manager.
        /// </summary>
        public static void UpdateRegions() => RegionHosts.UpdateRegions();
    }

    /// <summary>
    /// Each control given a RegionName gets its region at once, adapted to the control. The region joins the
    /// region manager found by walking up from the control (logical, then visual parents) to the element that has
    /// one set (the shell): when the control is loaded, or before the region collection is asked for a name, for
    /// a control not yet loaded (inside a view just navigated into a region). When the control is unloaded, its
    /// region leaves the manager until it is in reach again.
    /// </summary>
    internal static class RegionHosts
    {
        private static readonly DependencyProperty RegionProperty = DependencyProperty.RegisterAttached(
            "Region", typeof(IRegion), typeof(RegionHosts));

        private static readonly List<WeakReference<FrameworkElement>> Hosts = new List<WeakReference<FrameworkElement>>();

        internal static void OnRegionNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (!(target is FrameworkElement host) || DesignerProperties.GetIsInDesignMode(host))
            {
                return;
            }
            host.SetValue(RegionProperty, CreateRegion(host, (string)e.NewValue));
            host.Loaded += (sender, args) => Register(host);
            host.Unloaded += (sender, args) =>
            {
                var region = (IRegion)host.GetValue(RegionProperty);
                region.RegionManager?.Regions.Remove(region.Name);
            };
            Hosts.Add(new WeakReference<FrameworkElement>(host));
            RegionCollection.UpdatingRegions = UpdateRegions;
            Register(host);
        }

        internal static void UpdateRegions()
        {
            Hosts.RemoveAll(reference => !reference.TryGetTarget(out _));
            foreach (var reference in Hosts.ToList())
            {
                if (reference.TryGetTarget(out var host))
                {
                    Register(host);
                }
            }
        }

        private static void Register(FrameworkElement host)
        {
            var region = (IRegion)host.GetValue(RegionProperty);
            if (region.RegionManager == null && FindRegionManager(host) is IRegionManager regionManager)
            {
                regionManager.Regions.Add(region);
            }
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            while (element != null)
            {
                if (RegionManager.GetRegionManager(element) is IRegionManager regionManager)
                {
                    return regionManager;
                }
                element = LogicalTreeHelper.GetParent(element) ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null);
            }
            return null;
        }

        /// <summary>
        /// ContentControl: the active view is the Content. Selector (TabControl): the views are the items, the
        /// active view is the selected item, and selecting an item activates it. ItemsControl: all views shown.
        /// </summary>
        private static IRegion CreateRegion(FrameworkElement host, string name)
        {
            switch (host)
            {
                case ContentControl contentControl:
                    var contentRegion = new SingleActiveRegion { Name = name };
                    contentRegion.ActiveViews.CollectionChanged += (sender, e) => contentControl.Content = contentRegion.ActiveViews.FirstOrDefault();
                    return contentRegion;
                case Selector selector:
                    var selectorRegion = new SingleActiveRegion { Name = name };
                    selector.ItemsSource = selectorRegion.Views;
                    selectorRegion.ActiveViews.CollectionChanged += (sender, e) => selector.SelectedItem = selectorRegion.ActiveViews.FirstOrDefault();
                    selector.SelectionChanged += (sender, e) =>
                    {
                        if (e.OriginalSource == selector && selector.SelectedItem != null && !selectorRegion.ActiveViews.Contains(selector.SelectedItem))
                        {
                            selectorRegion.Activate(selector.SelectedItem);
                        }
                    };
                    return selectorRegion;
                case ItemsControl itemsControl:
                    var itemsRegion = new Region { Name = name };
                    itemsControl.ItemsSource = itemsRegion.Views;
                    return itemsRegion;
                default:
                    throw new InvalidOperationException($"No region adapter for {host.GetType()} (region {name}).");
            }
        }
    }
}
