using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrasaZa.OctaneSdk.Regulatory;

namespace BrasaZa.OctaneSdk.Interfaces
{
    public interface IOctaneSdkRegulatory
    {
        /// <summary>
        /// List of tx powers read from the reader
        /// </summary>
        List<double> TxPowers { get; }

        /// <summary>
        /// List of transmit channels read from the reader
        /// </summary>
        ObservableCollection<TxChannel> TxChannels { get; }

        /// <summary>
        /// List of antennas read from the reader
        /// </summary>
        List<int> Antennas { get; }

        bool IsRunning { get; }

        /// <summary>
        /// This must complete before Start for tests that need engineering access; a failed
        /// connection surfaces as an error from this task.
        /// </summary>
        Task EnableEngineeringMode(EngineeringCredentials engineeringCredentials);

        Task Start(RegulatorySettings regulatorySettings);

        /// <summary>
        /// Synchronous, so the test transmission has been asked to end before this returns.
        /// </summary>
        void Stop();
    }
}
