namespace BrasaZa.DataSources
{
    using System;

    using BrasaZa.DataSources.Interfaces;

    /// <summary>
    /// Base-class implementation of <see cref="IReaderEvent" />.
    /// </summary>
    public abstract class ReaderEvent : IReaderEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReaderEvent"/> class.
        /// </summary>
        /// <param name="timeStamp">
        /// The tag-read timestamp.
        /// </param>
        /// <param name="dataSource">
        /// The data source.
        /// </param>
        public ReaderEvent(DateTime timeStamp, IDataSource dataSource)
        {
            // The host clock is captured at construction, so it marks when the event object was
            // built, not when the reader produced it.
            TimeStampHost = DateTime.Now;
            // Held weakly so a logged or queued event does not keep a removed data source alive.
            DataSource = new WeakReference<IDataSource>(dataSource);
            TimeStamp = timeStamp;
        }

        /// <summary>
        /// Gets the tag-read TimeStamp.
        /// </summary>
        public DateTime TimeStamp { get; }

        /// <summary>
        /// Gets the tag-read TimeStamp, relative to the host.
        /// </summary>
        public DateTime TimeStampHost { get; }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        public WeakReference<IDataSource> DataSource { get; }

        /// <summary>
        /// Gets the data as a string, formatted for log output.
        /// </summary>
        /// <returns>
        /// The formatted data, as a string.
        /// </returns>
        public virtual string EventToLogString()
        {
            // Derived events override this; the base contributes nothing to log output.
            return string.Empty;
        }
    }
}
