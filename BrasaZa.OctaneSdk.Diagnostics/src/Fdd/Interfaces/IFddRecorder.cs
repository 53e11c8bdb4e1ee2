/*
 * Contract for starting, checking and stopping an FDD recording session.
 */
using System.Threading.Tasks;

namespace BrasaZa.OctaneSdk.Diagnostics.Fdd.Interfaces
    {
        public interface IFddRecorder
        {
            Task Start(string fddFilename, string reader, string username, string password, int filesToKeep);
            bool IsRunning { get; }
            Task Stop();
        }
    }
