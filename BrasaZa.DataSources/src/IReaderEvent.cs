namespace BrasaZa.DataSources
{
    using System;

    using BrasaZa.DataSources.Interfaces;

    /// <summary>
    /// Interface describing any event-reports coming from an RFID reader that are not Tag Reads.
    /// </summary>
    public interface IReaderEvent
    {
        /// <summary>
        /// Gets the tag-read TimeStamp.
        /// </summary>
        DateTime TimeStamp { get; }

        /// <summary>
        /// Gets the tag-read TimeStamp, relative to the host.
        /// </summary>
        DateTime TimeStampHost { get; }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        WeakReference<IDataSource> DataSource { get; }

        /// <summary>
        /// Gets the data as a string, formatted for log output.
        /// </summary>
        /// <returns>
        /// The formatted data, as a string.
        /// </returns>
        string EventToLogString();
    }
}
