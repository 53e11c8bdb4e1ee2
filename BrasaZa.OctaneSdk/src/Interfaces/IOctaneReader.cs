using System;
using Impinj.OctaneSdk;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.Impinj;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrasaZa.TagMemory.Interfaces;

namespace BrasaZa.OctaneSdk.Interfaces
{
    /// <summary>
    /// This is the single connection to one reader. It supplies capabilities, configuration, start
    /// and stop, regulatory test control, tag memory operations, and the raw report events that the
    /// feature wrappers consume.
    /// </summary>
    public interface IOctaneReader
    {
        string Nickname { get; set; }

        /// <summary>
        /// Unique id of the connected reader
        /// </summary>
        /// <returns>MAC address for known model numbers, Nickname for an XArray, serialized IP address for all other model numbers</returns>
        /// <remarks>Will return a <b>null</b> if there is no internal connection</remarks>
        string UniqueId { get; }

        /// <summary>
        /// Returns the model number from the connected reader.
        /// </summary>
        /// <remarks>This method will <b>not</b> throw an exception if there is no valid connection</remarks>
        UInt32 ModelNumber { get; }

        /// <summary>
        /// Returns the communications standard of the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        CommunicationsStandardType CommunicationsStandard { get; }

        /// <summary>
        /// Return hte regulatory region of the connected reader.
        /// </summary>
        /// <remarks>Non-Null pointer is return, though the enumeration will have a value of "Undefined" if unable to determine the reader's current region</remarks>
        ENUM_ImpinjRegulatoryRegion ImpinjRegulatoryRegion { get; }

        /// <summary>
        /// Determines whether the reader's current regulatory setting is hopping or single channel
        /// </summary>
        bool IsHoppingRegion { get; }

        /// <summary>
        /// Returns the supported RF modes list of the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        List<uint?> RfModes { get; }

        /// <summary>
        /// The list of Tx Power settings of the reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        List<double> TxPowersInDbm { get; }

        /// <summary>
        /// Smallest possible power step in dBm
        /// </summary>
        /// <remarks>
        /// Will be 0.01 for Xarray/Xspan or 0.25 for R700 or 0 if not connected
        /// </remarks>
        double MinPowerStepDbm { get; }

        /// <summary>
        /// Returns the list of supported transmit frequencies of the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        List<double> TxFrequencies { get; }

        /// <summary>
        /// Hostname of the reader
        /// </summary>
        string Hostname { get; }

        /// <summary>
        /// Display name of the data source
        /// </summary>
        /// <remarks>
        /// Returns hostname if no nickname has been set; otherwise,
        /// returns the Nickname - hostname
        /// </remarks>
        string DisplayName { get; }

        bool AntennaHubEnabled { get; }

        /// <summary>
        /// Separate from IsXArray; the model checks are independent flags, so both may be false for
        /// other readers.
        /// </summary>
        bool IsXSpan { get; }

        /// <summary>
        /// Returns the list of rx sensitivities in -dBm for the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        List<double> RxSensitivities { get; }

        /// <summary>
        /// Returns the antenna count of the connect reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        uint AntennaCount { get; }

        /// <summary>
        /// Gets the number of GPO ports in this reader.
        /// </summary>
        /// <returns>The number of GPO ports for a known platform or Zero for unknown platforms</returns>
        /// <remarks>Only valid when connected</remarks>
        UInt16 GpoPortCount { get; }

        FeatureSet FeatureSet { get; }

        bool IsXArray { get; }

        ITagMemoryDataSourceConfiguration TagMemoryConfiguration { get; }

        bool UseTLS { get; }

        /// <summary>
        /// One overload starts with explicit settings, the other with whatever configuration the
        /// reader already has applied.
        /// </summary>
        Task StartAsync(Settings settings);

        Task StartAsync();

        void Stop();

        Task ApplyConfiguration(Settings settings);

        void SetGpo(int port, bool state);

        Task<MSG_GET_READER_CAPABILITIES_RESPONSE> GetLlrpCapabilities();

        /// <summary>
        /// This takes a raw LLRP continuous transmit spec, so it bypasses the settings-based
        /// configuration. Pair every call with StopRegulatoryTesting.
        /// </summary>
        Task StartRegulatoryTesting(Org.LLRP.LTK.LLRPV1.EvreviaInt.PARAM_ImpinjTestContinuousTxSpec impinjTestContinuousTxSpec);

        void StopRegulatoryTesting();

        Task StartReadOperationAsync(ITagMemoryDataSourceConfiguration configuration);

        Task StartWriteOperationAsync(ITagMemoryDataSourceConfiguration configuration);

        event EventHandler ReaderStarted;
        event EventHandler ReaderStopped;
        event EventHandler<Impinj.OctaneSdk.TagReport> TagsReported;
        event EventHandler<Impinj.OctaneSdk.LocationReport> LocationReported;
        event EventHandler<Impinj.OctaneSdk.DiagnosticReport> DiagnosticsReported;
        event EventHandler<Impinj.OctaneSdk.DirectionReport> DirectionReported;
        /// <summary>
        /// This is shared by every operation on the reader. Each wrapper subscribes while running
        /// and must unsubscribe on stop, or errors keep reaching stale handlers.
        /// </summary>
        event EventHandler<DataSources.DataSourceException> StreamingErrorEvent;
        event EventHandler<TagMemory.TagOperationResult> TagOpComplete;
        event EventHandler<GpiEvent> GPIChanged;
    }
}
