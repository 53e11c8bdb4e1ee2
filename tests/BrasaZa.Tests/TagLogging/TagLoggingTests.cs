/*
 * Checks that tag logging, once enabled through the saved "TagLogging" settings, writes CSV
 * session logs and a unique tag log into a per-test folder, and that it gives a null logger
 * otherwise. Configure saves the settings through the settings manager and then resolves the
 * shared log manager. Session sets the headers and an optional power value, asks for the logger
 * for a fixed start time, and runs start, the caller's reports and stop. It then reads back the
 * file named from the prefix and that time. The tests check the line layouts for inventory,
 * direction and location reports, how the power value is written under a decimal-comma culture,
 * and the cases where logging is refused.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.Direction;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory;
using BrasaZa.Location;
using BrasaZa.TagLogging;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.Tests.Configuration;
using BrasaZa.Tests.DataSources;
using Prism.Events;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace BrasaZa.Tests.TagLogging
{
    public class TagLoggingTests : IDisposable
    {
        /// <summary>
        /// Hex form of the tag identifier. Tag turns it into bytes for every report, and the
        /// expected log lines show it back as this same text.
        /// </summary>
        private const string Epc = "E2801160600002054C5A1B1F";
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;
        private readonly string _logs;
        private readonly FakeInventorySource _reader = new FakeInventorySource();

        public TagLoggingTests()
        {
            _container = _paths.CreateContainer();
            // As TagLoggingModule registers it.
            _container.RegisterType<ITagLogManager, TagLogManager>(new ContainerControlledLifetimeManager());
            // The log folder lies under the test's settings root and is not created here. The
            // refusal test relies on it still being absent.
            _logs = Path.Combine(_paths.Root, "TagLogs");
        }

        public void Dispose() => _paths.Dispose();

        private static Epc Tag(string hex = Epc) => new Epc(Convert.FromHexString(hex));

        /// <summary>
        /// Saves the settings as the tag logging page does (settings name "TagLogging").
        /// </summary>
        private async Task<ITagLogManager> Configure(bool enable, string prefix)
        {
            var settingsManager = _container.Resolve<ISettingsManager>();
            var settings = await settingsManager.LoadSettings<TagLoggingConfiguration>("TagLogging");
            (settings.EnableTagLogging, settings.EnableUniqueTagLog, settings.SavePath, settings.Prefix) = (enable, true, _logs, prefix);
            await settingsManager.SaveSettings("TagLogging", settings);
            return _container.Resolve<ITagLogManager>();
        }

        /// <summary>
        /// One session as a showcase runs it: headers (and a margin test's power), the logger for the
        /// start time, reports, stop.
        /// </summary>
        private async Task<string[]> Session(ITagLogManager manager, int minute, string configurationHeader, string fieldHeader, Action<ITagLogger> log, double? power = null)
        {
            manager.UpdateConfigurationHeader(configurationHeader);
            manager.UpdateFieldHeader(fieldHeader);
            if (power.HasValue)
            {
                manager.UpdatePower(power.Value);
            }

            var logger = await manager.GetConfiguredLogger(new DateTime(2024, 3, 5, 7, minute, 9));
            Assert.Same(logger, manager.CurrentLogger);
            logger.StartLog();
            log(logger);
            logger.StopLog();
            // The file name is the prefix, two underscores, then month-day-year and hour, minute
            // and second of the start time. For minute 4 and prefix "dock" this gives
            // dock__03-05-2024_07h_04m_09s.csv.
            var lines = File.ReadAllLines(Path.Combine(_logs, $"dock__03-05-2024_07h_{minute:00}m_09s.csv"));
            Assert.StartsWith("// ", lines[0]);
            Assert.Equal(fieldHeader, lines[2]);
            return lines;
        }

        [Fact]
        public async Task LoggerWritesEachShowcaseLayoutAndTheUniqueTagLogToTheConfiguredFolder()
        {
            var manager = await Configure(true, "dock");
            var aggregator = _container.Resolve<IEventAggregator>();

            // Inventory, with the margin test's power written into the configuration header.
            var inventory = new InventoryTagReport(new DateTime(2024, 3, 5, 7, 4, 9), Tag(), _reader, -52.5, null, 2, 920.25, 30, 12.5);
            var lines = await Session(manager, 4, "// Mode=1,PowerInDbm=30,Session=2", new InventoryDataSourceManager(aggregator).GetFieldHeader(), logger =>
            {
                logger.Log(inventory);
                logger.Log(inventory);
                logger.LogEvent(new GpiChangedReaderEvent(DateTime.Now, _reader, 1, true));
            }, 25.5);
            Assert.Equal("// Mode=1,PowerInDbm=25.5,Session=2", lines[1]);
            // Six lines: three header lines, two identical inventory lines because the session log
            // keeps repeats, and one GPI event line.
            Assert.Equal(6, lines.Length);
            Assert.Equal($"2024-03-05T07:04:09.0000000,{Epc},2,-52.5,920.25,127.0.0.1,12.5,", lines[3]);
            Assert.Equal(lines[3], lines[4]);
            Assert.Matches("^#.* GPI Event Port: 1 went: high at ", lines[5]);
            // The unique log name puts "_unique_tag_log_" after the prefix and an underscore
            // before the extension. It holds the EPC once even though it was reported twice.
            var unique = File.ReadAllLines(Path.Combine(_logs, "dock_unique_tag_log_03-05-2024_07h_04m_09s_.csv"));
            Assert.Equal(Epc, unique[0]);
            // Exactly one line other than the EPC, and that line is the GPI event.
            Assert.Contains("GPI Event Port: 1 went: high", Assert.Single(unique, l => l != Epc));

            // Direction.
            lines = await Session(manager, 5, "// Nickname=Dock", new DirectionDataSourceManager(aggregator).GetFieldHeader(), logger =>
                logger.Log(new DirectionTagReport(Tag(), _reader, DirectionReportType.UturnExit, 3, 7,
                    new DateTimeOffset(2024, 3, 5, 7, 5, 9, TimeSpan.Zero), new DateTimeOffset(2024, 3, 5, 7, 5, 11, TimeSpan.Zero))));
            Assert.Equal("// Nickname=Dock", lines[1]);
            // The first field may be any text without commas. Both timestamps keep their +00:00
            // offset in round-trip form.
            Assert.Matches($"^[^,]+,{Epc},UturnExit,3,2024-03-05T07:05:09.0000000\\+00:00,7,2024-03-05T07:05:11.0000000\\+00:00,127\\.0\\.0\\.1$", Assert.Single(lines[3..]));

            // Location, with the diagnostics the location view logs.
            var taken = new DateTime(2024, 3, 5, 7, 6, 9);
            lines = await Session(manager, 6, "", new LocationDataSourceManager(aggregator).GetFieldHeader(), logger =>
            {
                logger.Log(new LocationTagReport(taken, Tag(), _reader, 120, -35, 4, new List<uint> { 4, 15 }, LocationReportType.Entry));
                logger.Log(new LocationDiagnosticsData(_reader, new List<uint> { 3, 7, 9 }, 12, 40, 2));
            });
            Assert.Equal(5, lines.Length);
            // The line starts with the reader and then the report time in ticks. The antenna list
            // "4,15" is quoted because it contains a comma.
            Assert.Matches($"^127\\.0\\.0\\.1,{taken.Ticks},[^,]+,Entry,{Epc},120,-35,4,\"4,15\",0$", lines[3]);
            // Only digits are required for the second field, since the diagnostics are built
            // without a time.
            Assert.Matches("^127\\.0\\.0\\.1,\\d+,[^,]+,\"Diagnostic : 3,7,9\",CycleTime: 12,TotalReads: 40,UniqueTags: 2$", lines[4]);
        }

        [Fact]
        public async Task MarginTestPowerIsWrittenWithAPointInACultureWithADecimalComma()
        {
            // A culture whose decimal separator is a comma. The header must still show 25.5 with a
            // point.
            CultureInfo.CurrentCulture = new CultureInfo("") { NumberFormat = { NumberDecimalSeparator = "," } };
            var lines = await Session(await Configure(true, "dock"), 4, "// Mode=1,PowerInDbm=30,Session=2", "Epc", _ => { }, 25.5);
            Assert.Equal("// Mode=1,PowerInDbm=25.5,Session=2", lines[1]);
        }

        [Theory]
        [InlineData(false, "dock")]
        [InlineData(true, "dock/bay")]
        public async Task LoggingOffOrAPrefixThatCannotNameAFileGivesTheNullLogger(bool enable, string prefix)
        {
            // Both a disabled log and a prefix containing '/' give NullTagLogger, and no log
            // folder is created.
            var logger = await (await Configure(enable, prefix)).GetConfiguredLogger(DateTime.Now);
            Assert.IsType<NullTagLogger>(logger);
            Assert.False(Directory.Exists(_logs));
        }
    }
}
