/*
 * A reader event for a change on one general-purpose input port, holding the port number and its
 * new level, and able to render itself as a log line.
 */
using System;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Inventory
{
    public class GpiChangedReaderEvent : InventoryReaderEvent
    {
        public GpiChangedReaderEvent(DateTime ts, IDataSource dataSource, int portNum, bool level) : base(ts, dataSource)
        {
            PortNum = portNum;
            Level = level;
        }

        public int PortNum;
        public bool Level;
        /// <summary>
        /// The auto-stop and auto-start flags are not set by the constructor and stay false until a
        /// caller sets them.
        /// </summary>
        public bool IsAutoStop { get; set; }
        public bool IsAutoStart { get; set; }
        public override string EventToLogString()
        {
            base.DataSource.TryGetTarget(out var target);
            var host = target?.Hostname;
            // The line begins with the current local time and ends with the event's own timestamp,
            // both in round-trip "o" format; for example, port 2 going true logs "… Port: 2 went:
            // high at …".
            return $"{System.DateTime.Now.ToString("o")} GPI Event Port: {PortNum} went: {(Level?"high":"low")} at {this.TimeStamp:o}";

        }
    }
}
