namespace BrasaZa.Inventory.Wpf
{
    /// <summary>
    /// Defined a static class that includes all the BrasaZa.Inventory.Wpf view names.
    /// </summary>
    internal static class InventoryViewNames
    {
        /// <summary>
        /// The inventory list view name.
        /// </summary>
        public const string InventoryListView = "InventoryListView";

        /// <summary>
        /// The inventory table view name.
        /// </summary>
        public const string InventoryTableView = "InventoryTableView";

        /// <summary>
        /// The inventory view name.
        /// </summary>
        public const string InventoryView = "InventoryView";

        /// <summary>
        /// The inventory unique tag plot view name.
        /// </summary>
        public const string UniqueTagPlotView = "UniqueTagPlotView";
    }
}
