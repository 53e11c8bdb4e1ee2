using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.Atlas.Interfaces;
using BrasaZa.DataSources;
using Impinj.Atlas;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrasaZa.Inventory;
using ReaderEvent = Impinj.Atlas.ReaderEvent;

namespace BrasaZa.Atlas
{
    /// <summary>
    /// Wraps one reader's web interface. All HTTP work and event streaming go through the nested
    /// processor, and this class relays its events under its own name as sender.
    /// </summary>
    internal class AtlasReader : IAtlasReader
    {
        private readonly AtlasEventProcessor _atlasEventProcessor;

        /// <summary>
        /// Step used to build TxPowersInDbm. For example, 10.0 to 11.0 dBm gives 10.0, 10.25, 10.5,
        /// 10.75 and 11.0.
        /// </summary>
        public double MinPowerStepDbm { get; } = 0.25;

        internal AtlasReader(string hostname, string nickname = "")
        {
            // Whitespace is rejected too, because the hostname is placed into the base URI of
            // every request.
            if (string.IsNullOrWhiteSpace(hostname))
            {
                throw new ArgumentNullException(nameof(hostname));
            }

            _atlasEventProcessor = new AtlasEventProcessor(hostname);

            Hostname = hostname;
            Nickname = nickname;
        }

        #region Properties

        /// <summary>
        ///     Hostname or IP Address of this reader
        /// </summary>
        public string Hostname { get; }

        /// <summary>
        ///     User defined nickname for a reader
        /// </summary>
        public string Nickname { get; set; }

        /// <summary>
        ///     Name of the this reader (a.k.a. hostname or nickname, whichever is available first)
        /// </summary>
        public string DisplayName => !string.IsNullOrWhiteSpace(Nickname)
                                         ? Nickname
                                         : Hostname;


        /// <summary>
        ///     The Unique ID of the reader
        ///     This comes from the /status endpoint
        /// </summary>
        public string UniqueId { get; private set; }

        /// <summary>
        ///     ModelNumber of the reader
        /// </summary>
        public uint ModelNumber { get; }

        /// <summary>
        ///     Product Model reported by the reader
        /// </summary>
        public string ProductModel { get; private set; }

        /// <summary>
        ///     Gets the transmit Powers in decibels based on min/max Tx power and power step values from the schema.
        /// </summary>
        public List<double> TxPowersInDbm { get; private set; }

        /// <summary>
        ///     Gets the reader status.
        /// </summary>
        /// <returns>ReaderStatus response asynchronously.</returns>
        public async Task<ReaderStatus> GetStatusAsync()
        {
            ReaderStatus status = await _atlasEventProcessor.GetStatusAsync();
            // Serial number from /status becomes UniqueId, so UniqueId stays null until this has
            // been called once.
            UniqueId = status.SerialNumber;

            return status;
        }

        /// <summary>
        ///     Gets the reader system information.
        /// </summary>
        /// <returns>SystemInfo object asynchronously.</returns>
        public async Task<SystemInfo> GetSystemInfoAsync()
        {
            SystemInfo systemInfo = await _atlasEventProcessor.GetSystemInfoAsync();
            // ProductModel stays null until this has been called once.
            ProductModel = systemInfo.ProductModel;

            return systemInfo;
        }

        /// <summary>
        ///     Updates the Transmit Power Table based on the highest and lowest tx power and the step size available on
        ///     the device.
        /// </summary>
        /// <param name="schema"></param>
        /// <seealso cref="IAtlasReader.TxPowersInDbm" />
        internal void UpdateTxPowerTable(InventorySchemaAndPresetsResponse schema)
        {
            // The schema gives limits in centi-dBm under antennaConfigs. For example, 3000 becomes
            // 30.0 dBm.
            var minTxPower =
                GetConfigurationProperty<int>(schema, "transmitPowerCdbm", "minimum").ToDbm();
            var maxTxPower =
                GetConfigurationProperty<int>(schema, "transmitPowerCdbm", "maximum").ToDbm();

            // The table is rebuilt with the fixed MinPowerStepDbm, not a step read from the
            // schema.
            TxPowersInDbm = GetTxPowersInDbmList(minTxPower, maxTxPower);
        }

        #endregion

        #region StartStop and Event Relaying

        /// <summary>
        /// Handlers are attached before streaming starts so that events raised early are not lost.
        /// Calling this twice without StopAsync attaches them twice, and each event is then relayed
        /// twice.
        /// </summary>
        public Task StartAsync(string presetId)
        {
            _atlasEventProcessor.TagInventoryEvent += AtlasEventProcessorOnTagInventoryEvent;
            _atlasEventProcessor.StreamingErrorEvent += AtlasEventProcessorOnStreamingErrorEvent;

            return _atlasEventProcessor.StartAsync(presetId);
        }

        private void AtlasEventProcessorOnStreamingErrorEvent(object sender, DataSourceException e)
        {
            OnStreamingErrorEvent(e);
        }

        private void AtlasEventProcessorOnTagInventoryEvent(object sender, ReaderEvent e)
        {
            OnTagInventoryEvent(e);
        }

        public async Task StopAsync()
        {
            // Detach only after the stop completes, so errors raised while stopping still reach
            // subscribers.
            await _atlasEventProcessor.StopAsync();

            _atlasEventProcessor.TagInventoryEvent -= AtlasEventProcessorOnTagInventoryEvent;
            _atlasEventProcessor.StreamingErrorEvent -= AtlasEventProcessorOnStreamingErrorEvent;
        }

        public Task<ObservableCollection<ResourceDescription>> GetReaderInventoryPresetListAsync()
        {
            return _atlasEventProcessor.GetReaderInventoryPresetListAsync();
        }

        public Task<InventoryRequest> GetReaderInventoryPresetAsync(string presetId)
        {
            return _atlasEventProcessor.GetReaderInventoryPresetAsync(presetId);
        }

        public Task SaveInventoryPresetAsync(InventoryRequest inventoryRequest)
        {
            return _atlasEventProcessor.SaveInventoryPresetAsync(inventoryRequest);
        }

        public Task UpdateInventoryPresetAsync(string presetId, InventoryRequest updatedInventoryRequest)
        {
            return _atlasEventProcessor.UpdateReaderInventoryPresetAsync(presetId, updatedInventoryRequest);
        }

        public Task DeleteInventoryPresetAsync(string presetId)
        {
            return _atlasEventProcessor.DeleteReaderInventoryPresetAsync(presetId);
        }

        public Task<InventorySchemaAndPresetsResponse> GetReaderInventorySchemaAsync()
        {
            return _atlasEventProcessor.GetReaderInventorySchemaAsync();
        }

        public Task<ObservableCollection<ResourceLink>> GetSupportedReaderProfilesAsync()
        {
            return _atlasEventProcessor.GetReaderProfilesAsync();
        }

        public Task<RegulatorySchemaAndStartResponse> GetReaderRegulatorySchemaAsync()
        {
            return _atlasEventProcessor.GetReaderRegulatorySchemaAsync();
        }

        public Task StartRegulatoryTestAsync(RegulatoryTestRequest regulatoryTestRequest)
        {
            return _atlasEventProcessor.StartRegulatoryTestAsync(regulatoryTestRequest);
        }

        public Task StopRegulatoryTestAsync()
        {
            return _atlasEventProcessor.StopRegulatoryTestAsync();
        }

        #endregion

        #region Event Implementations

        /// <summary>
        ///     Event containing the original unaltered object received from the reader event socket
        /// </summary>
        public event EventHandler<ReaderEvent> TagInventoryEvent;

        protected virtual void OnTagInventoryEvent(ReaderEvent e)
        {
            TagInventoryEvent?.Invoke(this, e);
        }

        public event EventHandler<DataSourceException> StreamingErrorEvent;

        protected virtual void OnStreamingErrorEvent(DataSourceException e)
        {
            StreamingErrorEvent?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Accumulates in floating point. A quarter dB is exact in binary, so the maximum is still
        /// reached when min and max are multiples of 0.25. If min is above max, the list is empty.
        /// </summary>
        private List<double> GetTxPowersInDbmList(double minTxPower, double maxTxPower)
        {
            var txPowersInDbmList = new List<double>();
            for (var txPower = minTxPower; txPower <= maxTxPower; txPower += MinPowerStepDbm)
            {
                txPowersInDbmList.Add(txPower);
            }

            return txPowersInDbmList;
        }

        /// <summary>
        /// Walks schema.properties.antennaConfigs.items.properties, then each path key in turn. A
        /// missing key throws rather than returning a default.
        /// </summary>
        private static T GetConfigurationProperty<T>(InventorySchemaAndPresetsResponse schema, params string[] path)
        {
            JToken properties = ((JObject)schema.Schema)["properties"]["antennaConfigs"]["items"]["properties"];
            properties = path.Aggregate(properties, (current, index) => current[index]);

            return properties.ToObject<T>();
        }

        /// <summary>
        /// Owns the REST client for commands and a separate HttpClient for the long-lived event
        /// stream. Both use the same base URI, on port 8080 unless the hostname names one (host:port).
        /// </summary>
        private sealed class AtlasEventProcessor
        {
            private readonly IAtlasClient _atlasClient;
            private readonly HttpClient _httpClient;
            private readonly string _hostname;
            private CancellationTokenSource _cancelSource;
            private Task _streamingTask;

            internal AtlasEventProcessor(string hostname)
            {
                _hostname = hostname;
                var atlasUriString = $"http://{(hostname.Contains(':') ? hostname : hostname + ":8080")}/api/v0";
                _atlasClient = new AtlasClient(atlasUriString);
                _httpClient = new HttpClient
                              {
                                  BaseAddress = new Uri(atlasUriString + "/")
                              };
            }

            #region Status

            public Task<ReaderStatus> GetStatusAsync()
            {
                return _atlasClient.StatusAsync();
            }

            public Task<SystemInfo> GetSystemInfoAsync()
            {
                return _atlasClient.SystemAsync();
            }

            #endregion

            #region Start Stop

            public async Task<ObservableCollection<ResourceLink>> StartAsync(string presetId)
            {
                // Each start makes a new token source, which StreamingAsync reads to decide when
                // to stop reading lines.
                _cancelSource = new CancellationTokenSource();
                // The stream is opened before the preset starts, so tag events from the first
                // reads are captured.
                _streamingTask = Task.Run(StreamingAsync);
                // Stops any operation already running, since a preset start is issued while the
                // reader may still be busy.
                await _atlasClient.ControlStopAsync();
                return await _atlasClient.ProfilesInventoryPresetsStartAsync(presetId);
            }

            public async Task StopAsync()
            {
                // Cancelling only takes effect between lines. A blocked ReadLineAsync returns only
                // when data arrives or the connection ends.
                _cancelSource?.Cancel();

                try
                {
                    // Stopping the reader also ends the stream it was sending, which lets the
                    // streaming task finish.
                    await _atlasClient.ControlStopAsync();
                }
                catch (Exception ex)
                {
                    var errorMessage = string.Format(Inventory.Properties.Resources.ConnectionErrorExceptionMessage,
                                                     _hostname);
                    OnStreamingErrorEvent(new DataSourceException(errorMessage, ex));
                }

                if (_streamingTask != null)
                {
                    // Waiting here means that, once StopAsync returns, no more events come from
                    // this run.
                    await _streamingTask;
                }
            }

            /// <summary>
            /// Reads newline-delimited JSON events until the stream ends or cancellation is
            /// requested. Every failure is reported through StreamingErrorEvent, never thrown to
            /// the caller.
            /// </summary>
            private async Task StreamingAsync()
            {
                try
                {
                    try
                    {
                        // ResponseHeadersRead returns as soon as the headers arrive, so the
                        // endless body can be read line by line instead of being buffered.
                        HttpResponseMessage response = await _httpClient.GetAsync(new Uri("data/stream", UriKind.Relative),
                                                                                   HttpCompletionOption.ResponseHeadersRead);

                        if (response.IsSuccessStatusCode)
                        {
                            using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                            using (var streamReader = new StreamReader(responseStream))
                            {
                                while (!streamReader.EndOfStream && !_cancelSource.IsCancellationRequested)
                                {
                                    var webEvent = await streamReader.ReadLineAsync();
                                    // Blank lines, such as keep-alives, are skipped.
                                    if (!string.IsNullOrWhiteSpace(webEvent))
                                    {
                                        ReaderEvent readerEvent = null;
                                        // GPI transition lines are never deserialized. Only events
                                        // carrying a tag inventory payload are raised.
                                        if (!webEvent.Contains("GpiTransitionEvent"))
                                        {
                                            readerEvent = JsonConvert.DeserializeObject<ReaderEvent>(webEvent);
                                        }

                                        if (readerEvent?.TagInventoryEvent != null)
                                        {
                                            OnTagInventoryEvent(readerEvent);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var responseContentString = await response.Content.ReadAsStringAsync();
                            var error = JsonConvert.DeserializeObject<ErrorResponse>(responseContentString);

                            var headersDictionary = response.Headers.ToDictionary(h => h.Key,
                                                                                  h => h.Value);
                            var headersString = await response.Content.ReadAsStringAsync();

                            // Caught by the handler below and reported as a connection error
                            // wrapping this exception.
                            throw new AtlasException(message: string.Format(Atlas.Properties.Resources.AtlasExceptionMessage,
                                                                            error.Message,
                                                                            error.InvalidPropertyId),
                                                     statusCode: (int) response.StatusCode,
                                                     response: headersString,
                                                     headers: headersDictionary,
                                                     innerException: null);
                        }
                    }
                    catch (Exception ex)
                    {
                        var errorMessage = string.Format(Inventory.Properties.Resources.ConnectionErrorExceptionMessage,
                                                         _hostname);
                        OnStreamingErrorEvent(new DataSourceException(errorMessage, ex));
                    }
                }
                finally
                {
                    try
                    {
                        // Runs on every exit from streaming, including errors, so the reader does
                        // not keep inventorying with no listener.
                        await _atlasClient.ControlStopAsync();
                    }
                    catch (Exception ex)
                    {
                        var errorMessage = string.Format(Inventory.Properties.Resources.ConnectionErrorExceptionMessage,
                                                         _hostname);
                        OnStreamingErrorEvent(new DataSourceException(errorMessage, ex));
                    }
                }
            }

            #endregion

            #region Profiles

            public Task<ObservableCollection<ResourceLink>> GetReaderProfilesAsync()
            {
                return _atlasClient.ProfilesAsync();
            }

            #endregion

            #region Inventory Presets

            public Task<ObservableCollection<ResourceDescription>> GetReaderInventoryPresetListAsync()
            {
                return _atlasClient.ProfilesInventoryPresetsGetAsync();
            }

            public Task<InventoryRequest> GetReaderInventoryPresetAsync(string presetId)
            {
                return _atlasClient.ProfilesInventoryPresetsGetAsync(presetId);
            }

            public Task SaveInventoryPresetAsync(InventoryRequest inventoryRequest)
            {
                return _atlasClient.ProfilesInventoryPresetsPostAsync(inventoryRequest);
            }

            public Task UpdateReaderInventoryPresetAsync(string presetId, InventoryRequest updatedInventoryRequest)
            {
                return _atlasClient.ProfilesInventoryPresetsPutAsync(presetId, updatedInventoryRequest);
            }

            public Task DeleteReaderInventoryPresetAsync(string presetId)
            {
                return _atlasClient.ProfilesInventoryPresetsDeleteAsync(presetId);
            }

            public Task<InventorySchemaAndPresetsResponse> GetReaderInventorySchemaAsync()
            {
                return _atlasClient.ProfilesInventoryAsync();
            }

            #endregion

            #region Regulatory

            public Task<RegulatorySchemaAndStartResponse> GetReaderRegulatorySchemaAsync()
            {
                return _atlasClient.ProfilesRegulatoryTestAsync();
            }

            public Task StartRegulatoryTestAsync(RegulatoryTestRequest regulatoryTestRequest)
            {
                return _atlasClient.ProfilesRegulatoryTestStartAsync(regulatoryTestRequest);
            }

            public Task StopRegulatoryTestAsync()
            {
                return _atlasClient.ControlStopAsync();
            }
            #endregion

            #region Event Implementations

            /// <summary>
            ///     Event containing the original unaltered object received from the reader event socket
            /// </summary>
            public event EventHandler<ReaderEvent> TagInventoryEvent;

            private void OnTagInventoryEvent(ReaderEvent e)
            {
                TagInventoryEvent?.Invoke(this, e);
            }

            public event EventHandler<DataSourceException> StreamingErrorEvent;

            private void OnStreamingErrorEvent(DataSourceException e)
            {
                StreamingErrorEvent?.Invoke(this, e);
            }

            #endregion
        }
    }
}
