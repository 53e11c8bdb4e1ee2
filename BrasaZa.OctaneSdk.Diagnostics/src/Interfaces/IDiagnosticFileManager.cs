using System.IO;
using System.Threading.Tasks;
using System.Buffers;

namespace BrasaZa.OctaneSdk.Diagnostics.Interfaces
{
  /// <summary>
  /// Lifecycle is Start once, any number of writes, then Stop. Stop compiles the kept temporary
  /// files, with any filesToPrepend placed first, into the file named at Start. RddFileManager
  /// passes its dictionary file this way.
  /// </summary>
  public interface IDiagnosticFileManager
  {
    /// <summary>
    /// Creates a new diagnostic file and begins the file rolling operation. 
    /// </summary>
    /// <param name="diagnosticFileName">Final output filename for the diagnostic file. If there's an existing file with this name, it will be overwritten.</param>
    /// <param name="filesToKeep">Maximum number of temporary diagnostic files to persist in the temporary directory. Older diagnostic files will be discarded. A higher value will allow for more diagnostic information to be saved at the expense of potentially consuming too much space.</param>
    void Start(string diagnosticFileName, int filesToKeep);

    /// <summary>
    /// Writes the given sequence to disk.
    /// </summary>
    /// <param name="sequence">Sequence of bytes to write to disk.</param>
    Task WriteSequence(ReadOnlySequence<byte> sequence);

    /// <summary>
    /// Writes the given diagnostic frame to the specified stream. This is useful for writing the octane diagnostics to auxiliary files.
    /// </summary>
    /// <param name="stream">Stream to write to</param>
    /// <param name="frame">Sequence of bytes to write to disk.</param>
    Task WriteSequenceToStream(Stream stream, ReadOnlySequence<byte> frame);

        /// <summary>
        /// Stops the file rotator and compiled the temporary diagnostic files into the final diagnostics output file.
        /// </summary>
    /// <param name="filesToPrepend">List of file to prepend to the output file.</param>
    Task Stop(string[] filesToPrepend = null);
  }
}
