using System.Threading.Tasks;

namespace BrasaZa.OctaneSdk.Diagnostics.Rdd.Interfaces
{
    /// <summary>
    /// minutesToKeep is passed on as the file manager's filesToKeep. The time retained is therefore
    /// that count multiplied by the temp file record length.
    /// </summary>
    public interface IRddRecorder
    {
      /// <summary>
      /// Connects to the device and starts saving the data to the file system.  That data will be saved to the file specified.
      /// </summary>
      /// <param name="rddFileName">The name for the diagnostics file.</param>
      /// <param name="reader">The device address</param>
      /// <param name="username">username for device login</param>
      /// <param name="password">password for device login</param>
      /// <param name="minutesToKeep">number of minutes to store</param>
      Task Start(string rddFileName, string reader, string username, string password, int minutesToKeep);

      /// <summary>
      /// True from a successful Start until Stop completes.
      /// </summary>
      bool IsRunning { get; }

      /// <summary>
      /// Stops recording, clean up.
      /// </summary>
      Task Stop();
    }
}
