/*
 * Declares an output contract: tag reports and reader events, each accepted as any subtype, plus
 * an exposed layout.
 */
using BrasaZa.DataSources;
using BrasaZa.TagLogging.Layouts;

namespace BrasaZa.TagLogging.Targets
{
    public interface ITarget
    {
        void Open();
        void Close();
        void WriteTagReport<TTagReport>(TTagReport tagReport) where TTagReport : TagReport;
        void WriteTagEvent<TReaderEvent>(TReaderEvent e) where TReaderEvent : ReaderEvent;
        ILayout Layout { get; }
    }
}
