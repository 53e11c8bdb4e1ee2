namespace BrasaZa.DataSources.Interfaces
{
    using System;

    /// <summary>
    /// Non-generic view shared by every manager type.
    /// </summary>
    public interface IDataSourceManager
    {
        event EventHandler<EventArgs> DataSourcesChanged;

        /// <summary>
        /// Gets a value indicating whether there are any enabled data sources.  Callers of DataSources should
        /// generally call HasEnabledReaders first to see if it is worth inventoring.
        /// </summary>
        bool HasEnabledDataSources { get; }

        /// <summary>
        /// Raised for reader reports that are not tag reads.
        /// </summary>
        event EventHandler<ReaderEvent> ReaderEvent;
    }
}
