/*
 * Puts the reader into a continuous-transmit test mode for regulatory measurements.
 * EnableEngineeringMode signs in through the rshell client, sends the engineering command, and
 * refills TxChannels from the reader's LLRP frequency capabilities. Start builds an Impinj
 * continuous-Tx spec from RegulatorySettings, resolving the power to a feature-set index and the
 * antenna and polarity to an antenna ID. Stop ends testing only if Start succeeded. TxChannels
 * stays empty until engineering mode has been enabled, and Start takes its channel index from a
 * chosen TxChannel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Impinj.OctaneSdk;
using BrasaZa.Infrastructure;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Regulatory;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.Impinj;
using Org.LLRP.LTK.LLRPV1.EvreviaInt;

namespace BrasaZa.OctaneSdk
{
    public class OctaneSdkRegulatory : IOctaneSdkRegulatory
    {
        private readonly IOctaneReader _octaneReader;
        private readonly IRshellClient _rShellClient;
        public ObservableCollection<TxChannel> TxChannels { get; } = new ObservableCollection<TxChannel>();

        public OctaneSdkRegulatory(IOctaneReader octaneReader, IRshellClient rShellClient)
        {
            _octaneReader = octaneReader;
            _rShellClient = rShellClient;
        }

        /// <summary>
        /// Lists the powers from the reader's feature set, highest first.
        /// </summary>
        public List<double> TxPowers => _octaneReader.FeatureSet.TxPowers
            .Select(p => p.Dbm)
            .OrderByDescending(p => p)
            .ToList();

        /// <summary>
        /// Lists antenna numbers starting at 1; an AntennaCount of 4 gives 1, 2, 3 and 4.
        /// </summary>
        public List<int> Antennas => Enumerable.Range(1, (int)_octaneReader.AntennaCount).ToList();

        public bool IsRunning { get; private set; }

        public async Task EnableEngineeringMode(EngineeringCredentials engineeringCredentials)
        {
            // The code is appended to a command line, so codes containing whitespace or control
            // characters are rejected before any connection is made. A null code passes this
            // check.
            if (engineeringCredentials.EngineeringCode?.Any(c => char.IsWhiteSpace(c) || char.IsControl(c)) == true)
            {
                throw new ArgumentException("The engineering code must not contain whitespace or control characters.", nameof(engineeringCredentials));
            }

            try 
            {
                _rShellClient.Open(_octaneReader.Hostname, engineeringCredentials.Username, engineeringCredentials.Password);
                _rShellClient.SendCommand("config rfid eng " + engineeringCredentials.EngineeringCode);

                // The list is cleared before refilling. If reading the frequencies throws,
                // TxChannels is left empty, and the finally block still closes the session.
                TxChannels.Clear();
                TxChannels.AddRange(await GetTxFrequencies());
            }
            finally 
            {
                _rShellClient.Close();
            }
        }

        /// <summary> Puts Reader in Regulatory Mode to emit CW or PSK test </summary>
        public async Task Start(RegulatorySettings regulatorySettings)
        {
            // The requested TxPower must match exactly one feature-set power within 0.001 dB.
            // Single throws when none or several match.
            var txSpec = new PARAM_ImpinjTestContinuousTxSpec()
            {
                ContinuousTxMode = ToLlrp(regulatorySettings.EmitMode),
                InternalReaderMode = Convert.ToUInt16(regulatorySettings.FpgaMode.Value),
                AntennaID = GetAntennaId(Convert.ToUInt16(regulatorySettings.Antenna), regulatorySettings.Polarity),
                ChannelIndex = Convert.ToUInt16(regulatorySettings.TxChannel.Index),
                TransmitPowerIndex =
                    _octaneReader.FeatureSet.TxPowers
                        .Single(tp => Math.Abs(tp.Dbm - regulatorySettings.TxPower) < .001)
                        .Index,
            };

            await _octaneReader.StartRegulatoryTesting(txSpec);
            // IsRunning turns true only after the reader call completes, so a failed start leaves
            // Stop as a no-op.
            IsRunning = true;
        }

        /// <summary> Gets the list of Tx frequencies supported by the reader. </summary>
        private async Task<List<TxChannel>> GetTxFrequencies()
        {
            var capabilitiesResponse = await _octaneReader.GetLlrpCapabilities();
            var results = new List<TxChannel>();

            // Only the first frequency-capabilities parameter is used. Channels are numbered by
            // position from 1, and the LLRP kHz value is divided to MHz, so 902750 becomes 902.75.
            for (var i = 0; i < capabilitiesResponse.Custom.Length; i++)
            {
                if (capabilitiesResponse.Custom[i] is PARAM_ImpinjFrequencyCapabilities frequencyCapabilities)
                {
                    var frequencies = frequencyCapabilities.FrequencyList;

                    for (var j = 0; j < frequencies.Count; j++)
                    {
                        results.Add(new TxChannel(j + 1, frequencies[j] / 1000d));
                    }

                    break;
                }
            }

            return results;
        }

        public void Stop()
        {
            // Does nothing unless Start has completed since the last Stop.
            if (!this.IsRunning)
            {
                return;
            }

            _octaneReader.StopRegulatoryTesting();
            IsRunning = false;
        }

        #region Private methods

        /// <summary>
        /// Maps each emit mode to its Impinj continuous-Tx mode, and None maps to Run_Receiver. Any
        /// other value throws.
        /// </summary>
        internal static ENUM_ImpinjContinuousTxMode ToLlrp(EmitMode emitMode)
        {
            switch (emitMode)
            {
                case EmitMode.None:
                    return ENUM_ImpinjContinuousTxMode.Run_Receiver;

                case EmitMode.Cw:
                    return ENUM_ImpinjContinuousTxMode.Continuous_Wave;

                case EmitMode.Psk:
                    return ENUM_ImpinjContinuousTxMode.Random_Modulated_Data;

                default:
                    throw new ArgumentOutOfRangeException(nameof(emitMode), emitMode, null);
            }
        }

        ushort GetAntennaId(ushort antennaId, Polarity polarity)
        {
            // For these readers each antenna has two IDs split by polarity: horizontal gives 2n-1
            // and any other polarity gives 2n. Antenna 3 therefore gives 5 or 6. All other readers
            // use the antenna number unchanged.
            if (_octaneReader.IsXSpan || _octaneReader.IsXArray || _octaneReader.ModelNumber == 2001062u)
            {
                return (ushort)(antennaId * 2 + (polarity == Polarity.Horizontal ? -1 : 0));
            }
            return antennaId;
        }

        #endregion
    }
}
