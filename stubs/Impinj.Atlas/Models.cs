// Stand-in for the reader REST client library: the request and response bodies BrasaZa.Atlas and BrasaZa.Atlas.Wpf use.
// Properties go to JSON in camelCase; null properties are left out.
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Impinj.Atlas
{
    /// <summary>GET /status.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ReaderStatus
    {
        public string SerialNumber { get; set; }
    }

    /// <summary>GET /system.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class SystemInfo
    {
        public string ProductModel { get; set; }
    }

    /// <summary>Body of an error status.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ErrorResponse
    {
        public string Message { get; set; }

        public string InvalidPropertyId { get; set; }
    }

    /// <summary>A link to another resource, e.g. /api/v0/profiles/regulatory.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ResourceLink
    {
        public Uri Href { get; set; }
    }

    /// <summary>One entry of the preset list.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ResourceDescription
    {
        public string Id { get; set; }
    }

    /// <summary>GET /profiles/inventory: the JSON schema of an inventory preset.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class InventorySchemaAndPresetsResponse
    {
        public object Schema { get; set; }
    }

    /// <summary>GET /profiles/regulatory/test: the JSON schema of a regulatory test request.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class RegulatorySchemaAndStartResponse
    {
        public object Schema { get; set; }
    }

    /// <summary>An inventory preset; Id names it on the reader.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class InventoryRequest
    {
        public string Id { get; set; }

        public ObservableCollection<InventoryAntennaConfiguration> AntennaConfigs { get; set; } =
            new ObservableCollection<InventoryAntennaConfiguration>();

        public ObservableCollection<InventoryStartTrigger> StartTriggers { get; set; }

        public ObservableCollection<InventoryStopTrigger> StopTriggers { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class InventoryAntennaConfiguration
    {
        public int AntennaPort { get; set; }

        public int TransmitPowerCdbm { get; set; }

        public int? EstimatedTagPopulation { get; set; }

        public InventorySearchMode? InventorySearchMode { get; set; }

        public int? InventorySession { get; set; }

        public RfMode? RfMode { get; set; }

        public InventoryFilterConfiguration Filtering { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class InventoryFilterConfiguration
    {
        public ObservableCollection<TagFilter> Filters { get; set; } = new ObservableCollection<TagFilter>();

        public InventoryFilterConfigurationFilterLink? FilterLink { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class TagFilter
    {
        public TagFilterAction Action { get; set; }

        public TagFilterTagMemoryBank TagMemoryBank { get; set; }

        /// <summary>Hexadecimal mask.</summary>
        public string Mask { get; set; }

        public int MaskLength { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class InventoryStartTrigger
    {
        public GpiTransitionEvent GpiTransitionEvent { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class InventoryStopTrigger
    {
        public GpiTransitionEvent GpiTransitionEvent { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class GpiTransitionEvent
    {
        public int Gpi { get; set; }

        public GpiTransitionEventTransition Transition { get; set; }
    }

    /// <summary>POST /profiles/regulatory/test/start.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class RegulatoryTestRequest
    {
        public int AntennaPort { get; set; }

        public int TransmitPowerCdbm { get; set; }

        public RegulatoryTestType TestType { get; set; }

        public int FpgaMode { get; set; }

        public int ChannelFrequencyKHz { get; set; }
    }

    /// <summary>One line of the newline-delimited JSON stream at GET /data/stream.</summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ReaderEvent
    {
        public DateTime Timestamp { get; set; }

        public TagInventoryEvent TagInventoryEvent { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy), ItemNullValueHandling = NullValueHandling.Ignore)]
    public class TagInventoryEvent
    {
        /// <summary>The EPC bytes, base64url without padding.</summary>
        public string Epc { get; set; }

        public int AntennaPort { get; set; }

        public int? PeakRssiCdbm { get; set; }

        /// <summary>Channel frequency in kHz.</summary>
        public int? Frequency { get; set; }
    }
}
