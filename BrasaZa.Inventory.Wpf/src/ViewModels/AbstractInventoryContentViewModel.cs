/*
 * Base for inventory content view models that get inventory events only while their view is shown.
 * OnNavigatedTo subscribes the two abstract handlers to the action event and the tag-report event,
 * and OnNavigatedFrom removes them by their saved tokens. Subclasses supply the handlers, and any
 * override of either navigation method has to call the base so that subscriptions are made and
 * released in pairs.
 */
using BrasaZa.Infrastructure;
using BrasaZa.Inventory.Events;
using BrasaZa.Inventory.Wpf.Events;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
    public abstract class AbstractInventoryContentViewModel : BindableBase, INavigationAware
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Tokens saved from OnNavigatedTo; the matching Unsubscribe calls need them to find the
        /// subscriptions.
        /// </summary>
        private SubscriptionToken _inventoryActionToken;
        private SubscriptionToken _inventoryReportDataToken;

        protected AbstractInventoryContentViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        protected abstract void InventoryTagReportReceived(InventoryTagReport inventoryTagReport);

        protected abstract void InventoryAction(DataSourceAction dataSourceAction);

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Action handlers run on the UI thread, but tag reports use Prism's default and arrive
            // on whichever thread publishes them.
            _inventoryActionToken = _eventAggregator.GetEvent<InventoryActionEvent>().Subscribe(InventoryAction, ThreadOption.UIThread);
            _inventoryReportDataToken = _eventAggregator.GetEvent<InventoryTagReportEvent>().Subscribe(InventoryTagReportReceived);
        }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<InventoryActionEvent>().Unsubscribe(_inventoryActionToken);
            _eventAggregator.GetEvent<InventoryTagReportEvent>().Unsubscribe(_inventoryReportDataToken);
        }
    }
}
