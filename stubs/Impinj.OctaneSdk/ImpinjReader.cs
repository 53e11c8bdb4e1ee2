// Device stand-in: ImpinjReader is a simulated reader, not a client of a real one. Connect(address) reads the reader
// description `<address>.json` from the folder named by the environment variable BRASAZA_SIM_READERS (no such file: the
// reader is unreachable and Connect throws OctaneSdkException); the simulated reader behind it (SimulatedReader, one per
// description file, kept across Disconnect/Connect and shared by every ImpinjReader connected to it) computes its
// reports from the tags described and the settings applied, and answers LLRP messages through the `reader` field.
using Org.LLRP.LTK.LLRPV1;

namespace Impinj.OctaneSdk
{
    public class ImpinjReader
    {
        /// <summary>The reader's LLRP connection, filled on Connect (the program reaches it by reflection).</summary>
        private LLRPClient reader;
        private volatile SimulatedReader _device;
        private uint _modelNumber;
        private readonly string _address;

        public event ImpinjReaderEventHandler<TagReport> TagsReported;
        public event ImpinjReaderEventHandler<LocationReport> LocationReported;
        public event ImpinjReaderEventHandler<DiagnosticReport> DiagnosticsReported;
        public event ImpinjReaderEventHandler<DirectionReport> DirectionReported;
        public event ImpinjReaderEventHandler<ReaderStartedEvent> ReaderStarted;
        public event ImpinjReaderEventHandler<ReaderStoppedEvent> ReaderStopped;
        public event ImpinjReaderEventHandler<TagOpReport> TagOpComplete;
        public event ImpinjReaderEventHandler<GpiEvent> GpiChanged;

        public ImpinjReader()
        {
        }

        /// <summary>A reader to connect to with Connect().</summary>
        public ImpinjReader(string address, string name)
        {
            _address = address;
        }

        /// <summary>Milliseconds to wait for the connection (the simulated reader answers at once).</summary>
        public int ConnectTimeout { get; set; }

        public bool IsConnected => _device != null;

        /// <summary>The model of the reader last connected to (kept after Disconnect).</summary>
        public bool IsXArray => _modelNumber == (uint)ReaderModel.XArray;

        public bool IsXSpan => _modelNumber == (uint)ReaderModel.XSpan;

        public void Connect(string address, bool useTls)
        {
            SimulatedReader device = SimulatedReader.Find(address);
            if (device == _device) return;
            Disconnect();
            _modelNumber = device.Attach(this);
            reader = new SimulatedLlrpClient(device, this);
            _device = device;
        }

        public void Connect() => Connect(_address);

        public void Connect(string address) => Connect(address, false);

        public void Disconnect()
        {
            SimulatedReader device = _device;
            if (device == null) return;
            _device = null;
            device.Detach(this);
        }

        public FeatureSet QueryFeatureSet() => Device.QueryFeatureSet();

        /// <summary>A new, fully populated settings object each call.</summary>
        public Settings QueryDefaultSettings() => Device.DefaultSettings();

        /// <summary>Replaces the reader's settings (a copy is kept) and its op sequences.</summary>
        public void ApplySettings(Settings settings) => Device.ApplySettings(settings);

        public void ApplyDefaultSettings() => ApplySettings(QueryDefaultSettings());

        public void Start() => Device.Start();

        /// <summary>Stops the reader (and its GPI start trigger); nothing when not connected.</summary>
        public void Stop() => _device?.Stop();

        public void SetGpo(ushort port, bool state) => Device.SetGpo(port, state);

        public void AddOpSequence(TagOpSequence sequence) => Device.AddOpSequence(sequence);

        private SimulatedReader Device => _device ?? throw new OctaneSdkException("The reader is not connected.");

        internal void OnTagsReported(TagReport report) => TagsReported?.Invoke(this, report);
        internal void OnLocationReported(LocationReport report) => LocationReported?.Invoke(this, report);
        internal void OnDiagnosticsReported(DiagnosticReport report) => DiagnosticsReported?.Invoke(this, report);
        internal void OnDirectionReported(DirectionReport report) => DirectionReported?.Invoke(this, report);
        internal void OnReaderStarted() => ReaderStarted?.Invoke(this, new ReaderStartedEvent());
        internal void OnReaderStopped() => ReaderStopped?.Invoke(this, new ReaderStoppedEvent());
        internal void OnTagOpComplete(TagOpReport report) => TagOpComplete?.Invoke(this, report);
        internal void OnGpiChanged(GpiEvent e) => GpiChanged?.Invoke(this, e);
    }
}
