/*
 * Writes each EPC only the first time it is rendered after NewStream, one EPC per line, giving a
 * list of distinct tags. Reader events are written every time as plain lines. Reset clears the set
 * of seen EPCs, so the next stream starts a fresh list.
 */
using System.Collections.Generic;
using System.IO;
using CsvHelper;
using BrasaZa.DataSources;
using BrasaZa.Infrastructure;

namespace BrasaZa.TagLogging.Layouts
{
    public class UniqueTagLayout : ILayout
    {
        private readonly HashSet<Epc> _uniqueTags = new HashSet<Epc>();
        private TextWriter _textWriter;

        public void NewStream(TextWriter textWriter)
        {
            _textWriter = textWriter;
        }

        public void Reset()
        {
            _uniqueTags.Clear();
            _textWriter = null;
        }

        public void Render<TTagReport>(TTagReport tagReport) where TTagReport : TagReport
        {
            // HashSet.Add returns false for an EPC already seen, so repeats are skipped.
            // Uniqueness depends on how Epc defines equality.
            if (_uniqueTags.Add(tagReport.Epc))
            {
                _textWriter.WriteLine(tagReport.Epc);
            }
        }

        public void RenderEvent<TReaderEvent>(TReaderEvent readerEvent) where TReaderEvent : ReaderEvent
        {
            _textWriter.WriteLine(readerEvent.EventToLogString());
        }
    }
}
