/*
 * Implements ITagLogger with methods that do nothing. It is handed out when logging is disabled or
 * refused, so callers can log without checking.
 */
using BrasaZa.DataSources;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.TagLogging.Targets;

namespace BrasaZa.TagLogging
{
    public class NullTagLogger : ITagLogger
    {
        public void StartLog()
        {
        }

        public void StopLog()
        {
        }

        public void AddTarget(ITarget target)
        {
        }

        public void Log<TTagReport>(TTagReport tagReport) where TTagReport : TagReport
        {
        }

        public void LogEvent<TReaderEvent>(TReaderEvent e) where TReaderEvent : ReaderEvent
        {
        }
    }
}
