/*
 * Writes tag reports as CSV rows, and reader events as CSV comment rows, into a TextWriter
 * supplied by NewStream. Every stream starts with three preamble rows: a local-time stamp,
 * ConfigurationHeaderText and FieldHeaderText. After that, the class maps collected through
 * AddMapping are registered on the writer. Render and RenderEvent throw until NewStream has been
 * called, and again after Reset. Writes are serialized on one lock so concurrent callers cannot
 * interleave rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using BrasaZa.DataSources;
using BrasaZa.Infrastructure;

namespace BrasaZa.TagLogging.Layouts
{
    public class CsvLayout : ILayout
    {
        public string FieldHeaderText { get; internal set; } = "";

        public string ConfigurationHeaderText { get; internal set; } = "";

        private readonly object _lock = new object();
        private readonly List<ClassMap> _maps = new List<ClassMap>();
        /// <summary>
        /// Stays null except between NewStream and Reset. The render methods check it to decide
        /// whether a stream exists.
        /// </summary>
        private CsvWriter _csvWriter;

        private double _powerLevel;

        public void Reset()
        {
            _csvWriter = null;
        }

        public double PowerLevel
        {
            get => _powerLevel;
            // Besides storing the value, the setter rewrites the number after "PowerInDbm=" in
            // ConfigurationHeaderText. Only the first occurrence is changed. If the key is absent,
            // only the field is set. The header is written only in NewStream, so a change shows up
            // in the next file, not in one already open.
            set
            {
                _powerLevel = value;
                const string powerSearch = "PowerInDbm=";
                if (ConfigurationHeaderText.Contains(powerSearch))
                {
                    // Find the string index for the number to be replaced.
                    int powerStartIndex = ConfigurationHeaderText.IndexOf(powerSearch) + powerSearch.Length;
                    int powerEndIndex = ConfigurationHeaderText.IndexOf(',', powerStartIndex);
                    if (powerEndIndex < 0)
                    {
                        powerEndIndex = ConfigurationHeaderText.Length;
                    }

                    // Replace the power level in the configuration header text for the log file.
                    ConfigurationHeaderText = ConfigurationHeaderText.Remove(powerStartIndex, powerEndIndex - powerStartIndex).Insert(powerStartIndex, value.ToString(System.Globalization.CultureInfo.InvariantCulture) );
                }
            }
        }

        public void NewStream(TextWriter textWriter)
        {
            _csvWriter = new CsvWriter(textWriter);
            _csvWriter.WriteField("// " + DateTime.Now);
            _csvWriter?.NextRecord();
            // Passing false writes the header text unquoted, so any commas in it split it into
            // several CSV fields as the caller intended.
            _csvWriter.WriteField(ConfigurationHeaderText, false);
            _csvWriter?.NextRecord();
            _csvWriter.WriteField(FieldHeaderText, false);
            _csvWriter?.NextRecord();
            // Maps are registered on each new writer because the configuration belongs to that
            // writer. WriteRecord needs a map for every report type it is given.
            foreach (var map in _maps)
            {
                _csvWriter.Configuration.RegisterClassMap(map);
            }
        }

        public void AddMapping(ClassMap classMap)
        {
            _maps.Add(classMap);
        }

        public void Render<TTagReport>(TTagReport tagReport) where TTagReport : TagReport
        {
            if (_csvWriter == null)
            {
                throw new InvalidOperationException("A stream must be provided before rendering is possible.");
            }
            // The null check runs before the lock. The lock then keeps a record and its line break
            // together when several threads log at once.
            lock (_lock)
            {
                _csvWriter?.WriteRecord(tagReport);
                _csvWriter?.NextRecord();
            }
        }

        public void RenderEvent<TReaderEvent>(TReaderEvent rdrEvent) where TReaderEvent : ReaderEvent
        {
            if (_csvWriter == null)
            {
                throw new InvalidOperationException("A stream must be provided before rendering is possible.");
            }

            lock (_lock)
            {
                // The event text becomes a CSV comment line, so it sits between data rows without
                // taking the mapped columns.
                _csvWriter?.WriteComment(rdrEvent.EventToLogString());
                _csvWriter?.NextRecord();
            }
        }

    }
}
