using System;
using System.Buffers;
using System.IO;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;

namespace BrasaZa.OctaneSdk.Diagnostics
{
  public class DiagnosticPipeline : IDiagnosticPipeline
    {
      #region Private Fields

      private CancellationTokenSource _cts;
      private Task _pipeWaitTask;
      private Func<ReadOnlySequence<byte>, ValueTask<long>> _frameCallback;
      private bool _isRunning;

      #endregion

      #region Interface Methods

      public void Start(Stream stream, Func<ReadOnlySequence<byte>, ValueTask<long>> frameCallback, PipeOptions pipeOptions = null, int minimumBufferSize = 8192)
      {
        if (_isRunning)
        {
          throw new InvalidOperationException("Diagnostic Pipeline is already running.");
        }

        // Setup cancellation
        _cts = new CancellationTokenSource();
        CancellationToken token = _cts.Token;

        // Store Callback
        _frameCallback = frameCallback;

        // Initialize Pipeline object
        if (pipeOptions == null)
        {
          pipeOptions = PipeOptions.Default;
        }

        var pipe = new Pipe(pipeOptions);

        // Initialize the Pipe
        var fillTask = FillPipeAsync(pipe.Writer, stream, minimumBufferSize, token);
        var readTask = ReadPipeAsync(pipe.Reader);

        // Wrap up tasks
        _pipeWaitTask = Task.WhenAll(fillTask, readTask);

        _isRunning = true;
      }

      public async Task Stop()
      {
        if (!_isRunning)
        {
          throw new InvalidOperationException("Diagnostic Pipeline must have been previously started to be stopped.");
        }

        // Cancel Any Pending File Streams
        _cts.Cancel();
        _cts.Dispose();

        // Wait for all the tasks to end
        await _pipeWaitTask
          .ConfigureAwait(false);

        // Clear the tasks
        _pipeWaitTask.Dispose();

        // Clear Callback
        _frameCallback = null;

        _isRunning = false;
      }

      #endregion

      #region Private Methods

      private async Task FillPipeAsync(PipeWriter writer, Stream stream, int minimumBufferSize, CancellationToken token)
      {
        while (!token.IsCancellationRequested)
        {
          try
          {
            // Request a minimum of minimumBufferSize bytes from the PipeWriter
            var memory = writer.GetMemory(minimumBufferSize);

            // Read bytes from stream and write to pipe
            var bytesRead = await WithCancellation(stream.ReadAsync(memory, token).AsTask(), token)
              .ConfigureAwait(false);

            // End of file
            if (bytesRead == 0)
            {
              break;
            }

            // Tell the Pipe how much data was read
            writer.Advance(bytesRead);

            // Make the data available to the Pipe Reader.
            FlushResult result = await writer.FlushAsync(token)
              .ConfigureAwait(false);

            // Pipe Reader stopped consuming
            if (result.IsCompleted || result.IsCanceled)
            {
              break;
            }
          }
          catch (ObjectDisposedException)
          {
            break;
          }
          catch (OperationCanceledException)
          {
            break;
          }
        }

        // Mark the PipeWriter as complete.
        writer.Complete();
      }

      private async Task ReadPipeAsync(PipeReader reader)
      {
        try
        {
          while (true)
          {
            // Reads as much data as the pipeline writer has written.  Possibly more than one frame.
            var readResult = await reader.ReadAsync()
              .ConfigureAwait(false);
            ReadOnlySequence<byte> buffer = readResult.Buffer;

            while (!buffer.IsEmpty)
            {
              // Read the current diagnosis frame and calculate the total bytes read from the buffer to reach the end of the current frame
              var bytesConsumed = await _frameCallback.Invoke(buffer)
                .ConfigureAwait(false);

              // The callback failed breaks out and keeps current data until more data arrives.
              if (bytesConsumed <= 0)
              {
                break;
              }

              // Get a new buffer position so we know where to start our next read from
              SequencePosition nextPosition = buffer.GetPosition(bytesConsumed);

              // Slice our buffer to the next octane diagnostics frame
              buffer = buffer.Slice(nextPosition);
            }

            // Stop reading if there's no more data coming or the pipeline is canceled
            if (readResult.IsCompleted || readResult.IsCanceled)
            {
              break;
            }

            // Tell the Pipe we processed all that we could and it can reclaim
            reader.AdvanceTo(buffer.Start, buffer.End);
          }
        }
        finally
        {
          // Mark the Pipe Reader as complete.
          reader.Complete();
        }
      }

      /// <summary>
      /// Runs a Task and waits for it to end or a cancellation token to be triggered.
      /// </summary>
      private static async Task<T> WithCancellation<T>(Task<T> task, CancellationToken cancellationToken)
      {
        // TaskCreationOptions.RunContinuationsAsynchronously solved my deadlock problem.
        var cancelTaskSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), cancelTaskSource))
        {
          if (task != await Task.WhenAny(task, cancelTaskSource.Task)
            .ConfigureAwait(false))
          {
            throw new OperationCanceledException(cancellationToken);
          }
        }

        return await task.ConfigureAwait(false);
      }

      #endregion
    }
}
