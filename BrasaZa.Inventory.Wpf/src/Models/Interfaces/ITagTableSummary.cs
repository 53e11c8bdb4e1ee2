namespace BrasaZa.Inventory.Wpf.Models.Interfaces
{
    using System.Collections.Generic;
    using BrasaZa.Inventory.Wpf.Models;

    /// <summary>
    /// Describes a unit that models a summary of tags of a particular source.
    /// </summary>
    public interface ITagTableSummary
    {
        /// <summary>
        /// Gets the summary data list.
        /// </summary>
        List<object> Summaries { get; }

        /// <summary>
        /// Gets or sets the summary data of tags of all sources.
        /// </summary>
        IncrementalPercent AllFiles { get; set; }

        /// <summary>
        /// Gets the overall tag count.
        /// </summary>
        int OverallTotal { get; }

        /// <summary>
        /// Increments the tag count of this instance.
        /// </summary>
        /// <param name="epc">Epc to be added.</param>
        /// <param name="dataSource">Source of the epc to be incremented.</param>
        void IncrementCount(BrasaZa.Infrastructure.Epc epc, BrasaZa.DataSources.Interfaces.IDataSource dataSource);
    }
}
