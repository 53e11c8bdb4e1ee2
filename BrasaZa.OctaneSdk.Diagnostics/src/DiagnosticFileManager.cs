using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaZa.OctaneSdk.Diagnostics
{
    public class DiagnosticFileManager : IDiagnosticFileManager
    {
      #region Private Fields

      private readonly IDiagnosticFileTimer _diagnosticFileTimer;
      private readonly string _tempDirectory;
      private readonly SemaphoreSlim _tempFileLock = new SemaphoreSlim(1, 1);

      private string _diagnosticFileExtension;
      private int _tempDiagnosticFileIndex;
      private FileStream _tempDiagnosticFileStream;
      private bool _isRunning;
      private int _filesToKeep;
      private string _diagnosticFileName;

      #endregion

      #region Constructors and Destructor

      public DiagnosticFileManager(IOctaneDiagnosticsSettings octaneDiagnosticsSettings, IDiagnosticFileTimer diagnosticFileTimer)
      {
        // Set Settings
        _tempDirectory = octaneDiagnosticsSettings.DiagnosticTempDirectory;
        _diagnosticFileTimer = diagnosticFileTimer;
        _diagnosticFileTimer.Interval = octaneDiagnosticsSettings.DiagnosticTempFileRecordLength.TotalMilliseconds;

        // Setup File Write Timer Callback
        _diagnosticFileTimer.Elapsed += (sender, args) => NextTempDiagnosticFile();
      }

      #endregion

      #region Interface methods
      
      public void Start(string diagnosticFileName, int filesToKeep)
      {
        if (_isRunning)
        {
          throw new InvalidOperationException("Diagnostic File Manager is already running.");
        }

        if (!Path.HasExtension(diagnosticFileName))
        {
          throw new ArgumentException("diagnosticFileName must have a file extension.", nameof(diagnosticFileName));
        }

        if (filesToKeep < 1)
        {
          throw new ArgumentOutOfRangeException(nameof(filesToKeep), "filesToKeep must be a positive number.");
        }

        // Cache file extension
        _diagnosticFileExtension = Path.GetExtension(diagnosticFileName);
        _diagnosticFileName = diagnosticFileName;
        _filesToKeep = filesToKeep;

        // Delete any temp files from previous recording session
        if (Directory.Exists(_tempDirectory))
        {
          foreach (var file in TempDiagnosticFiles)
          {
            File.Delete(file);
          }
        }

        // Create new temp directory
        Directory.CreateDirectory(_tempDirectory);

        // Start First File
        NextTempDiagnosticFile();

        // Start Temp File Timer
        _diagnosticFileTimer.Start();

        _isRunning = true;
      }

    public async Task WriteSequence(ReadOnlySequence<byte> sequence)
    {
      await _tempFileLock.WaitAsync().ConfigureAwait(false);
      try
      {
        await WriteSequenceToStream(_tempDiagnosticFileStream, sequence)
          .ConfigureAwait(false);
      }
      finally
      {
        _tempFileLock.Release();
      }
    }
    public async Task WriteSequenceToStream(Stream stream, ReadOnlySequence<byte> frame)
      {
        foreach (var chunk in frame)
        {
          await stream.WriteAsync(chunk).ConfigureAwait(false);
        }
      }

      public async Task Stop(params string[] filesToPrepend)
      {
        if (!_isRunning)
        {
          throw new InvalidOperationException("Diagnostic File Manager must have been previously started to be stopped.");
        }

        _diagnosticFileTimer.Stop();

        _tempDiagnosticFileStream.Dispose();

        try
        {
          // Create final file for upload
          await CreateDiagnosticsFiles(filesToPrepend)
            .ConfigureAwait(false);
        }
        finally
        {
          // Reset temp file sequence
          _tempDiagnosticFileIndex = 0;

          // Remove Temp File Directory
          foreach (var file in Directory.GetFiles(_tempDirectory, "*" + _diagnosticFileExtension))
          {
            File.Delete(file);
          }

          _isRunning = false;
        }
      }
      
      #endregion

      #region Private Methods

      private void NextTempDiagnosticFile()
      {
        _tempFileLock.Wait();
        try
        {
          // Close previous stream
          _tempDiagnosticFileStream?.Dispose();

          // Delete Old Files
          PruneOldFiles();

          // Create a new temp file name
          var tempFileName = Path.Combine(_tempDirectory, string.Format("{0}{1}", _tempDiagnosticFileIndex++, _diagnosticFileExtension));

          // Start a new temp file stream
          _tempDiagnosticFileStream = new FileStream(tempFileName, FileMode.Create);
        }
        finally
        {
          _tempFileLock.Release();
        }
      }

      /// <summary>
      /// Deletes files that are no longer needed because they are too old.
      /// </summary>
      private void PruneOldFiles()
      {
        var filesToDelete = TempDiagnosticFiles
          .Where(f =>
          {
            int n;
            return int.TryParse(Path.GetFileNameWithoutExtension(f), out n) && n < _tempDiagnosticFileIndex - _filesToKeep;
          });

        foreach (var file in filesToDelete)
        {
          File.Delete(file);
        }
      }

      /// <summary>
      /// Compiled Diagnostic file prepended with any extra files.
      /// </summary>
      private async Task CreateDiagnosticsFiles(string[] filesToPrepend)
      {
        // Get only the diagnostics file
        var files = TempDiagnosticFiles.OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f)));

        // Make sure the directory exists
        var diagnosticDirectory = Path.GetDirectoryName(_diagnosticFileName);
        if (!string.IsNullOrEmpty(diagnosticDirectory))
        {
          Directory.CreateDirectory(diagnosticDirectory);
        }

        // Open The Final Diagnostics File Stream
        using (FileStream diagnosticsFileStream = new FileStream(_diagnosticFileName, FileMode.Create))
        {
          if (filesToPrepend != null)
          {
            await PrependFiles(filesToPrepend, diagnosticsFileStream)
              .ConfigureAwait(false);
          }

          // Iterate the diagnosis file, writing it to the final file.
          foreach (var file in files)
          {
            using (FileStream tempDiagnosticFileStream = new FileStream(file, FileMode.Open))
            {
              await tempDiagnosticFileStream.CopyToAsync(diagnosticsFileStream)
                .ConfigureAwait(false);
            }
          }
        }
      }

      /// <summary>
      /// Prepends the contents of files to the given output stream.
      /// </summary>
      /// <param name="filesToPrepend">List files to prepend.</param>
      /// <param name="diagnosticFileStream">Output stream</param>
      private async Task PrependFiles(string[] filesToPrepend, Stream diagnosticFileStream)
      {
        foreach (var file in filesToPrepend)
        {
          if (!File.Exists(file))
          {
            throw new ArgumentException($"Prepend File \"{file}\" does not exist.", nameof(filesToPrepend));
          }

          // Open the temp dictionary file
          using (var dictionaryFile = new FileStream(file, FileMode.Open))
          {
            // Read Temp Dictionary File and transfer it to the diagnostic file
            await dictionaryFile.CopyToAsync(diagnosticFileStream)
              .ConfigureAwait(false);
          }
        }
      }

      #endregion

      #region Private Properties

      private IEnumerable<string> TempDiagnosticFiles
      {
        get
        {
          return Directory.GetFiles(_tempDirectory, "*" + _diagnosticFileExtension)
        .Where(f =>
        {
          int n;
          return int.TryParse(Path.GetFileNameWithoutExtension(f), out n);
        });
        }
      }

      #endregion
    }
}
