/*
 * Records the FDD stream. Start opens the fpga-debug resource through the client, starts the file
 * manager with the output name and file count, and then starts the pipeline with FrameCallback.
 * FrameCallback writes each buffered chunk to the rolling temp files. Stop first closes the
 * connection, then awaits the pipeline's stop so that no callback is still writing, and only then
 * stops the file manager, which builds the final file.
 */
using System;
using System.Buffers;
using System.Threading.Tasks;
using BrasaZa.OctaneSdk.Diagnostics.Fdd.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;

namespace BrasaZa.OctaneSdk.Diagnostics.Fdd
{
  public class FddRecorder : IFddRecorder
  {
    #region Private Fields

    private readonly IDiagnosticsClient _diagnosticsClient;
    private readonly IDiagnosticFileManager _diagnosticFileManager;
    private readonly IDiagnosticPipeline _diagnosticPipeline;

    #endregion

    #region Constructors

    public FddRecorder(IDiagnosticsClient diagnosticsClient, IDiagnosticFileManager diagnosticFileManager, IDiagnosticPipeline diagnosticPipeline)
    {
      _diagnosticsClient = diagnosticsClient;
      _diagnosticFileManager = diagnosticFileManager;
      _diagnosticPipeline = diagnosticPipeline;
    }

    #endregion

    #region Interface Methods

    /// <summary>
    /// IsRunning is set only after all three components have started, so a throw partway through
    /// leaves it false.
    /// </summary>
    public async Task Start(string fddFilename, string reader, string username, string password, int filesToKeep)
    {
      if (IsRunning)
      {
        throw new InvalidOperationException("FDD Recorder is already running.");
      }

      // Open the connection and retrieve the data stream
      var dataStream = await _diagnosticsClient.Open(reader, "/cgi-bin/fpga-debug", username, password)
        .ConfigureAwait(false);

      // Start the file manager
      _diagnosticFileManager.Start(fddFilename, filesToKeep);

      // Start Pipeline
      _diagnosticPipeline.Start(dataStream, FrameCallback);

      IsRunning = true;
    }

    public bool IsRunning { get; private set; }

    /// <summary>
    /// No frame parsing is done here. Returning arg.Length tells the pipeline the whole buffer was
    /// consumed, so a 3000-byte read is written in full and the pipeline's loop sees an empty
    /// buffer and awaits more data.
    /// </summary>
    private async ValueTask<long> FrameCallback(ReadOnlySequence<byte> arg)
    {
      await _diagnosticFileManager.WriteSequence(arg)
        .ConfigureAwait(false);

      return arg.Length;
    }

    public async Task Stop()
    {
      if (!IsRunning)
      {
        throw new InvalidOperationException("FDD Recorder must have been previously started to be stopped.");
      }

      _diagnosticsClient.Close();

      // The pipeline's Stop awaits its fill and read tasks, so no more WriteSequence calls can
      // reach the file manager after this point.
      await _diagnosticPipeline.Stop()
        .ConfigureAwait(false);

      await _diagnosticFileManager.Stop()
        .ConfigureAwait(false);

      IsRunning = false;
    }

    #endregion
  }
}
