namespace BrasaZa.OctaneSdk
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Timers;
    using DataSources;
    using Impinj.OctaneSdk;
    using Interfaces;
    using Org.LLRP.LTK.LLRPV1;
    using Org.LLRP.LTK.LLRPV1.Impinj;
    using TagMemory;
    using TagMemory.Enums;
    using TagMemory.Interfaces;
    using Org.LLRP.LTK.LLRPV1.EvreviaInt;
    using TagOpReport = Impinj.OctaneSdk.TagOpReport;
    using TagReport = Impinj.OctaneSdk.TagReport;
    using MemoryBank = TagMemory.Enums.MemoryBank;

    /// <summary>
    ///     The Impinj Octane OctaneSdk.
    /// </summary>
    internal class OctaneReader : IOctaneReader
    {
        private const int LlrpTimeoutMs = 5000;
        private const int XarrayWing16ChamberModel = 2001002;
        private const int XarrayWingLuth8Model = 2001009;
        private const uint XArrayM700ModelNumber = 20010062;
        private readonly ImpinjReader _reader;
        private bool _completeAccessOp;
        private bool _firstConnection = true;
        private List<uint?> _rfModes;
        private Settings _defaultSettings;
        private const uint RegulatoryRoSpecId = 1;
        private readonly Timer _timeoutTimer = new();
        private readonly Dictionary<MemoryBank, Impinj.OctaneSdk.MemoryBank> OctaneMemoryBankMapping = new()
        {
            {MemoryBank.Epc, Impinj.OctaneSdk.MemoryBank.Epc },
            {MemoryBank.Tid, Impinj.OctaneSdk.MemoryBank.Tid },
            {MemoryBank.User, Impinj.OctaneSdk.MemoryBank.User },
            {MemoryBank.Reserved, Impinj.OctaneSdk.MemoryBank.Reserved }
        };

        /// <summary>
        ///     Initializes a new instance of the <see cref="OctaneReader" /> class.
        /// </summary>
        /// <param name="hostname">The hostname or IP address of the Octane.</param>
        /// <param name="nickname">
        ///     The nickname parameter.
        /// </param>
        /// <param name="useTLS">
        ///     The useTLS parameter. Set to false for TCP connection, true for TLS connection
        /// </param>
        internal OctaneReader(string hostname, string nickname = "", bool useTLS = false)
        {
            if (string.IsNullOrWhiteSpace(hostname)) throw new ArgumentNullException(nameof(hostname));
            _reader = new ImpinjReader();
            Hostname = hostname;
            Nickname = nickname;
            UseTLS = useTLS;
        }

        /// <summary>
        ///     Reader hostname.
        /// </summary>
        public string Hostname { get; }

        /// <summary>
        ///     Nickname for device.
        /// </summary>
        public string Nickname { get; set; }

        /// <summary>
        /// Set to false for TCP connection, true for TLS connection
        /// </summary>
        public bool UseTLS { get; private set; }

        /// <summary>
        ///     Displayed name.
        /// </summary>
        public string DisplayName => !string.IsNullOrWhiteSpace(Nickname) ? Nickname : Hostname;

        /// <summary>
        ///     Unique identifier.
        /// </summary>
        public string UniqueId => FeatureSet.SerialNumber;

        /// <summary>
        ///     Model number.
        /// </summary>
        public uint ModelNumber => FeatureSet.ModelNumber;

        /// <summary>
        ///     Parameter for receiving communication type.
        /// </summary>
        public CommunicationsStandardType CommunicationsStandard => FeatureSet.CommunicationsStandard;

        /// <summary>
        ///     Parameter to determine if the region is hoppable or not.
        /// </summary>
        public bool IsHoppingRegion => FeatureSet.IsHoppingRegion;

        /// <summary>
        ///     List of support RF modes.
        /// </summary>
        public List<uint?> RfModes => _rfModes;

        /// <summary>
        ///     List of Tx Power values in dBm.
        /// </summary>
        public List<double> TxPowersInDbm => FeatureSet.TxPowers.Select(tp => tp.Dbm).OrderByDescending(d => d).ToList();

        /// <summary>
        ///     Power Step value in dBm;
        /// </summary>
        public double MinPowerStepDbm => 0.25;

        /// <summary>
        ///     List of Tx Frequencies.
        /// </summary>
        public List<double> TxFrequencies => FeatureSet.TxFrequencies.OrderBy(d => d).ToList();

        /// <summary>
        ///     List of Rx Sensitivities as dBm values.
        /// </summary>
        public List<double> RxSensitivities => FeatureSet.RxSensitivities.Select(rx => rx.Dbm).ToList();

        /// <summary>
        ///     Parameter for the region being tested.
        /// </summary>
        public ENUM_ImpinjRegulatoryRegion ImpinjRegulatoryRegion { get; private set; }

        /// <summary>
        ///     The amount of Antennas on the device.
        /// </summary>
        public uint AntennaCount => FeatureSet.AntennaCount;

        /// <summary>
        ///     Extrapolates whether or not the antenna hub is enabled from the antenna count
        /// </summary>
        public bool AntennaHubEnabled => (FeatureSet.AntennaCount == 32 &&
                                           (int)FeatureSet.ReaderModel == XarrayWing16ChamberModel) ||
                                         (FeatureSet.AntennaCount == 8 &&
                                           (int)FeatureSet.ReaderModel == XarrayWingLuth8Model);

        /// <summary>
        ///     Method call to retrieve the default settings of a device.
        /// </summary>
        /// <returns>A settings object from the Octane SDK.</returns>
        public async Task<Settings> GetDefaultSettings()
        {
            // Settings are fetched once and cached for the life of this object; later calls return
            // the same instance even if the reader's defaults change.
            return _defaultSettings ??= await GetAdapterSettingsAsync();
        }

        /// <summary>
        ///     This method is responsible for doing all of the setup required before communication with a device.
        /// </summary>
        /// <returns>A task containing no values to be passed in to another method.</returns>
        internal async Task ConnectAsync()
        {
            if (!_reader.IsConnected)
            {
                // Connect blocks, so it runs on a pool thread to keep the caller's context free
                // while the network handshake completes.
                await Task.Run(() => _reader.Connect(Hostname, UseTLS));

                // NOTE: Only call QueryFeatureSet on the first connection to a reader
                // If done on successive connections, dotnet weirdly caches the value in a way that is never
                // updatable, and sometimes results in a WrongImpinjReaderModeException when the Reader Operating Mode is changed
                // in the middle of a session.
                if (_firstConnection)
                {
                    // FeatureSet, the regulatory region and the RF mode list are only filled here,
                    // so every property that reads FeatureSet needs ConnectAsync to have run once
                    // before it is used.
                    FeatureSet = _reader.QueryFeatureSet();
                    ImpinjRegulatoryRegion = GetRegulatoryConfig();
                    // The flag is cleared before the RF modes are copied, so if an exception is
                    // thrown by QueryFeatureSet or GetRegulatoryConfig, the flag stays true and
                    // the next connection tries again.
                    _firstConnection = false;
                    _rfModes = FeatureSet.RfModes;
                }
            }
        }

        /// <summary>
        ///     This method is to retrieve the LLRPClient to do some functionality in LLRP-only mode. Undocumented functionality of
        ///     the Impinj Octane SDK.
        /// </summary>
        /// <returns>An LLRPClient from the Octane SDK.</returns>
        private LLRPClient GetLlrpClient()
        {
            // reader is a private field with no public accessor
            var fieldInfo = _reader.GetType().GetField("reader", BindingFlags.NonPublic | BindingFlags.Instance);
            // The Octane SDK exposes no accessor for its LLRP client, so it is read by reflection
            // from the private field "reader"; if that field is renamed or removed, GetField
            // returns null and this line throws.
            return (LLRPClient) fieldInfo.GetValue(_reader);
        }

        /// <summary>
        ///     Wrapper for the reader disconnect.
        /// </summary>
        internal void Disconnect()
        {
            // Disconnecting is skipped when not connected, so calling Disconnect or Stop twice is
            // harmless.
            if (_reader.IsConnected) _reader.Disconnect();
        }

        /// <summary>
        ///     True if this device is an xArray scanner.
        /// </summary>
        public bool IsXArray => _reader.IsXArray;

        /// <summary>
        /// True if this device is an xArray scanner or M700 scanner.
        /// </summary>
        public bool IsXSpan => _reader.IsXSpan || this.ModelNumber == XArrayM700ModelNumber;

        /// <summary>
        /// Read the entered location of an item in inventory using a method as defined
        /// in the Architecture Document.
        /// </summary>
        /// <param name="reader">ImpinjReader instance.</param>
        /// <param name="report">Contains the location of an item in the field of view.</param>
        private void ReaderOnLocationReported(ImpinjReader reader, LocationReport report)
        {
            OnLocationReported(report);
        }

        /// <summary>
        /// Read a periodic diagnostics message emitted by the reader. These messages will
        /// contain a far-field value that we need to pass to the AoA Algorithm.
        /// </summary>
        /// <param name="reader">The reader that the subscription is to.</param>
        /// <param name="report">Contains the location of an item in the field of view.</param>
        private void ReaderOnDiagnosticsReported(ImpinjReader reader, DiagnosticReport report)
        {
            OnDiagnosticsReported(report);
        }

        /// <summary>
        /// Read all of the packets in the direction report.
        /// </summary>
        /// <param name="reader">ImpinjReader instance.</param>
        /// <param name="report">Description of a tag and it's associated I/Q information.</param>
        private void ReaderOnDirectionReported(ImpinjReader reader, DirectionReport report)
        {
            OnDirectionReported(report);
        }

        /// <summary>
        ///     Helper method for logging the content of a tag report.
        /// </summary>
        /// <param name="reader">The <see cref="ImpinjReader" /> that saw the tags.</param>
        /// <param name="report">All of the tag information.</param>
        private void ReaderOnTagsReported(ImpinjReader reader, TagReport report)
        {
            OnTagsReported(report);
        }

        /// <summary>
        /// Subscribes to all of the events of the underlying <see cref="OctaneSdk.ImpinjReader" /> and connects to the reader.
        /// </summary>
        /// <returns>
        /// A task that represents the asynchronous operation.
        /// </returns>
        public async Task StartAsync()
        {
            // Handlers are attached before connecting so no report raised during or just after
            // connect is missed. Each call adds them again, so calling StartAsync twice without
            // Stop in between makes every event fire twice.
            _reader.TagsReported += ReaderOnTagsReported;
            _reader.LocationReported += ReaderOnLocationReported;
            _reader.DiagnosticsReported += ReaderOnDiagnosticsReported;
            _reader.DirectionReported += ReaderOnDirectionReported;
            _reader.ReaderStarted += ReaderOnReaderStarted;
            _reader.ReaderStopped += ReaderOnReaderStopped;
            _reader.TagOpComplete += OnTagOpComplete;
            _reader.GpiChanged += OnGpiChanged;
            await ConnectAsync();
        }

        #region Timing modes requires a unique start method.

        /// <summary>
        ///     Method called to start a reader.
        /// </summary>
        /// <param name="settings">Settings to apply to the reader for that particular instance.</param>
        /// <returns>A task containing no values to be passed in to another method.</returns>
        public async Task StartAsync(Settings settings)
        {
            // Subscribing and connecting must finish before settings are applied, since
            // ApplySettings needs a live connection.
            await StartAsync();
            _reader.ApplySettings(settings);
            _reader.Start();
        }

        #endregion

        /// <summary>
        /// Fired when the reader starts so particular devices can indicate to the user that they are now scanning.
        /// </summary>
        /// <param name="reader">The device that has started.</param>
        /// <param name="e">Event arguments.</param>
        private void ReaderOnReaderStarted(ImpinjReader reader, ReaderStartedEvent e)
        {
            OnReaderStarted();
        }

        private void ReaderOnReaderStopped(ImpinjReader reader, ReaderStoppedEvent e)
        {
            OnReaderStopped();
        }

        /// <summary>
        ///     This method stops a LLRP connection if it exists and removes all subscriptions.
        /// </summary>
        public void Stop()
        {
            // Stop always ends with the handlers detached and the reader disconnected, even when
            // the SDK stop call fails; a failure is reported through events instead of being
            // thrown.
            try
            {
                _reader.Stop();
            }
            catch (Exception ex) when (ex.Message.Contains("timeout occurred"))
            {
                // ReaderStopped is raised by hand on failure because the SDK's own stopped event
                // may not arrive, and listeners still need to know scanning has ended.
                OnReaderStopped();
                OnStreamingErrorEvent(new DataSourceException($"Timeout while stopping Data Source {DisplayName}.", ex));
            }
            catch (Exception ex)
            {
                OnReaderStopped();
                OnStreamingErrorEvent(new DataSourceException($"Failed to stop Data Source {DisplayName}.", ex));
            }
            finally
            {
                _reader.ReaderStarted -= ReaderOnReaderStarted;
                _reader.ReaderStopped -= ReaderOnReaderStopped;
                _reader.TagsReported -= ReaderOnTagsReported;
                _reader.LocationReported -= ReaderOnLocationReported;
                _reader.DiagnosticsReported -= ReaderOnDiagnosticsReported;
                _reader.DirectionReported -= ReaderOnDirectionReported;
                _reader.TagOpComplete -= OnTagOpComplete;
                _reader.GpiChanged -= OnGpiChanged;
                // A tag operation's timeout ends with it, so it cannot stop a later run.
                _timeoutTimer.Enabled = false;
                _timeoutTimer.Elapsed -= OnTimeoutTimerElapsed;
            }

            // Disconnect runs after the handlers are detached, so events raised while the
            // connection closes are not forwarded.
            Disconnect();
        }

        /// <summary>
        ///     Parameter used to store capabilities of scanner.
        /// </summary>
        public FeatureSet FeatureSet { get; private set; }

        /// <summary>
        /// Number of GPO ports on reader
        /// </summary>
        public ushort GpoPortCount => FeatureSet.GpoCount;

        public void SetGpo(int port, bool state)
        {
            // SetGpo opens and closes its own connection, so it should not be called while a
            // session is active; the finally block would disconnect that session too.
            _reader.Connect(Hostname, UseTLS);
            try
            {
                // Convert.ToUInt16 throws OverflowException for a negative port or one above
                // 65535; the finally block still disconnects.
                _reader.SetGpo(Convert.ToUInt16(port), state);
            }
            finally
            {
                _reader.Disconnect();
            }
        }

        /// <summary>
        /// Tag report event with Inventory report.
        /// </summary>
        public event EventHandler<TagReport> TagsReported;
        protected virtual void OnTagsReported(TagReport report)
        {
            TagsReported?.Invoke(this, report);
        }
        /// <summary>
        /// Location report event.
        /// </summary>
        public event EventHandler<LocationReport> LocationReported;
        protected virtual void OnLocationReported(LocationReport report)
        {
            LocationReported?.Invoke(this, report);
        }

        /// <summary>
        /// Diagnostic reported event.
        /// </summary>
        public event EventHandler<DiagnosticReport> DiagnosticsReported;
        protected virtual void OnDiagnosticsReported(DiagnosticReport report)
        {
            DiagnosticsReported?.Invoke(this, report);
        }
        /// <summary>
        /// Direction report event.
        /// </summary>
        public event EventHandler<DirectionReport> DirectionReported;
        protected virtual void OnDirectionReported(DirectionReport report)
        {
            DirectionReported?.Invoke(this, report);
        }
        
        /// <summary>
        /// GPI Changed event
        /// </summary>
        public event EventHandler<GpiEvent> GPIChanged;
        protected virtual void OnGpiChanged(ImpinjReader reader, GpiEvent e)
        {
            GPIChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Reader Start event from Octane
        /// </summary>
        public event EventHandler ReaderStarted;
        protected virtual void OnReaderStarted()
        {
            ReaderStarted?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Reader Stopped Event from Octane.
        /// </summary>
        public event EventHandler ReaderStopped;

        /// <summary>
        /// Opens a connection only for this query and always closes it afterwards, so it must not
        /// be used while streaming.
        /// </summary>
        public async Task<MSG_GET_READER_CAPABILITIES_RESPONSE> GetLlrpCapabilities()
        {
            var getReaderCapabilities = new MSG_GET_READER_CAPABILITIES
            {
                MSG_ID = 0
            };

            await ConnectAsync();
            try
            {
                // A null response, for example after a timeout, counts as failure because the
                // null-conditional comparison is not M_Success.
                var response = GetLlrpClient().GET_READER_CAPABILITIES(getReaderCapabilities, out var error, LlrpTimeoutMs);
                if (response?.LLRPStatus?.StatusCode != ENUM_StatusCode.M_Success)
                {
                    throw new Exception($"Failed to get LLRP Capabilities {error}");
                }

                return response;
            }
            finally
            {
                if (_reader?.IsConnected == true)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// The reader is left with exactly one ROSpec: every existing one is deleted before the new
        /// one is added, so adding one whose ID is already in use cannot be rejected.
        /// </summary>
        private void ApplyRoSpec(MSG_ADD_ROSPEC roSpec)
        {
            var llrpClient = GetLlrpClient();

            // Make sure reader has no RoSpecs configured
            ClearRoSpecs();

            var addResponse = llrpClient.ADD_ROSPEC(roSpec, out var error, LlrpTimeoutMs);
            if (addResponse?.LLRPStatus?.StatusCode != ENUM_StatusCode.M_Success)
            {
                throw new Exception($"Failed to apply RoSpec {error}");
            }

            // A missing ROSpec array means the reader has none configured, which is not an error.
            void ClearRoSpecs()
            {
                var roSpecsResponse = llrpClient.GET_ROSPECS(new MSG_GET_ROSPECS(), out var msgErr, LlrpTimeoutMs);
                if (roSpecsResponse?.LLRPStatus?.StatusCode != ENUM_StatusCode.M_Success)
                {
                    throw new Exception($"Failed to apply RoSpec {msgErr}");
                }

                if (roSpecsResponse.ROSpec == null)
                {
                    return;
                }

                MSG_ERROR_MESSAGE deleteError = null;
                // Deletion stops at the first failure, so some ROSpecs may already be gone when
                // the exception is thrown.
                foreach (var roSpec in roSpecsResponse.ROSpec)
                {
                    var deleteResponse = llrpClient.DELETE_ROSPEC(new MSG_DELETE_ROSPEC
                    {
                        ROSpecID = roSpec.ROSpecID
                    }, out deleteError, LlrpTimeoutMs);

                    if (deleteResponse?.LLRPStatus?.StatusCode != ENUM_StatusCode.M_Success)
                    {
                        throw new Exception($"Failed to apply RoSpec {deleteError}");
                    }
                }
            }
        }

        /// <summary>
        /// Reader stopped task.
        /// </summary>
        protected virtual void OnReaderStopped()
        {
            ReaderStopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This method is responsible for applying an Impinj Octane SDK setting configuration to a device.
        /// </summary>
        /// <param name="settings">The settings to be applied.</param>
        /// <returns>A Task of type void, no return value.</returns>
        public async Task ApplyConfiguration(Settings settings)
        {
            await ConnectAsync();
            try
            {
                _reader.ApplySettings(settings);
            }
            finally
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Exception nessage showing which device is having an exception while scanning.
        /// </summary>
        public event EventHandler<DataSourceException> StreamingErrorEvent;
        protected virtual void OnStreamingErrorEvent(DataSourceException e)
        {
            StreamingErrorEvent?.Invoke(this, e);
        }

        public async Task StartRegulatoryTesting(PARAM_ImpinjTestContinuousTxSpec impinjTestContinuousTxSpec)
        {
            // The ROSpec is added in the Disabled state and enabled as a separate step, so it does
            // not start transmitting until EnableRoSpec succeeds.
            var roSpec = new MSG_ADD_ROSPEC()
            {
                ROSpec = new PARAM_ROSpec()
                {
                    ROSpecID = RegulatoryRoSpecId,
                    Priority = 0,
                    CurrentState = ENUM_ROSpecState.Disabled
                }
            };
            roSpec.ROSpec.SpecParameter.Add(impinjTestContinuousTxSpec);

            // Immediate start trigger
            var startTrigger = new PARAM_ROSpecStartTrigger
            {
                ROSpecStartTriggerType = ENUM_ROSpecStartTriggerType.Immediate
            };

            // A Null stop trigger with zero duration means the spec never stops by itself; the
            // continuous transmission runs until StopRegulatoryTesting disables it.
            var stopTrigger = new PARAM_ROSpecStopTrigger
            {
                ROSpecStopTriggerType = ENUM_ROSpecStopTriggerType.Null,
                DurationTriggerValue = 0
            };

            var boundary = new PARAM_ROBoundarySpec
            {
                ROSpecStartTrigger = startTrigger,
                ROSpecStopTrigger = stopTrigger
            };

            roSpec.ROSpec.ROBoundarySpec = boundary;

            // The connection stays open after this method returns, because the transmission lives
            // on the reader only while the spec is enabled; StopRegulatoryTesting closes it.
            await ConnectAsync();
            ApplyRoSpec(roSpec);
            EnableRoSpec(RegulatoryRoSpecId);
        }

        private void EnableRoSpec(uint roSpecId)
        {
            var enableResponse = GetLlrpClient().ENABLE_ROSPEC(new MSG_ENABLE_ROSPEC
            {
                ROSpecID = roSpecId
            }, out var error, LlrpTimeoutMs);

            if (enableResponse?.LLRPStatus?.StatusCode != ENUM_StatusCode.M_Success)
            {
                throw new Exception($"Failed to enable RoSpec {roSpecId}");
            }
        }

        public void StopRegulatoryTesting()
        {
            // Only the regulatory ROSpec is disabled; if that fails the exception is thrown before
            // Disconnect, so the connection stays open.
            var disableResponse = GetLlrpClient().DISABLE_ROSPEC(new MSG_DISABLE_ROSPEC
            {
                ROSpecID = RegulatoryRoSpecId
            }, out var error, LlrpTimeoutMs);

            if (disableResponse?.LLRPStatus?.StatusCode != ENUM_StatusCode.M_Success)
            {
                throw new Exception($"Failed to disable Regulatory RoSpec {RegulatoryRoSpecId} {error}");
            }

            Disconnect();
        }

        public event EventHandler<TagMemory.TagOperationResult> TagOpComplete;
        private void OnTagOpComplete(ImpinjReader reader, TagOpReport results)
        {
            foreach (var tagOpResult in results)
            {
                switch (tagOpResult)
                {
                    case TagReadOpResult readOpResult:
                        // Results are matched to the configured tag by comparing EPC hex strings,
                        // in either case as the EPC may be typed in lower case, so only the
                        // targeted tag completes the operation and other tags in the field are
                        // ignored.
                        if (string.Equals(readOpResult.Tag.Epc.ToHexString(), TagMemoryConfiguration.Epc, StringComparison.OrdinalIgnoreCase))
                        {
                            // Stop runs before the result is raised, so subscribers see the reader
                            // already stopped and disconnected.
                            Stop();
                            var result = new TagMemory.TagOperationResult(DateTime.Now)
                            {
                                Data = readOpResult.Data.ToHexString(),
                                StatusCode = readOpResult.Result.Equals(ReadResultStatus.Success) ? TagOperationStatusCode.Success : TagOperationStatusCode.Error,
                                StatusMessage = StatusCodeToString(readOpResult.Result)
                            };
                            _completeAccessOp = true;
                            // The result is raised once for each matching result in the report, so
                            // one that holds several results for the same tag produces several
                            // TagOpComplete events.
                            TagOpComplete.Invoke(this, result);
                        }
                        break;
                    case TagWriteOpResult writeOpResult:
                        if (string.Equals(writeOpResult.Tag.Epc.ToHexString(), TagMemoryConfiguration.Epc, StringComparison.OrdinalIgnoreCase))
                        {
                            Stop();
                            var result = new TagMemory.TagOperationResult(DateTime.Now)
                            {
                                Data = TagMemoryConfiguration.WriteData,
                                StatusCode = writeOpResult.Result.Equals(WriteResultStatus.Success) ? TagOperationStatusCode.Success : TagOperationStatusCode.Error,
                                StatusMessage = StatusCodeToString(writeOpResult.Result)
                            };
                            _completeAccessOp = true;
                            TagOpComplete.Invoke(this, result);
                        }
                        break;
                }
            }
            // The timer is only disarmed when a match was found; reports for other tags leave the
            // timeout running.
            if (_completeAccessOp)
            {
                _timeoutTimer.Stop();
                _timeoutTimer.Enabled = false;
                _timeoutTimer.Elapsed -= OnTimeoutTimerElapsed;
            }
        }

        public async Task StartReadOperationAsync(ITagMemoryDataSourceConfiguration configuration)
        {
            try
            {
                // This flag is reset first so a flag left over from a previous operation cannot
                // cancel this operation's timeout.
                _completeAccessOp = false;
                TagMemoryConfiguration = configuration;
                await StartAsync();
                var settings = _reader.QueryDefaultSettings();
                // Both memory operations use RF mode 1002 on top of the reader defaults instead of
                // the user's configured settings.
                settings.RfMode = 1002;

                var tagReadOp = new TagReadOp
                {
                    MemoryBank = OctaneMemoryBankMapping[TagMemoryConfiguration.MemoryBank],
                    WordPointer = (ushort)TagMemoryConfiguration.WordOffset,
                    WordCount = (ushort)TagMemoryConfiguration.WordCount
                };

                if (!string.IsNullOrWhiteSpace(TagMemoryConfiguration.AccessPassword))
                    tagReadOp.AccessPassword = TagData.FromHexString(TagMemoryConfiguration.AccessPassword);

                // An optimized read op runs on every tag that is singulated, not on one target
                // tag, which is why OnTagOpComplete filters the results by EPC.
                settings.Report.OptimizedReadOps.Add(tagReadOp);

                _reader.ApplySettings(settings);

                _reader.Start();
                // The timer is armed only after Start returns; a single 5000 ms shot, with
                // AutoReset false, ends the operation as "Tag could not be found" if no match
                // arrived by then.
                _timeoutTimer.Interval = LlrpTimeoutMs;
                _timeoutTimer.Enabled = true;
                _timeoutTimer.AutoReset = false;
                // The handler is added on every start and removed when it fires or on completion,
                // so it does not pile up across runs that finish normally.
                _timeoutTimer.Elapsed += OnTimeoutTimerElapsed;
            }
            catch (Exception error) when (error is OctaneSdkException || error is FormatException)
            {
                Stop();
                var result = new TagMemory.TagOperationResult(DateTime.Now)
                {
                    Data = string.Empty,
                    StatusCode = TagOperationStatusCode.Error,
                    StatusMessage = $"ERROR: {error.Message}"
                };
                TagOpComplete.Invoke(this, result);
            }
        }

        public async Task StartWriteOperationAsync(ITagMemoryDataSourceConfiguration configuration)
        {
            try
            {
                _completeAccessOp = false;
                TagMemoryConfiguration = configuration;
                await StartAsync();
                var settings = _reader.QueryDefaultSettings();
                settings.RfMode = 1002;

                // The hex string is parsed before anything is sent; a parse failure ends the
                // operation like a reader error.
                var tagData = TagData.FromHexString(configuration.WriteData);

                var tagWriteOp = new TagWriteOp
                {
                    MemoryBank = OctaneMemoryBankMapping[TagMemoryConfiguration.MemoryBank],
                    Data = tagData,
                    WordPointer = (ushort)TagMemoryConfiguration.WordOffset,
                };

                if (!string.IsNullOrWhiteSpace(TagMemoryConfiguration.AccessPassword))
                    tagWriteOp.AccessPassword = TagData.FromHexString(TagMemoryConfiguration.AccessPassword);

                // Settings are applied before the op sequence is added, since applying settings
                // afterwards could replace the sequences on the reader.
                _reader.ApplySettings(settings);

                // The write is limited to one tag by matching EPC memory from bit 32, which skips
                // the CRC word (bits 0 to 15) and the PC word (bits 16 to 31) so the mask starts
                // at the EPC itself.
                var opSequence1 = new TagOpSequence();
                opSequence1.TargetTag.MemoryBank = Impinj.OctaneSdk.MemoryBank.Epc;
                opSequence1.TargetTag.BitPointer = (ushort)32;
                opSequence1.TargetTag.Data = TagMemoryConfiguration.Epc;
                opSequence1.Ops.Add(tagWriteOp);

                _reader.AddOpSequence(opSequence1);

                _reader.Start();
                _timeoutTimer.Interval = LlrpTimeoutMs;
                _timeoutTimer.Enabled = true;
                _timeoutTimer.AutoReset = false;
                _timeoutTimer.Elapsed += OnTimeoutTimerElapsed;
            }
            catch (Exception error) when (error is OctaneSdkException || error is FormatException)
            {
                Stop();
                var result = new TagMemory.TagOperationResult(DateTime.Now)
                {
                    Data = string.Empty,
                    StatusCode = TagOperationStatusCode.Error,
                    StatusMessage = $"ERROR: {error.Message}"
                };
                TagOpComplete.Invoke(this, result);
            }
        }

        private void OnTimeoutTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Detached first so this handler runs at most once per arming.
            _timeoutTimer.Elapsed -= OnTimeoutTimerElapsed;
            // If completion raced with the timer, the result was already raised, so no second
            // error is sent.
            if (_completeAccessOp) return;
            Stop();
            var result = new TagMemory.TagOperationResult(DateTime.Now)
            {
                Data = string.Empty,
                StatusCode = TagOperationStatusCode.Error,
                StatusMessage = "ERROR: Tag could not be found."
            };
            TagOpComplete?.Invoke(this, result);
        }

        public ITagMemoryDataSourceConfiguration TagMemoryConfiguration { get;  private set; }

        /// <summary>
        /// The success text reports the requested word count, not the length of data actually
        /// returned.
        /// </summary>
        private string StatusCodeToString(ReadResultStatus readStatus)
        {
            var statusMessage = readStatus switch
            {
                ReadResultStatus.Success => $"SUCCESS: {TagMemoryConfiguration.WordCount} word(s) read.",
                ReadResultStatus.NonspecificReaderError => "ERROR: An unidentified reader error occurred.",
                ReadResultStatus.NonspecificTagError => "ERROR: An unidentified tag error occurred.",
                ReadResultStatus.NoResponseFromTag => "ERROR: No ACK response was received from the tag in response to the operation.",
                _ => "ERROR: An unknown error occurred."
            };
            return statusMessage;
        }

        private string StatusCodeToString(WriteResultStatus writeStatus)
        {
            var statusMessage = writeStatus switch
            {
                WriteResultStatus.Success => $"SUCCESS: {TagMemoryConfiguration.WordCount} word(s) written.",
                WriteResultStatus.InsufficientPower => "ERROR: That tag did not meet the required RSSI threshold.",
                WriteResultStatus.NonspecificReaderError => "ERROR: An unidentified reader error occurred.",
                WriteResultStatus.NonspecificTagError => "ERROR: An unidentified tag error occurred.",
                WriteResultStatus.NoResponseFromTag => "ERROR: No ACK response was received from the tag in response to the operation.",
                WriteResultStatus.TagMemoryLockedError => "ERROR: The target memory bank is in the locked state.",
                WriteResultStatus.TagMemoryOverrunError => "ERROR: The write operation request contained more data than can fit in the target memory bank.",
                _ => "ERROR: An unknown error occurred."
            };
            return statusMessage;
        }

        /// <summary>
        ///     This method is to retrieve the default settings of an Impinj scanner during an active connection. If not, it makes
        ///     one.
        /// </summary>
        /// <returns>A settings object.</returns>
        private async Task<Settings> GetAdapterSettingsAsync()
        {
            // The connection state is remembered so that a connection the caller already holds is
            // left open; one opened only for this query is closed again.
            var isInitiallyConnected = _reader.IsConnected;
            if (!isInitiallyConnected)
            {
                await ConnectAsync().ConfigureAwait(false);
            }

            var settings = _reader.QueryDefaultSettings();
            if (!isInitiallyConnected)
            {
                Disconnect();
            }

            return settings;
        }

        /// <summary>
        ///     This method is a helper method to get  the regulatory config of a scanner.
        /// </summary>
        /// <returns>An ENUM_ImpinjRegulatoryRegion object containing the scanner region.</returns>
        private ENUM_ImpinjRegulatoryRegion GetRegulatoryConfig()
        {
            var llrpClient = GetLlrpClient();
            var response = llrpClient.GET_READER_CONFIG(new MSG_GET_READER_CONFIG(), out var error, LlrpTimeoutMs);
            // Only the error message is checked; a null response with no error would fail on
            // response.Custom below.
            if (error != null)
            {
                throw new Exception(error.ToString());
            }

            // The first sub-regulatory-region custom parameter wins; if none is present, the
            // enum's default value is returned.
            for (var index = 0; index < response.Custom.Length; index++)
            {
                if (response.Custom[index] is PARAM_ImpinjSubRegulatoryRegion region)
                {
                    return region.RegulatoryRegion;
                }
            }

            return default;
        }
    }
}
