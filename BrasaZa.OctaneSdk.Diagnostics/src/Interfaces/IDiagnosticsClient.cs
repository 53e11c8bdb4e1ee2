using System.IO;
using System.Threading.Tasks;

namespace BrasaZa.OctaneSdk.Diagnostics.Interfaces
{
  /// <summary>
  /// Tracks one connection at a time. Close releases whatever the most recent Open returned, so
  /// each Open should be paired with a Close.
  /// </summary>
  public interface IDiagnosticsClient
  {
    /// <summary>
    /// Establishes a HTTP(s) connection with a Castle and retrieves the diagnostics data stream. Once the work is 
    /// complete, the caller must call Close() before releasing its reference to the instance to cleanup the underlying resources.
    /// </summary>
    /// <returns>Established stream.</returns>
    Task<Stream> Open(string hostname, string resource, string username, string password);

    /// <summary>
    /// Releases all resources previously obtain through a Open() call. You must call this method once diagnostic processing completes.
    /// </summary>
    void Close();
  }
}
