namespace BrasaZa.Inventory.Wpf
{
    /// <summary>
    /// This const class keeps all BrasaZa.Inventory.Wpf view's region names
    /// </summary>
    internal static class InventoryRegionNames
    {
        /// <summary>
        /// The unique tag plot region name.
        /// </summary>
        public const string UniqueTagPlotRegion = "UniqueTagPlotRegion";

        /// <summary>
        /// The inventory data content region name.
        /// </summary>
        public const string InventoryDataContentRegion = "InventoryDataContentRegion";
    }
}
