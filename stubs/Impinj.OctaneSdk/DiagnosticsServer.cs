// Device stand-in: the diagnostic streams of a simulated reader whose address is a loopback IP address, served over
// plain HTTP on port 80 of that address while a client is connected to the reader. GET /cgi-bin/fpga-debug (FDD) is
// the reader's trace as text, a line per report cycle (its state and GPI levels) and per tag read; GET
// /cgi-bin/rdd-stream (RDD) is the same trace in frames (a 4-byte big-endian frame size, the category in byte 5, the
// text zero-padded to at least 8192 bytes): first a reference frame (category 0xC9) describing the reader, then a data
// frame (category 1) per cycle. Both are sent in chunks (chunked transfer coding) until the client closes them, or
// until the reader's last client disconnects, which ends them with the last chunk. The user must be root (Basic
// authentication); the simulated reader has no password of its own, so any password is taken.
// When port 80 cannot be bound (in use, no rights), nothing is served and the reader is unreachable there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace Impinj.OctaneSdk
{
    internal sealed class DiagnosticsServer
    {
        private const string Fdd = "/cgi-bin/fpga-debug";
        private const string Rdd = "/cgi-bin/rdd-stream";
        private const int MinimumFrame = 8192;

        private readonly TcpListener _listener;
        private readonly string _reference;
        private readonly StringBuilder _trace = new StringBuilder();
        private readonly List<(bool IsRdd, Channel<byte[]> Data)> _streams = new List<(bool, Channel<byte[]>)>();
        private bool _stopped;

        private DiagnosticsServer(TcpListener listener, string reference)
        {
            _listener = listener;
            _reference = reference;
        }

        /// <summary>Serves the streams on port 80 of the address; null when it is no loopback IP address or the port cannot be bound.</summary>
        internal static DiagnosticsServer Start(string address, string reference)
        {
            if (!IPAddress.TryParse(address, out IPAddress ip) || !IPAddress.IsLoopback(ip)) return null;
            var listener = new TcpListener(ip, 80);
            try
            {
                listener.Start();
            }
            catch (SocketException)
            {
                return null;
            }
            var server = new DiagnosticsServer(listener, reference);
            _ = server.Accept();
            return server;
        }

        internal void Trace(string line) => _trace.Append(line).Append('\n');

        /// <summary>Sends the lines traced since the last call to every open stream.</summary>
        internal void Flush()
        {
            if (_trace.Length == 0) return;
            byte[] text = Encoding.UTF8.GetBytes(_trace.ToString()), frame = Frame(1, text);
            _trace.Clear();
            lock (_streams) _streams.ForEach(s => s.Data.Writer.TryWrite(s.IsRdd ? frame : text));
        }

        internal void Stop()
        {
            _listener.Stop();
            lock (_streams)
            {
                _stopped = true;
                _streams.ForEach(s => s.Data.Writer.TryComplete());
            }
        }

        private static byte[] Frame(byte category, byte[] text)
        {
            var frame = new byte[Math.Max(MinimumFrame, 6 + text.Length)];
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(frame, (uint)frame.Length);
            frame[5] = category;
            text.CopyTo(frame, 6);
            return frame;
        }

        private static byte[] Chunk(byte[] data)
        {
            return Encoding.ASCII.GetBytes($"{data.Length:X}\r\n").Concat(data).Concat(Encoding.ASCII.GetBytes("\r\n")).ToArray();
        }

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                {
                    return;
                }
                _ = Serve(client);
            }
        }

        private async Task Serve(TcpClient client)
        {
            (bool IsRdd, Channel<byte[]> Data) stream = default;
            try
            {
                NetworkStream net = client.GetStream();
                var reader = new StreamReader(net, Encoding.ASCII);
                string[] request = (await reader.ReadLineAsync() ?? "").Split(' ');
                bool root = false;
                for (string line; !string.IsNullOrEmpty(line = await reader.ReadLineAsync());)
                {
                    if (line.StartsWith("Authorization: Basic ", StringComparison.OrdinalIgnoreCase))
                        root = Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(21).Trim())).StartsWith("root:");
                }
                string resource = request.Length > 1 ? request[1] : "";
                string status = !root ? "401 Unauthorized\r\nWWW-Authenticate: Basic realm=\"reader\"\r\nContent-Length: 0"
                    : resource == Fdd || resource == Rdd ? "200 OK\r\nContent-Type: application/octet-stream\r\nTransfer-Encoding: chunked" : "404 Not Found\r\nContent-Length: 0";
                await net.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nConnection: close\r\n\r\n"));
                if (!status.StartsWith("200")) return;
                stream = (resource == Rdd, Channel.CreateUnbounded<byte[]>());
                if (stream.IsRdd) await net.WriteAsync(Chunk(Frame(0xC9, Encoding.UTF8.GetBytes(_reference + "\n"))));
                lock (_streams)
                {
                    if (_stopped) stream.Data.Writer.TryComplete();
                    else _streams.Add(stream);
                }
                await foreach (byte[] data in stream.Data.Reader.ReadAllAsync()) await net.WriteAsync(Chunk(data));
                await net.WriteAsync(Chunk(new byte[0]));
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException || ex is FormatException)
            {
                // The client closed the connection (or sent no valid credentials).
            }
            finally
            {
                lock (_streams) _streams.Remove(stream);
                client.Dispose();
            }
        }
    }
}
