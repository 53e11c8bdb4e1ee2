/*
 * Regulatory region of a reader, with Unknown as zero and therefore the default. The Description
 * attributes hold display text for each known region.
 */
namespace BrasaZa.DataSources
{
    using System.ComponentModel;

    public enum SkuRegion
    {
        Unknown = 0,
        [Description("FCC")]
        Fcc,

        [Description("ETSI EU1")]
        Eu1,

        [Description("ETSI EU2")]
        Eu2,

        [Description("JP2")]
        Jp2,

        [Description("GX1")]
        Gx1,

        [Description("GX2")]
        Gx2,

        [Description("GX3")]
        Gx3
    }
}
