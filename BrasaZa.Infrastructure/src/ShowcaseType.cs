namespace BrasaZa.Infrastructure
{
    /// <summary>
    /// Names the configuration view a ConfigurationViewCollapseEvent comes from.
    /// </summary>
    public enum ShowcaseType
    {
        Inventory,
        InventoryConfiguration,
        Location,
        Direction,
        Read,
        System
    }
}
