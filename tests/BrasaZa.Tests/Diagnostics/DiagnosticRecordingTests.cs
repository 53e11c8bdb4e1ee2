/*
 * Tests the Octane SDK's diagnostic recorders (FDD and RDD), registered in a Unity container by
 * RegisterDiagnostics. The first test answers both recorders from a local HTTP listener and checks
 * each file byte for byte. The second drives the diagnostics page against a reader that serves no
 * diagnostics and expects one shown error and no running recorder. The third records from a
 * simulated reader at Reader while an inventory run keeps it connected. Only the third test's
 * checks depend on the tag, antenna and serial given in its reader description.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics;
using BrasaZa.OctaneSdk.Diagnostics.Fdd.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Rdd;
using BrasaZa.OctaneSdk.Diagnostics.Rdd.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Fdd;
using BrasaZa.OctaneSdk.Wpf.ViewModels;
using BrasaZa.Tests.Configuration;
using BrasaZa.Tests.DataSources;
using BrasaZa.UI.Infrastructure.Interfaces;
using Prism.Regions;
using Unity;
using Unity.Lifetime;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;

namespace BrasaZa.Tests.Diagnostics
{
    public class DiagnosticRecordingTests
    {
        /// <summary>
        /// Settings for the diagnostics types; each test sets its own temp directory, and a temp
        /// file covers one minute of recording.
        /// </summary>
        private class DiagnosticsSettings : IOctaneDiagnosticsSettings
        {
            public string DiagnosticTempDirectory { get; set; }
            public TimeSpan DiagnosticTempFileRecordLength { get; set; } = TimeSpan.FromMinutes(1);
        }

        /// <summary>
        /// Builds an 8192-byte RDD frame filled with fill, with the frame size in bytes 0 to 3 and
        /// the category in byte 5; byte 4 keeps the fill value.
        /// </summary>
        private static byte[] RddFrame(byte category, byte fill)
        {
            var frame = Enumerable.Repeat(fill, 8192).ToArray();
            // 0x00 0x00 0x20 0x00 read big endian is 0x2000, which is 8192.
            frame[0] = 0; frame[1] = 0; frame[2] = 0x20; frame[3] = 0; // frame size 8192, big endian
            frame[5] = category;
            return frame;
        }

        /// <summary>Registered as the Octane SDK module registers them.</summary>
        private static IUnityContainer RegisterDiagnostics(IUnityContainer container, string temp)
        {
            container.RegisterInstance<IOctaneDiagnosticsSettings>(new DiagnosticsSettings { DiagnosticTempDirectory = temp });
            container.RegisterType<IDiagnosticFileTimer, DiagnosticFileDiagnosticFileTimer>();
            container.RegisterType<IDiagnosticsClient, DiagnosticsClient>();
            container.RegisterType<IDiagnosticPipeline, DiagnosticPipeline>();
            container.RegisterType<IRddFileManager, RddFileManager>();
            // The recorders are singletons so that a later Resolve, as in the IsRunning check,
            // returns the recorder that was started rather than a new idle one.
            container.RegisterType<IRddRecorder, RddRecorder>(new ContainerControlledLifetimeManager());
            container.RegisterType<IFddRecorder, FddRecorder>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDiagnosticFileManager, DiagnosticFileManager>();
            return container;
        }

        [Fact]
        public async Task RddAndFddRecordingsHoldWhatTheReaderSent()
        {
            // A fresh folder per run keeps runs apart; it is deleted once the checks pass.
            var root = Path.Combine(Path.GetTempPath(), "brasaza-diag-" + Guid.NewGuid().ToString("N"));
            var dataFrame = RddFrame(0x01, 0xAA);
            var dictionaryFrame = RddFrame(0xC9, 0x55);
            // 10000 bytes counting 0 to 255 over and over, so a lost, repeated or reordered block
            // changes the file.
            var fpgaData = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();

            var container = RegisterDiagnostics(new UnityContainer(), Path.Combine(root, "temp"));

            // Binding port 0 makes the system choose a free port, which is then released for the
            // HttpListener to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            var served = Task.Run(async () =>
            {
                // Exactly two requests are answered, one from each recorder; served completes once
                // both have been sent.
                for (var i = 0; i < 2; i++)
                {
                    var context = await http.GetContextAsync();
                    // The RDD stream path gets a data frame followed by the dictionary frame; any
                    // other path, here the FDD request, gets the FPGA bytes.
                    var body = context.Request.Url.AbsolutePath == "/cgi-bin/rdd-stream"
                        ? dataFrame.Concat(dictionaryFrame).ToArray()
                        : fpgaData;
                    await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                    context.Response.Close();
                }
            });

            var fddRecorder = container.Resolve<IFddRecorder>();
            var rddRecorder = container.Resolve<IRddRecorder>();
            var fddFile = Path.Combine(root, "out", "capture.fdd");
            var rddFile = Path.Combine(root, "out", "capture.rdd");
            await fddRecorder.Start(fddFile, $"127.0.0.1:{port}", "root", "impinj", 10);
            await rddRecorder.Start(rddFile, $"127.0.0.1:{port}", "root", "impinj", 10);
            // Awaiting served means both bodies were sent; the one-second delay gives the
            // recorders time to write them before Stop.
            await served;
            await Task.Delay(1000);
            await fddRecorder.Stop();
            await rddRecorder.Stop();

            // The FDD file must hold the served body unchanged.
            Assert.Equal(fpgaData, File.ReadAllBytes(fddFile));
            // The reference (dictionary) frame is placed before the data frames.
            Assert.Equal(dictionaryFrame.Concat(dataFrame).ToArray(), File.ReadAllBytes(rddFile));
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Start on the reader's diagnostics page for a reader that serves no diagnostics (it is not connected): the
        /// error is shown and no capture is left running.
        /// </summary>
        [Fact]
        public async Task ACaptureTheReaderDoesNotServeShowsTheErrorAndLeavesNoRecorderRunning()
        {
            using var paths = new TestSettingsPaths();
            // The container comes from CreateContainer, with the diagnostics types added on top of
            // it.
            var container = RegisterDiagnostics(CreateContainer(paths), Path.Combine(paths.Root, "temp"));
            var dialogs = new TestDialogs();
            container.RegisterInstance<IDialogs>(dialogs);
            var address = Describe("{\"model\":\"SpeedwayR420\",\"tags\":[]}", "127.0.0.25");
            var readers = container.Resolve<IDataSourceLifeTimeManager>();
            await readers.AddDataSource(address, "", Kind);
            var page = container.Resolve<OctaneSdkDiagnosticConfigurationViewModel>();
            page.OnNavigatedTo(new NavigationContext(null, new Uri("OctaneSdkDiagnosticConfigurationView", UriKind.Relative),
                new NavigationParameters { { "DataSource", readers.DataSources.Single(ds => ds.Hostname == address) } }));
            while (page.DiagnosticConfiguration == null) await Task.Delay(20);
            page.DiagnosticConfiguration.SavePath = paths.Root;
            page.Prefix = "capture";

            page.StartRddFddCaptureCommand.Execute();
            // Waits up to 10 seconds for the first error; if none arrives, Assert.Single fails.
            for (var end = DateTime.UtcNow.AddSeconds(10); dialogs.Shown.Count == 0 && DateTime.UtcNow < end;) await Task.Delay(20);

            Assert.Single(dialogs.Shown);
            // All three flags are compared as one tuple, so the failure message shows every value.
            Assert.Equal((false, false, false), (page.IsRunning, container.Resolve<IFddRecorder>().IsRunning, container.Resolve<IRddRecorder>().IsRunning));
        }

        /// <summary>This test's simulated reader: a loopback address no other test uses.</summary>
        private const string Reader = "127.0.0.24";

        /// <summary>Skipped where port 80 of the reader's address cannot be bound, as then the reader serves nothing.</summary>
        private sealed class Port80FactAttribute : FactAttribute
        {
            public Port80FactAttribute()
            {
                // Binds the reader's own address on port 80 and releases it at once, only to learn
                // whether binding is allowed here.
                var listener = new TcpListener(IPAddress.Parse(Reader), 80);
                try
                {
                    listener.Start();
                    listener.Stop();
                }
                catch (SocketException ex)
                {
                    // Setting Skip makes xUnit report the test as skipped instead of running it.
                    Skip = $"Port 80 of {Reader} cannot be bound here ({ex.SocketErrorCode}), so the simulated reader serves no diagnostics.";
                }
            }
        }

        [Port80Fact]
        public async Task ACaptureOnASimulatedReaderRecordsWhatItReadsWhileConnected()
        {
            using var paths = new TestSettingsPaths();
            var root = Path.Combine(Path.GetTempPath(), "brasaza-diag-" + Guid.NewGuid().ToString("N"));
            var container = RegisterDiagnostics(CreateContainer(paths), Path.Combine(root, "temp"));
            const string epc = "E2801160600002054C5A1B1F";
            // The description gives the model, a serial and one tag seen on antenna 2; the
            // assertions below look for each of these values.
            Describe("{\"model\":\"SpeedwayR420\",\"serialNumber\":\"SIM-DIAG\",\"tags\":[{\"epc\":\"" + epc + "\",\"antennas\":[2]}]}", Reader);
            var inventory = container.Resolve<IInventoryDataSourceManager>();
            await container.Resolve<IDataSourceLifeTimeManager>().AddDataSource(Reader, "", Kind);
            var (fddRecorder, rddRecorder) = (container.Resolve<IFddRecorder>(), container.Resolve<IRddRecorder>());
            var fddFile = Path.Combine(root, "save", Reader, "capture.fdd");
            // Both files sit side by side and differ only in extension.
            var rddFile = Path.ChangeExtension(fddFile, ".rdd");

            // The inventory run connects the program to the reader; the recorders start and stop as the tab's Start and Stop call them.
            await inventory.StartAsync();
            await fddRecorder.Start(fddFile, Reader, "root", "impinj", 10);
            await rddRecorder.Start(rddFile, Reader, "root", "impinj", 10);
            await Task.Delay(1500);
            // WaitAsync limits each Stop to 5 seconds, so a stop that never completes fails the
            // test instead of hanging it.
            await rddRecorder.Stop().WaitAsync(TimeSpan.FromSeconds(5));
            await fddRecorder.Stop().WaitAsync(TimeSpan.FromSeconds(5));
            await inventory.StopAsync();

            // A line per cycle and per tag read: the FDD text as is, the RDD in frames after the reader's reference frame.
            var fdd = File.ReadAllText(fddFile);
            var rdd = File.ReadAllBytes(rddFile);
            // 1.5 seconds of recording must yield at least three cycle lines; the whole FDD text
            // is the failure message.
            Assert.True(fdd.Split('\n').Count(l => l.Contains(" cycle ")) >= 3, fdd);
            Assert.Contains($" read {epc} antenna 2 rssi -60 ", fdd);
            // At least four 8192-byte frames, and byte 5 of the first frame is category 0xC9, the
            // reference frame.
            Assert.True(rdd.Length >= 4 * 8192 && rdd[5] == 0xC9, $"{rdd.Length} bytes");
            // The reference frame alone carries the model and serial; the read lines come in the
            // frames after it.
            Assert.Contains("model SpeedwayR420 serial SIM-DIAG", Encoding.UTF8.GetString(rdd, 0, 8192));
            Assert.Contains($" read {epc} antenna 2 ", Encoding.UTF8.GetString(rdd, 8192, rdd.Length - 8192));
            // Disconnected, the reader serves nothing.
            Assert.ThrowsAny<SocketException>(() => new TcpClient().Connect(IPAddress.Parse(Reader), 80));
            Directory.Delete(root, true);
        }
    }
}
