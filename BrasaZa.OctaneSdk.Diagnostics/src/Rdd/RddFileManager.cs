/*
 * Splits RDD frames between two outputs. Frames whose category byte equals ReferencePacketCategory
 * go to a dictionary file in the diagnostics temp directory, and all other frames go to the shared
 * file manager's rolling temp files. Start runs the manager's Start first because that call
 * creates the temp directory the dictionary file lives in. Stop closes the dictionary stream and
 * hands its path to the manager's Stop as a file to prepend, so the final output holds the
 * reference data first and the body frames after it.
 */
using System;
using System.Buffers;
using System.IO;
using System.Threading.Tasks;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Rdd.Interfaces;

namespace BrasaZa.OctaneSdk.Diagnostics.Rdd
{
  public class RddFileManager : IRddFileManager
  {
    #region Private Fields

    private readonly IDiagnosticFileManager _diagnosticFileManager;
    private readonly IOctaneDiagnosticsSettings _octaneDiagnosticsSettings;
    private const byte ReferencePacketCategory = 0xc9;
    private bool _isRunning;

    // Dictionary file stuff
    private FileStream _tempDictFileStream;
    private string _tempDictFile;

    #endregion

    #region Constructors

    public RddFileManager(IDiagnosticFileManager diagnosticFileManager, IOctaneDiagnosticsSettings octaneDiagnosticsSettings)
    {
      _diagnosticFileManager = diagnosticFileManager;
      _octaneDiagnosticsSettings = octaneDiagnosticsSettings;
    }

    #endregion

    #region Interface Methods

    public void Start(string rddFileName, int filesToKeep)
    {
      if (_isRunning)
      {
        throw new InvalidOperationException("RDD File Manager is already running.");
      }

      // Start File Manager
      _diagnosticFileManager.Start(rddFileName, filesToKeep);

      // Create a new temp dictionary file
      string ext = Path.GetExtension(rddFileName);
      // For an output named "x.rdd" this gives "dict.rdd"; the manager's Start has already
      // rejected names without an extension. The name does not parse as an integer, so the manager
      // never prunes it or counts it as a body file, but its Stop cleanup deletes it with the
      // other temp files that share the extension.
      string tempDictFileName = Path.ChangeExtension("dict", ext);

      _tempDictFile = Path.Combine(_octaneDiagnosticsSettings.DiagnosticTempDirectory, tempDictFileName);
      // FileMode.Create truncates any dictionary file left over from an earlier session.
      _tempDictFileStream = new FileStream(_tempDictFile, FileMode.Create);

      _isRunning = true;
    }

    public async Task WriteSequence(byte frameCategory, ReadOnlySequence<byte> frame)
    {
      // Reference frames bypass the rolling files, so the whole session's reference data survives
      // no matter how small filesToKeep is.
      if (frameCategory == ReferencePacketCategory)
      {
        // Write The Frame To The Dictionary File
        await _diagnosticFileManager.WriteSequenceToStream(_tempDictFileStream, frame)
          .ConfigureAwait(false);
      }
      else
      {
        // Write the frame to the final output file.
        await _diagnosticFileManager.WriteSequence(frame)
          .ConfigureAwait(false);
      }
    }

    public async Task Stop()
    {
      if (!_isRunning)
      {
        throw new InvalidOperationException("RDD File Manager must have been previously started to be stopped.");
      }

      // Close the temp dictionary file
      _tempDictFileStream.Dispose();

      // Stop Diagnostics File Manager, placing the reference data at the front of the output file
      await _diagnosticFileManager.Stop(new[] { _tempDictFile })
        .ConfigureAwait(false);

      _isRunning = false;
    }

    #endregion
  }
}
