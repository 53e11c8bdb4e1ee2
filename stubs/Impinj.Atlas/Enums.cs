// Stand-in for the reader REST client library: the enums BrasaZa.Atlas and BrasaZa.Atlas.Wpf use. Each is written to JSON as
// its camelCase name (e.g. RfMode.DenseReaderM4 is "denseReaderM4"), the same strings the device's
// schemas list, so JToken.ToObject<List<RfMode>>() reads a schema's "enum" array.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Impinj.Atlas
{
    [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
    public enum InventorySearchMode
    {
        SingleTarget,
        DualTarget,
        SingleTargetWithTagFocus,
        SingleTargetBtoA,
        DualTargetSelectBtoA
    }

    [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
    public enum RfMode
    {
        MaxThroughput,
        Hybrid,
        DenseReaderM4,
        DenseReaderM8,
        MaxMiller,
        DenseReaderM4Two,
        AutoSetDenseReader,
        AutoSetDenseReaderDeepScan,
        AutoSetStaticFast,
        AutoSetStaticDRM
    }

    [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
    public enum TagFilterTagMemoryBank
    {
        Epc,
        Tid,
        User
    }

    [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
    public enum TagFilterAction
    {
        Include,
        Exclude
    }

    [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
    public enum InventoryFilterConfigurationFilterLink
    {
        And,
        Or
    }

    [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
    public enum GpiTransitionEventTransition
    {
        HighToLow,
        LowToHigh
    }

    [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
    public enum RegulatoryTestType
    {
        CarrierWave,
        RandomData,
        EtsiBurst
    }
}
