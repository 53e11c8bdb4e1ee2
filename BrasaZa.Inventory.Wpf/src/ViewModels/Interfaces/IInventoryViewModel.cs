using BrasaZa.Infrastructure;
using BrasaZa.Inventory.Wpf.Models.Interfaces;

namespace BrasaZa.Inventory.Wpf.ViewModels.Interfaces
{   
    /// <summary>
    /// Describes the properties required by the inventory view model.
    /// </summary>
    public interface IInventoryViewModel
    {
        /// <summary>
        /// Gets or sets the inventory settings object that's responsible for the inventory view.
        /// </summary>
        InventorySettings Settings { get; set; }

        /// <summary>
        /// Gets the observable hash set of unique tag EPCs.
        /// </summary>
        ObservableHashSet<Epc> UniqueTagEpcs { get;  }

        /// <summary>
        /// Gets or sets the tag rate.
        /// </summary>
        /// <value>The tag rate.</value>
        double TagRate { get; set; }
    }
}
