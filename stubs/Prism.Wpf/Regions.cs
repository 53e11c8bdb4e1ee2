// Stand-in for Prism 6's Prism.Regions (regions and the region manager), written from the calls this program
// makes. Plain: no WPF type appears here, so view models and managers run without WPF. Hosting a region in a
// control (the RegionName attached property and the region adapters) is in RegionHosts.cs.
namespace Prism.Regions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using global::Unity;

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);
    }

    /// <summary>
    /// Holds the regions by name and navigates them; navigation targets are resolved from the container as
    /// <c>object</c> by name (see RegisterTypeForNavigation).
    /// </summary>
    public partial class RegionManager : IRegionManager
    {
        public RegionManager(IUnityContainer container)
        {
            Container = container;
            Regions = new RegionCollection(this);
        }

        public IUnityContainer Container { get; }

        public IRegionCollection Regions { get; }

        public void RequestNavigate(string regionName, string source) => RequestNavigate(regionName, source, null);

        /// <summary>
        /// An unknown region is a failed navigation, which the caller is not told about: nothing happens.
        /// </summary>
        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            if (Regions.ContainsRegionWithName(regionName))
            {
                Regions[regionName].NavigationService.RequestNavigate(new Uri(source, UriKind.RelativeOrAbsolute), null, navigationParameters);
            }
        }
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);

        void Add(IRegion region);

        bool Remove(string regionName);
    }

    /// <summary>
    /// The regions of one region manager. A region is in it exactly while its RegionManager is set.
    /// </summary>
    public class RegionCollection : IRegionCollection
    {
        /// <summary>
        /// Set once a control hosts a region: registers the regions of hosts that were not in reach of a region
        /// manager when they were created (e.g. inside a view just navigated into a region, not loaded yet).
        /// </summary>
        internal static Action UpdatingRegions;

        private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();
        private readonly IRegionManager _regionManager;

        public RegionCollection(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public IRegion this[string regionName]
        {
            get
            {
                UpdatingRegions?.Invoke();
                if (!_regions.TryGetValue(regionName, out var region))
                {
                    throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");
                }
                return region;
            }
        }

        public bool ContainsRegionWithName(string regionName)
        {
            UpdatingRegions?.Invoke();
            return _regions.ContainsKey(regionName);
        }

        /// <summary>
        /// A region of the same name is replaced (a new host of a name replaces the old one).
        /// </summary>
        public void Add(IRegion region)
        {
            Remove(region.Name);
            region.RegionManager = _regionManager;
            _regions.Add(region.Name, region);
        }

        public bool Remove(string regionName)
        {
            if (!_regions.TryGetValue(regionName, out var region))
            {
                return false;
            }
            region.RegionManager = null;
            return _regions.Remove(regionName);
        }
    }

    public interface IRegion
    {
        string Name { get; set; }

        IRegionManager RegionManager { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionNavigationService NavigationService { get; }

        void Add(object view);

        void Remove(object view);

        void RemoveAll();

        void Activate(object view);

        void Deactivate(object view);
    }

    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    public class ViewsCollection : ReadOnlyObservableCollection<object>, IViewsCollection
    {
        public ViewsCollection(ObservableCollection<object> list) : base(list)
        {
        }
    }

    /// <summary>
    /// A region whose views stay active once activated (an ItemsControl host shows them all).
    /// </summary>
    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private readonly ObservableCollection<object> _activeViews = new ObservableCollection<object>();

        public Region()
        {
            Views = new ViewsCollection(_views);
            ActiveViews = new ViewsCollection(_activeViews);
            NavigationService = new RegionNavigationService(this);
        }

        public string Name { get; set; }

        public IRegionManager RegionManager { get; set; }

        public IViewsCollection Views { get; }

        public IViewsCollection ActiveViews { get; }

        public IRegionNavigationService NavigationService { get; }

        public void Add(object view) => _views.Add(view);

        public void Remove(object view)
        {
            _activeViews.Remove(view);
            _views.Remove(view);
        }

        public void RemoveAll()
        {
            _activeViews.Clear();
            _views.Clear();
        }

        public virtual void Activate(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException($"The view is not in the {Name} region.", nameof(view));
            }
            if (!_activeViews.Contains(view))
            {
                _activeViews.Add(view);
            }
        }

        public void Deactivate(object view) => _activeViews.Remove(view);
    }

    /// <summary>
    /// A region with at most one active view: activating one deactivates the other (ContentControl and
    /// Selector hosts).
    /// </summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            foreach (var activeView in ActiveViews.Where(v => v != view).ToList())
            {
                Deactivate(activeView);
            }
            base.Activate(view);
        }
    }
}
