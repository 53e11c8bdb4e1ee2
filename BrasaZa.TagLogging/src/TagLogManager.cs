/*
 * Builds the logger for a session from the "TagLogging" settings. It gives a NullTagLogger when
 * logging is off or the prefix is not a valid file name. Otherwise it gives a TagLogger with a
 * timestamped CSV FileTarget and, optionally, a unique-tag FileTarget. One CsvLayout, created with
 * all four report maps, is shared by every logger this manager builds. Power and header updates
 * therefore apply to whichever CSV file is opened next.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.Location;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.TagLogging.Layouts;
using BrasaZa.TagLogging.Mappings;
using BrasaZa.TagLogging.Targets;

namespace BrasaZa.TagLogging
{
    public class TagLogManager : ITagLogManager
    {
        private readonly ISettingsManager _settingsManager;

        public ITagLogger CurrentLogger { get; private set; }

        public double PowerLevel { get; private set; }

        /// <summary>
        /// Shared across sessions. Its header text and power level persist from one
        /// GetConfiguredLogger call to the next.
        /// </summary>
        private CsvLayout _csvLayout;

        public TagLogManager(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
            _csvLayout = new CsvLayout();
            _csvLayout.AddMapping(new InventoryTagReportCsvMap());
            _csvLayout.AddMapping(new DirectionTagReportCsvMap());
            _csvLayout.AddMapping(new LocationTagReportCsvMap());
            _csvLayout.AddMapping(new LocationDiagnosticsReportCsvMap());
        }

        public async Task<ITagLogger> GetConfiguredLogger(DateTime startDateTime)
        {
            var loggingSettings = await _settingsManager.LoadSettings<TagLoggingConfiguration>("TagLogging");

            // A prefix holding any character from GetInvalidFileNameChars, such as '/', turns
            // logging off. The file name is not sanitized instead.
            if (!loggingSettings.EnableTagLogging ||
                loggingSettings.Prefix.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                CurrentLogger = new NullTagLogger(); 
                return CurrentLogger;
            }

            var logger = new TagLogger();
            string timestamp = GetTimestamp(startDateTime);

            if (!Directory.Exists(loggingSettings.SavePath))
            {
                Directory.CreateDirectory(loggingSettings.SavePath);
            }

            if (string.IsNullOrWhiteSpace(loggingSettings.Prefix))
            {
                // With no prefix the file is "<timestamp>.csv". With prefix "site" it becomes
                // "site__<timestamp>.csv", with a double underscore.
                logger.AddTarget(new FileTarget(Path.Combine(loggingSettings.SavePath, timestamp + ".csv"), _csvLayout));
            }
            else
            {
                logger.AddTarget(new FileTarget(Path.Combine(loggingSettings.SavePath,
                    loggingSettings.Prefix + "__" + timestamp + ".csv"), _csvLayout));
            }

            if (loggingSettings.EnableUniqueTagLog)
            {
                if (string.IsNullOrWhiteSpace(loggingSettings.Prefix))
                {
                    // Unique-tag files get a fresh UniqueTagLayout each session and end in
                    // "_.csv". For example, "unique_tag_log_<timestamp>_.csv", or
                    // "site_unique_tag_log_<timestamp>_.csv" with a prefix.
                    logger.AddTarget(new FileTarget(Path.Combine(loggingSettings.SavePath, "unique_tag_log_" + timestamp + "_.csv"),
                        new UniqueTagLayout()));
                }
                else
                {
                    logger.AddTarget(new FileTarget(
                        Path.Combine(loggingSettings.SavePath,
                            loggingSettings.Prefix + "_unique_tag_log_" + timestamp + "_.csv"),
                        new UniqueTagLayout()));
                }
            }

            CurrentLogger = logger;
            return CurrentLogger;
        }

        public ITagLogger GetNullLogger()
        {
            CurrentLogger = new NullTagLogger();
            return CurrentLogger;
        }

        /// <summary>
        /// Formats month-day-year then 24-hour time, zero-padded. Month 3, hour 9, minute 7 and
        /// second 5 appear as "03", "09h_", "07m_" and "05s", with parts joined by underscores.
        /// </summary>
        private static string GetTimestamp(DateTime startDateTime)
        {
            return $"{startDateTime.Month:00}-{startDateTime.Day:00}-{startDateTime.Year:0000}_" +
                $"{startDateTime.Hour:00}h_" +
                $"{startDateTime.Minute:00}m_" +
                $"{startDateTime.Second:00}s";
        }

        public void UpdatePower(double currentPower)
        {
            // Goes through the layout's setter, which also rewrites the power value in the
            // configuration header.
            _csvLayout.PowerLevel = currentPower;
        }

        public void UpdateFieldHeader(string fieldHeaderText)
        {
            _csvLayout.FieldHeaderText = fieldHeaderText;
        }

        public void UpdateConfigurationHeader(string configurationHeaderText)
        {
            _csvLayout.ConfigurationHeaderText = configurationHeaderText;
        }
    }
}
