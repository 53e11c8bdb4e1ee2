/*
 * A base class for inventory reader events, built from a timestamp and a source. Its log text is a
 * fixed placeholder that subclasses replace.
 */
using System;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Inventory
{
    public class InventoryReaderEvent : ReaderEvent
    {
        public InventoryReaderEvent(DateTime timeStamp, IDataSource dataSource) : base(timeStamp, dataSource)
        {
        }

        /// <summary>
        /// GpiChangedReaderEvent replaces this with a real log line.
        /// </summary>
        public override string EventToLogString()
        {
            return "Base class reader event.";
        }
    }
}
