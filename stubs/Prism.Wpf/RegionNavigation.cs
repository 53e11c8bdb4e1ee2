// Stand-in for Prism 6's region navigation (Prism.Regions), written from the calls this program makes:
// navigation service, journal, context and parameters, and the interfaces views and view models implement.
// Plain: a view's view model is reached through MvvmHelpers, which touches WPF only for a WPF element.
namespace Prism.Regions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Prism.Common;
    using global::Unity;

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public interface IConfirmNavigationRequest : INavigationAware
    {
        void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback);
    }

    /// <summary>
    /// Parameters handed to the views navigated to, in the order added; a missing key gives null.
    /// </summary>
    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, Uri uri, NavigationParameters navigationParameters = null)
        {
            NavigationService = navigationService;
            Uri = uri;
            Parameters = navigationParameters ?? new NavigationParameters();
        }

        public IRegionNavigationService NavigationService { get; }

        public Uri Uri { get; }

        public NavigationParameters Parameters { get; }
    }

    public interface IRegionNavigationService
    {
        IRegion Region { get; }

        IRegionNavigationJournal Journal { get; }

        void RequestNavigate(Uri target, Action<bool> navigationCallback, NavigationParameters navigationParameters);
    }

    /// <summary>
    /// Navigates one region. The active views (and their view models) that implement IConfirmNavigationRequest
    /// are asked first, one after the other; navigation goes on when each has called back true, whenever that
    /// is. Then OnNavigatedFrom goes to the views that were active; a view in the region whose type name is the
    /// target and whose view or view model answers IsNavigationTarget true (or neither is INavigationAware) is
    /// reused, else the target is resolved as object by name from the container and added; it is activated,
    /// the journal records it and OnNavigatedTo goes to it and its view model.
    /// </summary>
    public class RegionNavigationService : IRegionNavigationService
    {
        private readonly RegionNavigationJournal _journal;

        public RegionNavigationService(IRegion region)
        {
            Region = region;
            _journal = new RegionNavigationJournal(this);
        }

        public IRegion Region { get; }

        public IRegionNavigationJournal Journal => _journal;

        /// <summary>
        /// The callback, if any, gets whether the navigation was done (false when refused).
        /// </summary>
        public void RequestNavigate(Uri target, Action<bool> navigationCallback, NavigationParameters navigationParameters)
            => Navigate(target, navigationParameters, false, navigationCallback);

        internal void Navigate(Uri target, NavigationParameters navigationParameters, bool goingBack, Action<bool> navigationCallback)
        {
            var navigationContext = new NavigationContext(this, target, navigationParameters);
            var activeViews = Region.ActiveViews.ToArray();
            var confirmations = new List<IConfirmNavigationRequest>();
            foreach (var view in activeViews)
            {
                MvvmHelpers.ViewAndViewModelAction<IConfirmNavigationRequest>(view, confirmations.Add);
            }
            Confirm(confirmations, 0, navigationContext, confirmed =>
            {
                if (confirmed)
                {
                    Execute(navigationContext, activeViews, goingBack);
                }
                navigationCallback?.Invoke(confirmed);
            });
        }

        private static void Confirm(List<IConfirmNavigationRequest> confirmations, int index, NavigationContext navigationContext, Action<bool> done)
        {
            if (index == confirmations.Count)
            {
                done(true);
                return;
            }
            confirmations[index].ConfirmNavigationRequest(navigationContext,
                canNavigate => { if (canNavigate) Confirm(confirmations, index + 1, navigationContext, done); else done(false); });
        }

        private void Execute(NavigationContext navigationContext, object[] activeViews, bool goingBack)
        {
            foreach (var activeView in activeViews)
            {
                MvvmHelpers.ViewAndViewModelAction<INavigationAware>(activeView, n => n.OnNavigatedFrom(navigationContext));
            }

            var name = navigationContext.Uri.OriginalString;
            var view = Region.Views.FirstOrDefault(v => (v.GetType().Name == name || v.GetType().FullName == name) && IsNavigationTarget(v, navigationContext));
            if (view == null)
            {
                view = ((RegionManager)Region.RegionManager).Container.Resolve<object>(name);
                Region.Add(view);
            }
            Region.Activate(view);
            _journal.Record(new RegionNavigationJournalEntry(navigationContext.Uri, navigationContext.Parameters), goingBack);
            MvvmHelpers.ViewAndViewModelAction<INavigationAware>(view, n => n.OnNavigatedTo(navigationContext));
        }

        private static bool IsNavigationTarget(object view, NavigationContext navigationContext)
        {
            var answers = new List<bool>();
            MvvmHelpers.ViewAndViewModelAction<INavigationAware>(view, n => answers.Add(n.IsNavigationTarget(navigationContext)));
            return answers.Count == 0 || answers.Contains(true);
        }
    }

    public interface IRegionNavigationJournal
    {
        bool CanGoBack { get; }

        RegionNavigationJournalEntry CurrentEntry { get; }

        void GoBack();
    }

    public class RegionNavigationJournalEntry
    {
        public RegionNavigationJournalEntry(Uri uri, NavigationParameters parameters)
        {
            Uri = uri;
            Parameters = parameters;
        }

        public Uri Uri { get; }

        public NavigationParameters Parameters { get; }
    }

    /// <summary>
    /// The navigations of one region; GoBack navigates to the previous entry with its parameters (asking the
    /// active views as any navigation does) and, once done, makes it the current entry.
    /// </summary>
    public class RegionNavigationJournal : IRegionNavigationJournal
    {
        private readonly Stack<RegionNavigationJournalEntry> _backStack = new Stack<RegionNavigationJournalEntry>();
        private readonly RegionNavigationService _navigationService;

        public RegionNavigationJournal(RegionNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public bool CanGoBack => _backStack.Count > 0;

        public RegionNavigationJournalEntry CurrentEntry { get; private set; }

        public void GoBack()
        {
            if (CanGoBack)
            {
                _navigationService.Navigate(_backStack.Peek().Uri, _backStack.Peek().Parameters, true, null);
            }
        }

        internal void Record(RegionNavigationJournalEntry entry, bool goingBack)
        {
            if (goingBack)
            {
                _backStack.Pop();
            }
            else if (CurrentEntry != null)
            {
                _backStack.Push(CurrentEntry);
            }
            CurrentEntry = entry;
        }
    }
}
