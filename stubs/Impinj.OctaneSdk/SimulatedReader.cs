// Device stand-in: the simulated reader behind ImpinjReader, one per description file, kept in a static registry so its
// state (applied settings, op sequences, GPO states, tag memory written, ROSpecs) survives Disconnect/Connect and is
// shared by every ImpinjReader connected to it. While a client is connected, the reader runs or a GPI start trigger is
// armed, a background thread re-reads the description every cycle: GPI level changes raise GpiChanged and fire the
// start/stop triggers; while running it reports tags (inventory), locations (xArray) or directions (spatial models)
// from the described field. Handlers are invoked with no lock held, so they may call Stop/Disconnect. The GPO levels
// set are written beside the description as `<address>.gpos` (a JSON array, port 1 first), where they can be read.
// At a loopback IP address, the reader serves its diagnostic streams (DiagnosticsServer) while a client is connected.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.Impinj;

namespace Impinj.OctaneSdk
{
    internal sealed class SimulatedReader
    {
        internal const string FolderVariable = "BRASAZA_SIM_READERS";
        private const int CycleMs = 100;
        private const double MaxTxPowerDbm = 30;
        private const double MaxRxSensitivityDbm = -80;

        private static readonly Dictionary<string, SimulatedReader> Devices = new Dictionary<string, SimulatedReader>();
        private static readonly XmlSerializer SettingsSerializer = new XmlSerializer(typeof(Settings));

        private readonly object _lock = new object();
        private readonly string _address;
        private readonly string _path;
        private readonly List<ImpinjReader> _clients = new List<ImpinjReader>();
        /// <summary>Tags whose memory was written, by their described EPC; their memory is no longer the description's.</summary>
        private readonly Dictionary<string, SimTag> _written = new Dictionary<string, SimTag>();
        private readonly Dictionary<ushort, bool> _gpos = new Dictionary<ushort, bool>();
        private readonly List<PARAM_ROSpec> _roSpecs = new List<PARAM_ROSpec>();
        private readonly List<TagOpSequence> _opSequences = new List<TagOpSequence>();
        private readonly Dictionary<string, Track> _tracks = new Dictionary<string, Track>();
        private readonly HashSet<(TagOpSequence, string)> _sequencesDone = new HashSet<(TagOpSequence, string)>();
        private ReaderDescription _description;
        /// <summary>The described tags' memory, built when the description is read.</summary>
        private List<SimTag> _field;
        private bool[] _gpiLevels;
        private Settings _settings;
        private bool _armed;
        private bool _running;
        private bool _looping;
        private int _run;
        private int _cycle;
        private DateTime? _startAt;
        private DateTime _lastUpdate;
        private uint _intervalReads;
        private DiagnosticsServer _diagnostics;

        private SimulatedReader(string address, string path, ReaderDescription description, List<SimTag> field)
        {
            _address = address;
            _path = path;
            _description = description;
            _field = field;
            _gpiLevels = description.Gpis.ToArray();
        }

        /// <summary>The reader described by `address`.json; OctaneSdkException when there is none (unreachable).</summary>
        internal static SimulatedReader Find(string address)
        {
            string folder = Environment.GetEnvironmentVariable(FolderVariable);
            string path = string.IsNullOrEmpty(folder) || string.IsNullOrWhiteSpace(address)
                ? null
                : Path.GetFullPath(Path.Combine(folder, address + ".json"));
            if (path == null || !File.Exists(path))
                throw new OctaneSdkException($"Failed to connect to the reader at {address}: no answer.");
            ReaderDescription description = Load(path, address, out List<SimTag> field);
            SimulatedReader device;
            lock (Devices)
            {
                if (!Devices.TryGetValue(path, out device)) Devices[path] = device = new SimulatedReader(address, path, description, field);
            }
            lock (device._lock) (device._description, device._field) = (description, field);
            return device;
        }

        private static ReaderDescription Load(string path, string address, out List<SimTag> field)
        {
            ReaderDescription description = ReaderDescription.Load(path, address);
            description.ModelNumberOrDefault(address);
            try
            {
                field = description.Tags.Select(SimTag.FromDescription).ToList();
            }
            catch (FormatException ex)
            {
                throw new OctaneSdkException($"The description of reader {address} is not valid: {ex.Message}");
            }
            return description;
        }

        private ReaderModel Model => (ReaderModel)_description.ModelNumberOrDefault(_address);

        private ushort AntennaCount => _description.AntennaCount ?? AntennaUtilities.DefaultAntennaCount(Model);

        #region Client calls

        internal uint Attach(ImpinjReader client)
        {
            lock (_lock)
            {
                _clients.Add(client);
                if (_clients.Count == 1)
                    _diagnostics = DiagnosticsServer.Start(_address, $"reader {_address} model {Model} serial {_description.SerialNumber ?? "SIM-" + _address} antennas {AntennaCount}");
                EnsureLoop();
                return (uint)Model;
            }
        }

        internal void Detach(ImpinjReader client)
        {
            lock (_lock)
            {
                if (!_clients.Remove(client) || _clients.Count > 0) return;
                _diagnostics?.Stop();
                _diagnostics = null;
            }
        }

        internal FeatureSet QueryFeatureSet()
        {
            lock (_lock)
            {
                return new FeatureSet
                {
                    SerialNumber = _description.SerialNumber ?? "SIM-" + _address,
                    ModelNumber = (uint)Model,
                    CommunicationsStandard = CommunicationsStandardType.Unspecified,
                    IsHoppingRegion = _description.Hopping,
                    RfModes = Enum.GetValues<ReaderMode>().Select(m => (uint?)m).ToList(),
                    TxPowers = Enumerable.Range(0, 81).Select(i => new TxPowerTableEntry { Index = (ushort)(i + 1), Dbm = 10 + 0.25 * i }).ToList(),
                    TxFrequencies = _description.FrequenciesMhz.ToList(),
                    RxSensitivities = Enumerable.Range(0, 51).Select(i => new RxSensitivityTableEntry { Index = (ushort)(i + 1), Dbm = MaxRxSensitivityDbm + i }).ToList(),
                    AntennaCount = AntennaCount,
                    GpoCount = _description.GpoCount
                };
            }
        }

        internal Settings DefaultSettings()
        {
            lock (_lock)
            {
                var settings = new Settings
                {
                    RfMode = (uint)ReaderMode.AutoSetDenseReaderDeepScan,
                    SearchMode = SearchMode.DualTarget,
                    Session = 2,
                    TagPopulationEstimate = 32
                };
                for (ushort port = 1; port <= AntennaCount; port++)
                {
                    settings.Antennas.Add(new AntennaConfig
                    {
                        PortNumber = port, IsEnabled = true, MaxTxPower = true, TxPowerInDbm = MaxTxPowerDbm,
                        MaxRxSensitivity = true, RxSensitivityInDbm = MaxRxSensitivityDbm
                    });
                }
                for (ushort port = 1; port <= _description.Gpis.Count; port++)
                    settings.Gpis.Add(new GpiConfig { PortNumber = port, DebounceInMs = 50 });
                settings.Filters.TagFilter1.BitPointer = settings.Filters.TagFilter2.BitPointer = 32;
                DirectionConfig direction = settings.SpatialConfig.Direction;
                direction.EnabledSectorIDs.AddRange(AntennaUtilities.GetAvailableSectors(Model));
                direction.TagAgeIntervalSeconds = 2;
                direction.UpdateIntervalSeconds = 1;
                direction.TagPopulationLimit = 20;
                LocationConfig location = settings.SpatialConfig.Location;
                location.ComputeWindowSeconds = 10;
                location.TxPowerInDbm = MaxTxPowerDbm;
                location.EntryReportEnabled = location.UpdateReportEnabled = location.ExitReportEnabled = true;
                location.TagAgeIntervalSeconds = 2;
                location.UpdateIntervalSeconds = 1;
                settings.SpatialConfig.Placement.HeightCm = 300;
                return settings;
            }
        }

        internal void ApplySettings(Settings settings)
        {
            Settings copy;
            using (var writer = new StringWriter())
            {
                SettingsSerializer.Serialize(writer, settings);
                copy = (Settings)SettingsSerializer.Deserialize(new StringReader(writer.ToString()));
            }
            lock (_lock)
            {
                AntennaConfig bad = copy.Antennas.FirstOrDefault(a => a.PortNumber < 1 || a.PortNumber > AntennaCount);
                if (bad != null) throw new OctaneSdkException("Invalid antenna port number: " + bad.PortNumber);
                _settings = copy;
                _opSequences.Clear();
                _armed = true;
                _startAt = null;
                EnsureLoop();
            }
        }

        internal void AddOpSequence(TagOpSequence sequence)
        {
            lock (_lock) _opSequences.Add(sequence);
        }

        internal void Start()
        {
            List<ImpinjReader> clients;
            lock (_lock)
            {
                if (_running) return;
                BeginRun();
                clients = _clients.ToList();
            }
            clients.ForEach(c => c.OnReaderStarted());
        }

        internal void Stop()
        {
            List<ImpinjReader> clients;
            bool wasRunning;
            lock (_lock)
            {
                _armed = false;
                _startAt = null;
                wasRunning = _running;
                _running = false;
                clients = _clients.ToList();
            }
            if (wasRunning) clients.ForEach(c => c.OnReaderStopped());
        }

        internal void SetGpo(ushort port, bool state)
        {
            lock (_lock)
            {
                if (port < 1 || port > _description.GpoCount) throw new OctaneSdkException("Invalid GPO port number: " + port);
                _gpos[port] = state;
                var levels = Enumerable.Range(1, _description.GpoCount).Select(p => _gpos.GetValueOrDefault((ushort)p));
                File.WriteAllText(Path.ChangeExtension(_path, ".gpos"), System.Text.Json.JsonSerializer.Serialize(levels));
            }
        }

        #endregion

        #region LLRP

        /// <summary>The reader's answer to an LLRP message: its configuration, capabilities and ROSpec table.</summary>
        internal Message Answer(Message message)
        {
            lock (_lock)
            {
                Message answer;
                switch (message)
                {
                    case MSG_GET_READER_CONFIG _:
                        var config = new MSG_GET_READER_CONFIG_RESPONSE { LLRPStatus = Status(ENUM_StatusCode.M_Success) };
                        config.Custom.Add(new PARAM_ImpinjSubRegulatoryRegion { RegulatoryRegion = _description.Region });
                        answer = config;
                        break;
                    case MSG_GET_READER_CAPABILITIES _:
                        var capabilities = new MSG_GET_READER_CAPABILITIES_RESPONSE { LLRPStatus = Status(ENUM_StatusCode.M_Success) };
                        var frequencies = new PARAM_ImpinjFrequencyCapabilities();
                        frequencies.FrequencyList.AddRange(_description.FrequenciesMhz.Select(f => (uint)Math.Round(f * 1000)));
                        capabilities.Custom.Add(frequencies);
                        answer = capabilities;
                        break;
                    case MSG_GET_ROSPECS _:
                        answer = new MSG_GET_ROSPECS_RESPONSE
                        {
                            LLRPStatus = Status(ENUM_StatusCode.M_Success),
                            ROSpec = _roSpecs.Count == 0 ? null : _roSpecs.ToArray()
                        };
                        break;
                    case MSG_ADD_ROSPEC add:
                        bool added = add.ROSpec != null && _roSpecs.All(r => r.ROSpecID != add.ROSpec.ROSpecID);
                        if (added) _roSpecs.Add(add.ROSpec);
                        answer = new MSG_ADD_ROSPEC_RESPONSE { LLRPStatus = Status(added ? ENUM_StatusCode.M_Success : ENUM_StatusCode.M_FieldError) };
                        break;
                    case MSG_DELETE_ROSPEC delete:
                        bool deleted = _roSpecs.RemoveAll(r => delete.ROSpecID == 0 || r.ROSpecID == delete.ROSpecID) > 0 || delete.ROSpecID == 0;
                        answer = new MSG_DELETE_ROSPEC_RESPONSE { LLRPStatus = Status(deleted ? ENUM_StatusCode.M_Success : ENUM_StatusCode.M_FieldError) };
                        break;
                    case MSG_ENABLE_ROSPEC enable:
                        // Enabling sets the ROSpec straight to Active in this stub. In LLRP,
                        // ENABLE_ROSPEC moves a disabled ROSpec to Inactive, and it becomes Active
                        // only when its start trigger fires or START_ROSPEC arrives. An ID of 0,
                        // which LLRP takes as every ROSpec, matches none here, so it gets a field
                        // error.
                        answer = new MSG_ENABLE_ROSPEC_RESPONSE { LLRPStatus = SetRoSpecState(enable.ROSpecID, ENUM_ROSpecState.Active) };
                        break;
                    case MSG_DISABLE_ROSPEC disable:
                        // An ID of 0, which LLRP takes as every ROSpec, matches none in this stub
                        // and gives a field error. A nonzero ID disables only that ROSpec.
                        answer = new MSG_DISABLE_ROSPEC_RESPONSE { LLRPStatus = SetRoSpecState(disable.ROSpecID, ENUM_ROSpecState.Disabled) };
                        break;
                    default:
                        // Any other message, START_ROSPEC among them, gets an ERROR_MESSAGE with
                        // UnsupportedMessage in this stub. A reader that implements LLRP answers
                        // such messages with their own response types.
                        answer = new MSG_ERROR_MESSAGE { LLRPStatus = Status(ENUM_StatusCode.M_UnsupportedMessage) };
                        break;
                }
                answer.MSG_ID = message.MSG_ID;
                return answer;
            }
        }

        private PARAM_LLRPStatus SetRoSpecState(uint roSpecId, ENUM_ROSpecState state)
        {
            PARAM_ROSpec roSpec = _roSpecs.FirstOrDefault(r => r.ROSpecID == roSpecId);
            if (roSpec == null) return Status(ENUM_StatusCode.M_FieldError);
            roSpec.CurrentState = state;
            return Status(ENUM_StatusCode.M_Success);
        }

        private static PARAM_LLRPStatus Status(ENUM_StatusCode code)
        {
            return new PARAM_LLRPStatus { StatusCode = code, ErrorDescription = code == ENUM_StatusCode.M_Success ? "" : code.ToString() };
        }

        #endregion

        #region Report cycle

        private void EnsureLoop()
        {
            if (_looping) return;
            _looping = true;
            _gpiLevels = _description.Gpis.ToArray();
            new Thread(Loop) { IsBackground = true, Name = "Simulated reader " + _address }.Start();
        }

        private void BeginRun()
        {
            _settings ??= DefaultSettings();
            _running = true;
            _run++;
            _startAt = null;
            _tracks.Clear();
            _sequencesDone.Clear();
            _lastUpdate = DateTime.Now;
            _intervalReads = 0;
            EnsureLoop();
        }

        private void Loop()
        {
            bool looping = true;
            while (looping)
            {
                Thread.Sleep(CycleMs);
                var deliveries = new List<Action>();
                lock (_lock)
                {
                    if (Reload(deliveries) && (_clients.Count > 0 || _running || (_armed && _settings.AutoStart.Mode == AutoStartMode.GpiTrigger)))
                    {
                        Cycle(deliveries);
                        _diagnostics?.Flush();
                    }
                    else
                        looping = _looping = false;
                }
                deliveries.ForEach(d => d());
            }
        }

        /// <summary>Reads the description again (one being rewritten keeps the last one); false when it is gone.</summary>
        private bool Reload(List<Action> deliveries)
        {
            if (!File.Exists(_path))
            {
                if (_running) Deliver(deliveries, c => c.OnReaderStopped());
                _running = false;
                return false;
            }
            try
            {
                ReaderDescription description = Load(_path, _address, out List<SimTag> field);
                (_description, _field) = (description, field);
            }
            catch (OctaneSdkException)
            {
            }
            return true;
        }

        /// <summary>Queues a call to each client connected when it is delivered; a report (run given) only while that run lasts.</summary>
        private void Deliver(List<Action> deliveries, Action<ImpinjReader> call, int run = -1)
        {
            deliveries.Add(() =>
            {
                List<ImpinjReader> clients;
                lock (_lock)
                {
                    if (run >= 0 && !(_running && _run == run)) return;
                    clients = _clients.ToList();
                }
                clients.ForEach(call);
            });
        }

        private void Cycle(List<Action> deliveries)
        {
            DateTime now = DateTime.Now;
            _cycle++;
            Settings settings = _settings;
            List<bool> levels = _description.Gpis;
            for (int i = 0; i < levels.Count && i < _gpiLevels.Length; i++)
            {
                if (levels[i] == _gpiLevels[i] || settings == null) continue;
                var gpi = new GpiEvent { PortNumber = (ushort)(i + 1), State = levels[i] };
                if (settings.Gpis.Any(g => g.PortNumber == gpi.PortNumber && g.IsEnabled)) Deliver(deliveries, c => c.OnGpiChanged(gpi));
                if (!_running && _armed && Triggers(settings.AutoStart.Mode == AutoStartMode.GpiTrigger, settings.AutoStart.GpiPortNumber, settings.AutoStart.GpiLevel, gpi))
                    _startAt = now.AddMilliseconds(settings.AutoStart.FirstDelayInMs);
                else if (_running && Triggers(settings.AutoStop.Mode == AutoStopMode.GpiTrigger, settings.AutoStop.GpiPortNumber, settings.AutoStop.GpiLevel, gpi))
                {
                    _running = false;
                    Deliver(deliveries, c => c.OnReaderStopped());
                }
            }
            _gpiLevels = levels.ToArray();
            if (_startAt <= now)
            {
                BeginRun();
                Deliver(deliveries, c => c.OnReaderStarted());
            }
            _diagnostics?.Trace($"{now:O} cycle {_cycle} {(_running ? "running" : "idle")} gpis {string.Concat(_gpiLevels.Select(l => l ? '1' : '0'))}");
            if (!_running) return;

            settings = _settings;
            List<SimTag> tags = _field.Select(Memory).Where(t => Passes(t, settings.Filters)).ToList();
            if (settings.SpatialConfig.Mode == SpatialMode.Location && Model == ReaderModel.XArray)
                LocationCycle(deliveries, settings.SpatialConfig.Location, tags, now);
            else if (settings.SpatialConfig.Mode == SpatialMode.Direction && AntennaUtilities.IsSpatial(Model))
                DirectionCycle(deliveries, settings.SpatialConfig.Direction, tags, now);
            else
                InventoryCycle(deliveries, settings, tags, now);
        }

        private static bool Triggers(bool enabled, ushort port, bool level, GpiEvent gpi)
        {
            return enabled && port == gpi.PortNumber && level == gpi.State;
        }

        private void InventoryCycle(List<Action> deliveries, Settings settings, List<SimTag> tags, DateTime now)
        {
            List<double> channels = settings.TxFrequenciesInMhz.Count > 0 ? settings.TxFrequenciesInMhz : _description.FrequenciesMhz;
            var enabled = new HashSet<ushort>(settings.Antennas.Where(a => a.IsEnabled).Select(a => a.PortNumber));
            var report = new TagReport();
            var opReports = new List<TagOpReport>();
            int run = _run;
            foreach (SimTag tag in tags)
            {
                List<Tag> reads = SeenBy(tag).Where(enabled.Contains).Select(port => new Tag
                {
                    Epc = tag.Epc,
                    Tid = TagData.FromWords(tag.Banks[MemoryBank.Tid]),
                    FirstSeenTime = new ImpinjTimestamp(now),
                    PeakRssiInDbm = tag.Description.Rssi,
                    AntennaPortNumber = port,
                    ChannelInMhz = channels.Count > 0 ? channels[_cycle % channels.Count] : 0,
                    IsRfDopplerFrequencyPresent = settings.Report.IncludeDopplerFrequency,
                    RfDopplerFrequency = settings.Report.IncludeDopplerFrequency ? tag.Description.Doppler : 0
                }).ToList();
                if (reads.Count == 0) continue;
                reads.ForEach(r => _diagnostics?.Trace(FormattableString.Invariant($"{now:O} read {r.Epc.ToHexString()} antenna {r.AntennaPortNumber} rssi {r.PeakRssiInDbm} channel {r.ChannelInMhz}")));
                report.Tags.AddRange(reads);

                var ops = new TagOpReport();
                ops.Results.AddRange(settings.Report.OptimizedReadOps.Select(op => Execute(tag, op, reads[0])));
                foreach (TagOpSequence sequence in _opSequences)
                {
                    TargetTag target = sequence.TargetTag;
                    string mask = (target.Data ?? "").Replace(" ", "");
                    if (_sequencesDone.Contains((sequence, tag.Key)) || !SimTag.Matches(tag.Banks[target.MemoryBank], target.BitPointer, mask, mask.Length * 4))
                        continue;
                    _sequencesDone.Add((sequence, tag.Key));
                    ops.Results.AddRange(sequence.Ops.Select(op => Execute(tag, op, reads[0])));
                }
                if (ops.Results.Count > 0) opReports.Add(ops);
            }
            // The tags are reported before the results of the ops run on them.
            if (report.Tags.Count > 0) Deliver(deliveries, c => c.OnTagsReported(report), run);
            opReports.ForEach(ops => Deliver(deliveries, c => c.OnTagOpComplete(ops), run));
        }

        private void LocationCycle(List<Action> deliveries, LocationConfig config, List<SimTag> tags, DateTime now)
        {
            int run = _run;
            var reports = new List<LocationReport>();
            foreach (SimTag tag in tags.Where(t => t.Description.X.HasValue && t.Description.Y.HasValue
                                                   && SeenBy(t).Any(p => !config.DisabledAntennaList.Contains(p))))
            {
                Track track = Seen(tag, now, out bool isNew);
                track.X = tag.Description.X.Value;
                track.Y = tag.Description.Y.Value;
                track.Reads++;
                _intervalReads++;
                if (isNew && config.EntryReportEnabled) reports.Add(LocationOf(track, LocationReportType.Entry, now));
            }
            foreach (Track track in Aged(config.TagAgeIntervalSeconds, now).Where(t => config.ExitReportEnabled))
            {
                track.Reads = 0;
                reports.Add(LocationOf(track, LocationReportType.Exit, now));
            }
            DiagnosticReport diagnostics = null;
            if (now - _lastUpdate >= TimeSpan.FromSeconds(config.UpdateIntervalSeconds))
            {
                foreach (Track track in _tracks.Values.Where(t => t.LastSeen == now && t.Reads > 0 && t.ReportedAt != now))
                {
                    if (config.UpdateReportEnabled) reports.Add(LocationOf(track, LocationReportType.Update, now));
                    track.Reads = 0;
                }
                if (config.DiagnosticReportEnabled)
                {
                    diagnostics = new DiagnosticReport();
                    diagnostics.Metrics.AddRange(new[] { 100u, (uint)(now - _lastUpdate).TotalMicroseconds, 101u, _intervalReads, 102u, (uint)_tracks.Count });
                }
                _intervalReads = 0;
                _lastUpdate = now;
            }
            reports.ForEach(r => Deliver(deliveries, c => c.OnLocationReported(r), run));
            if (diagnostics != null) Deliver(deliveries, c => c.OnDiagnosticsReported(diagnostics), run);
        }

        private LocationReport LocationOf(Track track, LocationReportType type, DateTime now)
        {
            track.ReportedAt = now;
            var report = new LocationReport
            {
                Epc = track.Epc, Timestamp = new ImpinjTimestamp(now), LocationXCm = track.X, LocationYCm = track.Y,
                ConfidenceFactors = new LocationConfidenceFactors { ReadCount = (ushort)Math.Min(track.Reads, ushort.MaxValue) },
                ReportType = type
            };
            if (type != LocationReportType.Exit) track.Reads = 0;
            return report;
        }

        private void DirectionCycle(List<Action> deliveries, DirectionConfig config, List<SimTag> tags, DateTime now)
        {
            int run = _run;
            var reports = new List<DirectionReport>();
            foreach (SimTag tag in tags)
            {
                List<ushort> sectors = tag.Description.Sectors.Where(config.EnabledSectorIDs.Contains).ToList();
                if (sectors.Count == 0) continue;
                byte sector = (byte)sectors[sectors.Count - 1];
                Track track = Seen(tag, now, out bool isNew);
                if (isNew) track.FirstSector = track.Sector = sector;
                else if (track.Sector == sector) continue;
                track.Sector = sector;
                reports.Add(DirectionOf(track, isNew ? DirectionReportType.Entry : DirectionReportType.Update, now));
            }
            reports.AddRange(Aged(config.TagAgeIntervalSeconds, now).Select(t => DirectionOf(t, DirectionReportType.Exit, now)));
            if (now - _lastUpdate >= TimeSpan.FromSeconds(config.UpdateIntervalSeconds))
            {
                reports.AddRange(_tracks.Values.Where(t => t.LastSeen == now && t.ReportedAt != now).ToList()
                    .Select(t => DirectionOf(t, DirectionReportType.Update, now)));
                _lastUpdate = now;
            }
            reports.ForEach(r => Deliver(deliveries, c => c.OnDirectionReported(r), run));
        }

        private static DirectionReport DirectionOf(Track track, DirectionReportType type, DateTime now)
        {
            track.ReportedAt = now;
            return new DirectionReport
            {
                Epc = track.Epc, FirstSeenSector = track.FirstSector, LastReadSector = track.Sector,
                FirstSeenTimestamp = new ImpinjTimestamp(track.FirstSeen), LastReadTimestamp = new ImpinjTimestamp(track.LastSeen),
                ReportType = type
            };
        }

        /// <summary>The tag's track in this run, seen now.</summary>
        private Track Seen(SimTag tag, DateTime now, out bool isNew)
        {
            isNew = !_tracks.TryGetValue(tag.Key, out Track track);
            if (isNew) _tracks[tag.Key] = track = new Track { FirstSeen = now };
            track.Epc = tag.Epc;
            track.LastSeen = now;
            return track;
        }

        /// <summary>Removes and returns the tracks of tags not seen for the tag age (and not in this cycle).</summary>
        private List<Track> Aged(ushort tagAgeSeconds, DateTime now)
        {
            List<KeyValuePair<string, Track>> aged = _tracks
                .Where(t => t.Value.LastSeen < now && now - t.Value.LastSeen >= TimeSpan.FromSeconds(tagAgeSeconds)).ToList();
            aged.ForEach(t => _tracks.Remove(t.Key));
            return aged.Select(t => t.Value).ToList();
        }

        #endregion

        #region Tags

        /// <summary>The tag's memory: as written by the program, or else as described.</summary>
        private SimTag Memory(SimTag tag)
        {
            if (!_written.TryGetValue(tag.Key, out SimTag written)) return tag;
            written.Description = tag.Description;
            return written;
        }

        /// <summary>The antennas that see the tag: those listed, else those of its sectors, else all.</summary>
        private IEnumerable<ushort> SeenBy(SimTag tag)
        {
            if (tag.Description.Antennas.Count > 0) return tag.Description.Antennas;
            if (tag.Description.Sectors.Count > 0 && AntennaUtilities.IsSpatial(Model))
                return tag.Description.Sectors.SelectMany(s => AntennaUtilities.GetAntennaIdsBySector(s, Model)).Distinct();
            return Enumerable.Range(1, AntennaCount).Select(p => (ushort)p);
        }

        private static bool Passes(SimTag tag, FilterSettings filters)
        {
            bool first = Passes(tag, filters.TagFilter1), second = Passes(tag, filters.TagFilter2);
            switch (filters.Mode)
            {
                case TagFilterMode.OnlyFilter1: return first;
                case TagFilterMode.OnlyFilter2: return second;
                case TagFilterMode.Filter1AndFilter2: return first && second;
                case TagFilterMode.Filter1OrFilter2: return first || second;
                default: return true;
            }
        }

        private static bool Passes(SimTag tag, TagFilter filter)
        {
            return SimTag.Matches(tag.Banks[filter.MemoryBank], filter.BitPointer, (filter.TagMask ?? "").Replace(" ", ""), filter.BitCount)
                   != (filter.FilterOp == TagFilterOp.NotMatch);
        }

        /// <summary>
        /// Runs an op on the tag. A wrong access password: no response; a locked bank (the reserved bank also for reading)
        /// needs the tag's access password; reading past a bank is a tag error, writing past it an overrun.
        /// </summary>
        private TagOpResult Execute(SimTag tag, TagOp op, Tag read)
        {
            uint given = op.AccessPassword?.ToList().Aggregate(0u, (p, w) => (p << 16) | w) ?? 0;
            bool refused = given != 0 && given != tag.AccessPassword;
            bool secured = tag.AccessPassword == 0 || given == tag.AccessPassword;
            bool locked = tag.Description.Locked.Contains(op.MemoryBank) && !secured;
            ushort[] bank = tag.Banks[op.MemoryBank];
            if (op is TagReadOp readOp)
            {
                int count = readOp.WordCount == 0 ? bank.Length - readOp.WordPointer : readOp.WordCount;
                var result = new TagReadOpResult { Tag = read, Data = TagData.FromWords(new ushort[0]), Result = ReadResultStatus.Success };
                if (refused) result.Result = ReadResultStatus.NoResponseFromTag;
                else if (locked && op.MemoryBank == MemoryBank.Reserved) result.Result = ReadResultStatus.NonspecificTagError;
                else if (count <= 0 || readOp.WordPointer + count > bank.Length) result.Result = ReadResultStatus.NonspecificTagError;
                else result.Data = TagData.FromWords(bank.Skip(readOp.WordPointer).Take(count));
                return result;
            }
            List<ushort> words = ((TagWriteOp)op).Data?.ToList() ?? new List<ushort>();
            var written = new TagWriteOpResult { Tag = read, Result = WriteResultStatus.Success };
            if (refused) written.Result = WriteResultStatus.NoResponseFromTag;
            else if (locked) written.Result = WriteResultStatus.TagMemoryLockedError;
            else if (op.WordPointer + words.Count > bank.Length) written.Result = WriteResultStatus.TagMemoryOverrunError;
            else
            {
                words.CopyTo(bank, op.WordPointer);
                if (op.MemoryBank == MemoryBank.Epc) tag.UpdateCrc();
                _written[tag.Key] = tag;
            }
            return written;
        }

        #endregion

        /// <summary>What the reader knows of a tag during a run.</summary>
        private sealed class Track
        {
            public TagData Epc;
            public DateTime FirstSeen;
            public DateTime LastSeen;
            public DateTime ReportedAt;
            public int Reads;
            public int X;
            public int Y;
            public byte FirstSector;
            public byte Sector;
        }
    }

    /// <summary>A simulated tag's memory banks (EPC bank: CRC, PC, EPC) and its description.</summary>
    internal sealed class SimTag
    {
        internal string Key;
        internal TagDescription Description;
        internal readonly Dictionary<MemoryBank, ushort[]> Banks = new Dictionary<MemoryBank, ushort[]>();

        internal static SimTag FromDescription(TagDescription description)
        {
            List<ushort> epc = Words(description.Epc);
            var tag = new SimTag { Key = TagData.FromWords(epc).ToHexString(), Description = description };
            tag.Banks[MemoryBank.Epc] = new ushort[] { 0, (ushort)(epc.Count << 11) }.Concat(epc).ToArray();
            tag.Banks[MemoryBank.Reserved] = Words(description.KillPassword, 2).Concat(Words(description.AccessPassword, 2)).ToArray();
            tag.Banks[MemoryBank.Tid] = Words(description.Tid).ToArray();
            tag.Banks[MemoryBank.User] = Words(description.User).ToArray();
            tag.UpdateCrc();
            return tag;
        }

        /// <summary>Hex as words; a password is padded to `words` words.</summary>
        private static List<ushort> Words(string hex, int words = 0)
        {
            string digits = (hex ?? "").Replace(" ", "");
            return TagData.FromHexString(digits.PadLeft(words * 4, '0')).ToList();
        }

        internal TagData Epc
        {
            get
            {
                ushort[] bank = Banks[MemoryBank.Epc];
                return TagData.FromWords(bank.Skip(2).Take(bank[1] >> 11));
            }
        }

        internal uint AccessPassword => ((uint)Banks[MemoryBank.Reserved][2] << 16) | Banks[MemoryBank.Reserved][3];

        /// <summary>The stored CRC-16 (word 0 of the EPC bank) over the PC and EPC.</summary>
        internal void UpdateCrc()
        {
            ushort[] bank = Banks[MemoryBank.Epc];
            uint crc = 0xFFFF;
            foreach (ushort word in bank.Skip(1).Take(1 + (bank[1] >> 11)))
            {
                foreach (int b in new[] { word >> 8, word & 0xFF })
                {
                    crc ^= (uint)b << 8;
                    for (int i = 0; i < 8; i++) crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
                }
            }
            bank[0] = (ushort)~crc;
        }

        /// <summary>Whether `bitCount` bits of the bank from `bitPointer` equal the first bits of the hex mask.</summary>
        internal static bool Matches(ushort[] bank, int bitPointer, string hexMask, int bitCount)
        {
            bitCount = Math.Min(bitCount, hexMask.Length * 4);
            for (int i = 0; i < bitCount; i++)
            {
                int bit = bitPointer + i;
                if (bit / 16 >= bank.Length) return false;
                bool inBank = ((bank[bit / 16] >> (15 - bit % 16)) & 1) != 0;
                bool inMask = ((Convert.ToInt32(hexMask[i / 4].ToString(), 16) >> (3 - i % 4)) & 1) != 0;
                if (inBank != inMask) return false;
            }
            return true;
        }
    }

    /// <summary>The LLRP connection of an ImpinjReader, answered by its simulated reader while connected.</summary>
    internal sealed class SimulatedLlrpClient : LLRPClient
    {
        private readonly SimulatedReader _device;
        private readonly ImpinjReader _owner;

        internal SimulatedLlrpClient(SimulatedReader device, ImpinjReader owner)
        {
            _device = device;
            _owner = owner;
        }

        protected override Message Transact(Message msg, int time_out)
        {
            return _owner.IsConnected ? _device.Answer(msg) : null;
        }
    }
}
