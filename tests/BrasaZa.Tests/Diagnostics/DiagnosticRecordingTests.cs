using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BrasaZa.OctaneSdk.Diagnostics;
using BrasaZa.OctaneSdk.Diagnostics.Fdd.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Rdd;
using BrasaZa.OctaneSdk.Diagnostics.Rdd.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Fdd;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace BrasaZa.Tests.Diagnostics
{
    public class DiagnosticRecordingTests
    {
        private class DiagnosticsSettings : IOctaneDiagnosticsSettings
        {
            public string DiagnosticTempDirectory { get; set; }
            public TimeSpan DiagnosticTempFileRecordLength { get; set; } = TimeSpan.FromMinutes(1);
        }

        private static byte[] RddFrame(byte category, byte fill)
        {
            var frame = Enumerable.Repeat(fill, 8192).ToArray();
            frame[0] = 0; frame[1] = 0; frame[2] = 0x20; frame[3] = 0; // frame size 8192, big endian
            frame[5] = category;
            return frame;
        }

        [Fact]
        public async Task RddAndFddRecordingsHoldWhatTheReaderSent()
        {
            var root = Path.Combine(Path.GetTempPath(), "brasaza-diag-" + Guid.NewGuid().ToString("N"));
            var dataFrame = RddFrame(0x01, 0xAA);
            var dictionaryFrame = RddFrame(0xC9, 0x55);
            var fpgaData = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();

            // Registered as the Octane SDK module registers them.
            var container = new UnityContainer();
            container.RegisterInstance<IOctaneDiagnosticsSettings>(new DiagnosticsSettings { DiagnosticTempDirectory = Path.Combine(root, "temp") });
            container.RegisterType<IDiagnosticFileTimer, DiagnosticFileDiagnosticFileTimer>();
            container.RegisterType<IDiagnosticsClient, DiagnosticsClient>();
            container.RegisterType<IDiagnosticPipeline, DiagnosticPipeline>();
            container.RegisterType<IRddFileManager, RddFileManager>();
            container.RegisterType<IRddRecorder, RddRecorder>(new ContainerControlledLifetimeManager());
            container.RegisterType<IFddRecorder, FddRecorder>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDiagnosticFileManager, DiagnosticFileManager>();

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            var served = Task.Run(async () =>
            {
                for (var i = 0; i < 2; i++)
                {
                    var context = await http.GetContextAsync();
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
            await served;
            await Task.Delay(1000);
            await fddRecorder.Stop();
            await rddRecorder.Stop();

            Assert.Equal(fpgaData, File.ReadAllBytes(fddFile));
            // The reference (dictionary) frame is placed before the data frames.
            Assert.Equal(dictionaryFrame.Concat(dataFrame).ToArray(), File.ReadAllBytes(rddFile));
            Directory.Delete(root, true);
        }
    }
}
