/*
 * Sends output to one file through an ILayout. Open creates any missing folder, creates or
 * overwrites the file at the path, and hands the writer to the layout. Close closes the writer and
 * resets the layout. Reports and events are passed straight to the layout.
 */
using System.IO;
using BrasaZa.DataSources;
using BrasaZa.TagLogging.Layouts;

namespace BrasaZa.TagLogging.Targets
{
    public class FileTarget : ITarget
    {
        private readonly string _path;
        private StreamWriter _streamWriter;

        public ILayout Layout { get; }

        public FileTarget(string path, ILayout layout)
        {
            _path = path;
            Layout = layout;
        }

        public void Open()
        {
            // With no path nothing is opened, and Close then has no writer to close.
            if (string.IsNullOrEmpty(_path))
            {
                return;
            }

            string directory = Path.GetDirectoryName(_path);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // The StreamWriter(string) constructor replaces an existing file with the same name,
            // so a repeated path loses its earlier contents.
            _streamWriter = new StreamWriter(_path);
            Layout.NewStream(_streamWriter);
        }

        public void Close()
        {
            _streamWriter?.Close();
            // Resetting the layout drops its writer. For UniqueTagLayout it also forgets the EPCs
            // already written.
            Layout.Reset();
        }

        public void WriteTagReport<TTagReport>(TTagReport tagReport) where TTagReport : TagReport
        {
            Layout.Render(tagReport);
        }

        public void WriteTagEvent<TReaderEvent>(TReaderEvent rdrEvent) where TReaderEvent : ReaderEvent
        {
            Layout.RenderEvent(rdrEvent);
        }
    }
}
