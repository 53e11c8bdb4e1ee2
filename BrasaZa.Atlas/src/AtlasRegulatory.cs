/*
 * Asks a reader through IAtlasReader whether it offers a regulatory test profile and, when it
 * does, reads the regulatory schema into lists of allowed antenna ports, channel frequencies,
 * transmit powers, FPGA mode bounds and test types. GetRegulatoryCapabilities has to be awaited
 * before those properties are read, because they stay null until then and also stay null when the
 * test is not supported. Start and Stop pass requests to the reader and track IsRunning between
 * them.
 */
using BrasaZa.Atlas.Interfaces;
using Impinj.Atlas;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace BrasaZa.Atlas
{
    public class AtlasRegulatory : IAtlasRegulatory
    {
        /// <summary>
        /// Compared against the OriginalString of each profile link, so the link must carry exactly
        /// this relative path.
        /// </summary>
        private const string REGULATORY_HREF = "/api/v0/profiles/regulatory";
        private readonly IAtlasReader _atlasReader;
        public AtlasRegulatory(IAtlasReader atlasReader)
        {
            _atlasReader = atlasReader ?? throw new ArgumentNullException(nameof(atlasReader));
        }

        public ObservableCollection<ResourceLink> SupportedReaderProfiles { get; private set; }
        public RegulatorySchemaAndStartResponse RegulatorySchema { get; private set; }

        public List<int> AntennaPorts { get; private set; }

        public List<int> ChannelFrequenciesKHz { get; private set; }

        public List<int> TransmitPowersCdBm { get; private set; }

        public int MinFpgaMode { get; private set; }

        public int MaxFpgaMode { get; private set; }

        public List<RegulatoryTestType> TestTypes { get; private set; }

        public bool IsRegulatoryTestSupported { get; private set; }
        public bool IsRunning { get; private set; }

        public async Task GetRegulatoryCapabilities()
        {
            SupportedReaderProfiles =
                await _atlasReader.GetSupportedReaderProfilesAsync();

            // The match is an exact, case-sensitive string comparison, so a link written as an
            // absolute URI or with a trailing slash does not count as support.
            IsRegulatoryTestSupported =
                SupportedReaderProfiles.Any(link => link.Href.OriginalString.Equals(REGULATORY_HREF));

            if(IsRegulatoryTestSupported)
            {
                // The schema is fetched only here, so RegulatorySchema stays null on readers
                // without the regulatory profile.
                RegulatorySchema = await _atlasReader.GetReaderRegulatorySchemaAsync();
                var minAntPort = GetConfigurationProperty<int>(RegulatorySchema, "antennaPort", "minimum");
                var maxAntPort = GetConfigurationProperty<int>(RegulatorySchema, "antennaPort", "maximum");
                // Enumerable.Range takes a start and a count, so the count is derived from the
                // minimum and maximum. For example, minimum 1 and maximum 4 give ports 1 through 4.
                AntennaPorts = Enumerable.Range(minAntPort, maxAntPort - minAntPort + 1).ToList();
                // The enum list is taken as the reader reports it, without sorting or filtering.
                ChannelFrequenciesKHz = GetConfigurationProperty<List<int>>
                                                (RegulatorySchema,  "channelFrequencyKHz",  "enum");

                var minTxPower = GetConfigurationProperty<int>(RegulatorySchema,
                                                                         "transmitPowerCdbm", "minimum");

                var maxTxPower = GetConfigurationProperty<int>( RegulatorySchema,
                                                                        "transmitPowerCdbm" , "maximum");
                // The multipleOf value is the step of the power table.
                var powerMultiple = GetConfigurationProperty<int>(RegulatorySchema, "transmitPowerCdbm",
                                                              "multipleOf");
                // For example, minimum 1000, maximum 2000 and multipleOf 250 give 1000, 1250,
                // 1500, 1750 and 2000 cdBm.
                TransmitPowersCdBm = GetTxPowersInCdBm(minTxPower, maxTxPower, powerMultiple);

                MinFpgaMode = GetConfigurationProperty<int>(RegulatorySchema, "fpgaMode", "minimum");
                MaxFpgaMode = GetConfigurationProperty<int>(RegulatorySchema, "fpgaMode", "maximum");

                TestTypes = GetConfigurationProperty<List<RegulatoryTestType>>
                    (RegulatorySchema, "testType", "enum");
            }

        }

        /// <summary>
        /// IsRunning becomes true only after the start request completes, so a failed start leaves
        /// it false.
        /// </summary>
        public async Task Start(RegulatoryTestRequest regulatoryTestRequest)
        {
            await _atlasReader.StartRegulatoryTestAsync(regulatoryTestRequest);
            IsRunning = true;
        }

        public void Stop()
        {
            // Stop does nothing unless a Start has completed since the last Stop.
            if(!IsRunning)
            {
                return;
            }
            _atlasReader.StopRegulatoryTestAsync();
            IsRunning = false;
        }

        /// <summary>
        /// Walks schema.properties, then each path key in turn, unlike the inventory schema, whose
        /// fields sit under antennaConfigs. A missing key ends in an exception rather than a
        /// default value.
        /// </summary>
        private static T GetConfigurationProperty<T>(RegulatorySchemaAndStartResponse schema, params string[] path)
        {
            JToken properties = ((JObject)schema.Schema)["properties"];
            properties = path.Aggregate(properties, (current, index) => current[index]);

            return properties.ToObject<T>();
        }

        /// <summary>
        /// Builds the list from the minimum up to and including the maximum. A maximum that is not
        /// reached exactly is left out, and a minimum above the maximum gives an empty list.
        /// </summary>
        private List<int> GetTxPowersInCdBm(int minPower, int maxPower, int powerMultiple)
        {
            var txPowersInCdIList = new List<int>();
            for (var txPower = minPower; txPower <= maxPower; txPower += powerMultiple)
            {
                txPowersInCdIList.Add(txPower);
            }

            return txPowersInCdIList;
        }
        

    }
}
