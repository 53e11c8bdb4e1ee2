/*
 * Contract for turning tag reports and reader events into text on a stream. NewStream starts
 * output and Reset ends it.
 */
using System.IO;
using BrasaZa.DataSources;

namespace BrasaZa.TagLogging.Layouts
{
    public interface ILayout
    {
        void Reset();
        void Render<TTagReport>(TTagReport tagReport) where TTagReport : TagReport;

        void RenderEvent<TReaderEvent>(TReaderEvent rdrEvent) where TReaderEvent : ReaderEvent;

        void NewStream(TextWriter textWriter);
    }
}
