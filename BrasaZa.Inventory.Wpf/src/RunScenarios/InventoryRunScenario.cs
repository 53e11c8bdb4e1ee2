namespace BrasaZa.Inventory.Wpf.RunScenarios
{
    using System.ComponentModel;

    /// <summary>
    /// Enumeration to indicate if running continuously or in discrete intervals
    /// </summary>
    public enum InventoryRunScenario
    {
        /// <summary>
        /// Inventory will be run continuously
        /// </summary>
        [Description("Continuous - Runs Forever")]
        Continuous,

        /// <summary>
        /// Inventory will be run as a discrete interval
        /// </summary>
        [Description("Timed - Runs for the Specified Interval(s)")]
        Timed,

        /// <summary>
        /// Inventory will be run using a series of intervals where the start power steps in fixed increments.
        /// </summary>
        [Description("Margin Test - Sequential Runs with Increasing Power Levels")]
        MarginTest,

        /// <summary>
        /// Inventory will be triggered to start and stop based on a GPIO trigger
        /// </summary>
        [Description("GPI Triggered - Start controlled by a GPI")]
        GPI_Triggered
    }
}
