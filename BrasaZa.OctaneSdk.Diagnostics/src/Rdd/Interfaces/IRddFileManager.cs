using System.Buffers;
using System.Threading.Tasks;

namespace BrasaZa.OctaneSdk.Diagnostics.Rdd.Interfaces
{
  /// <summary>
  /// Reference frames go to a separate dictionary file that is placed at the front of the output on
  /// Stop. All other frames go to the rolled diagnostic files.
  /// </summary>
  public interface IRddFileManager
  {
    /// <summary>
    /// Creates a new diagnostic file and begins the file rolling operation. 
    /// </summary>
    /// <param name="rddFileName">Final output filename for the diagnostic file. If there's an existing file with this name, it will be overwritten.</param>
    /// <param name="filesToKeep">Maximum number of temporary diagnostic files to persist in the temporary directory. Older diagnostic files will be discarded. A higher value will allow for more diagnostic information to be saved at the expense of potentially consuming too much space.</param>
    void Start(string rddFileName, int filesToKeep);

    /// <summary>
    /// Writes the given Octane Diagnosis frame to the output location. If this frames category is dictionary data, it will
    /// be placed at the front of the output file. Everything else will be place in the body of the file.
    /// </summary>
    /// <param name="frameCategory">Diagnosis frame category</param>
    /// <param name="frame">Completed diagnosis frame</param>
    Task WriteSequence(byte frameCategory, ReadOnlySequence<byte> frame);

    /// <summary>
    /// Completes all in-flight operations.
    /// </summary>
    Task Stop();
  }
}
