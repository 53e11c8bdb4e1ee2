namespace BrasaZa.Inventory.Wpf
{
    /// <summary>
    /// Defines the possible inventory data views.
    /// </summary>
    public enum InventoryViewType
    {
        /// <summary>
        /// Represents the list view.
        /// </summary>
        ListView = 0,

        /// <summary>
        /// Represents the table view.
        /// </summary>
        TableView
    }
}
