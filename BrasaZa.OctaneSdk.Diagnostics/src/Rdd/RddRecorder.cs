using System;
using System.Buffers;
using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Threading.Tasks;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Rdd.Interfaces;

namespace BrasaZa.OctaneSdk.Diagnostics.Rdd
{
    /// <summary>
    /// Splits the RDD stream into frames and forwards each complete frame, together with its
    /// category byte, to the file manager.
    /// </summary>
    public class RddRecorder : IRddRecorder
    {
      #region Private Fields

      private readonly IDiagnosticsClient _diagnosticsClient;
      private readonly IRddFileManager _rddFileManager;
      private readonly IDiagnosticPipeline _diagnosticPipeline;

      /// <summary>
      /// Used both as the pipeline's minimum read buffer and as the number of bytes needed before a
      /// header is parsed.
      /// </summary>
      private const int MinimumBuffer = 8192;

      #endregion

      #region Constructors

      public RddRecorder(IDiagnosticsClient diagnosticsClient, IRddFileManager rddFileManager, IDiagnosticPipeline diagnosticPipeline)
      {
        _diagnosticsClient = diagnosticsClient;
        _rddFileManager = rddFileManager;
        _diagnosticPipeline = diagnosticPipeline;
      }

      #endregion

      #region Interface Methods

      /// <summary>
      /// The writer pauses at 65535 unconsumed bytes and resumes once that drops to 16384, using
      /// 2048-byte segments.
      /// </summary>
      public async Task Start(string rddFileName, string reader, string username, string password, int minutesToKeep)
      {
        if (IsRunning)
        {
          throw new InvalidOperationException("RDD Recorder is already running.");
        }

        // Connect and return the stream
        var dataStream = await _diagnosticsClient.Open(reader, "/cgi-bin/rdd-stream", username, password)
          .ConfigureAwait(false);

        // Start the file manager
        _rddFileManager.Start(rddFileName, minutesToKeep);

        // Start pipeline to start processing incoming messages.
        _diagnosticPipeline.Start(dataStream, FrameCallback, new PipeOptions(pauseWriterThreshold: 65535, resumeWriterThreshold: 1024 * 16, minimumSegmentSize: 2048), MinimumBuffer);

        IsRunning = true;
      }

      public bool IsRunning { get; private set; }
      

      private async ValueTask<long> FrameCallback(ReadOnlySequence<byte> buffer)
      {
        // Returning 0 consumes nothing, so the pipeline keeps the data and supplies more.
        if (buffer.Length < MinimumBuffer)
        {
          return 0;
        }

        // Get minimum header slice
        SequencePosition headerPos = buffer.GetPosition(MinimumBuffer);
        var headerSlice = buffer.Slice(0, headerPos);

        // Read header info
        var headerFirstSpan = headerSlice.First.Span;  // Octane always transmit at least 8192 which equals the minimum header length.

        // Only the low 24 bits hold the size. For example, a header word 0x01002000 gives
        // 0x002000, which is 8192 bytes. The size counts from the start of the frame, header
        // included.
        var frameSize = BinaryPrimitives.ReadUInt32BigEndian(headerFirstSpan) & 0xffffff;

        // Do we have enough data to read the data frame, tell the caller we need more data
        if (buffer.Length < frameSize)
        {
          // Waits until the whole frame is buffered rather than forwarding a partial frame.
          return 0;
        }

        // Read the frame we need to process
        var frameBytes = buffer.Slice(0, (int)frameSize);

        // Read the category byte of the frame
        var categorySlice = frameBytes.Slice(5, 1);
        var categoryFirstSpan = categorySlice.First.Span;

        // Slice(5, 1) requires a frame of at least 6 bytes. The one-byte slice always sits in a
        // single segment, so First holds it.
        byte frameCategory = categoryFirstSpan[0];

        // Delegate the read frame to the file manager
        await _rddFileManager.WriteSequence(frameCategory, frameBytes)
          .ConfigureAwait(false);

        // Return the size of the frame.
        return frameBytes.Length;
      }

      /// <summary>
      /// Same order as FddRecorder: closing the connection ends the pipeline's input, and the
      /// pipeline stops before the file manager compiles its output.
      /// </summary>
      public async Task Stop()
      {
        if (!IsRunning)
        {
          throw new InvalidOperationException("RDD Recorder must have been previously started to be stopped.");
        }

        // Close the connection
        _diagnosticsClient.Close();

        // Stop the pipeline
        await _diagnosticPipeline.Stop()
          .ConfigureAwait(false);

        // Stop the file manager
        await _rddFileManager.Stop()
          .ConfigureAwait(false);

        IsRunning = false;
      }

      #endregion
    }
}
