using System;
using System.Buffers;
using System.IO;
using System.IO.Pipelines;
using System.Threading.Tasks;

namespace BrasaZa.OctaneSdk.Diagnostics.Interfaces
{
  /// <summary>
  /// The callback returns how many bytes it consumed. RddRecorder returns 0 to wait for more data.
  /// FddRecorder returns the full length to consume everything.
  /// </summary>
  public interface IDiagnosticPipeline
  {
    /// <summary>
    /// Initializes a new pipeline for processing diagnostic frames from the given stream. Parsed frames are then passed to the
    /// provided frame callback function.
    /// </summary>
    /// <param name="stream">Octane diagnostics stream to parse.</param>
    /// <param name="frameCallback">Frame Callback function to call on read frames.</param>
    /// <param name="pipeOptions">Pipeline options.</param>
    /// <param name="minimumBufferSize">Minimum size of the underlying read buffer.</param>
    void Start(Stream stream, Func<ReadOnlySequence<byte>, ValueTask<long>> frameCallback = null, PipeOptions pipeOptions = null, int minimumBufferSize = 8192);

    /// <summary>
    /// Stops the underlying pipline by cancelling all in-flight operations.
    /// </summary>
    Task Stop();
  }
}
