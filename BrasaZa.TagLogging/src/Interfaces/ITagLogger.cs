/*
 * Contract for a logger that forwards tag reports and reader events to its targets between
 * StartLog and StopLog.
 */
using BrasaZa.DataSources;
using BrasaZa.TagLogging.Targets;

namespace BrasaZa.TagLogging.Interfaces
{
    public interface ITagLogger
    {
        void StartLog();

        void StopLog();

        void AddTarget(ITarget target);

        void Log<TTagReport>(TTagReport tagReport) where TTagReport : TagReport;

        void LogEvent<TReaderEvent>(TReaderEvent e) where TReaderEvent : ReaderEvent;
    }
}
