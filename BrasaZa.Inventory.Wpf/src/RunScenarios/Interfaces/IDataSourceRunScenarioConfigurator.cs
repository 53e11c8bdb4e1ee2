namespace BrasaZa.Inventory.Wpf.RunScenarios.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using Inventory.Interfaces;

    /// <summary>
    /// Define the interface for the run scenario data source configurator
    /// </summary>
    public interface IDataSourceRunScenarioConfigurator
    {
        /// <summary>
        /// Prepares the temporary configuration.
        /// </summary>
        /// <returns>A <see cref="Task"/> object.</returns>
        Task PrepareTemporaryConfigurations();

        /// <summary>
        /// Updates the temporary configuration.
        /// </summary>
        /// <param name="exp">The delegate to update the source configuration.</param>
        void UpdateTemporaryConfigurations(
            Action<IInventoryDataSourceConfiguration> exp);

        /// <summary>
        /// Removes the temporary configuration.
        /// </summary>
        /// <returns>
        /// A <see cref="Task" /> object.
        /// </returns>
        Task RemoveTemporaryConfiguration();
    }
}
