/*
 * Adds one extension method that maps an LLRP Impinj regulatory region value to a coarser
 * SkuRegion group through a single switch. The method keeps no state and needs no particular call
 * order.
 */
using BrasaZa.DataSources;
using BrasaZa.OctaneSdk.Interfaces;
using Org.LLRP.LTK.LLRPV1.Impinj;

namespace BrasaZa.OctaneSdk
{
    /// <summary>
    /// Because the method is static and takes its argument with this, callers can write
    /// region.ToSkuRegion() on any ENUM_ImpinjRegulatoryRegion value.
    /// </summary>
    public static class OctaneExtensions
    {
        /// <summary>
        /// Groups the many regulatory regions into the coarser SKU regions. Any region not listed,
        /// including values added to the enum later, maps to SkuRegion.Unknown.
        /// </summary>
        public static SkuRegion ToSkuRegion(this ENUM_ImpinjRegulatoryRegion impinjRegulatoryRegion)
        {
            // Every case ends in a return, and stacked labels share one result. To move a region
            // to another group, move its label under that group's return.
            switch (impinjRegulatoryRegion)
            {
                case ENUM_ImpinjRegulatoryRegion.FCC_Part_15_247:
                    return SkuRegion.Fcc;

                // Several non-EU regions, India and Morocco, also map to Eu1.
                case ENUM_ImpinjRegulatoryRegion.ETSI_EN_300_220:
                case ENUM_ImpinjRegulatoryRegion.ETSI_EN_302_208_With_LBT:
                case ENUM_ImpinjRegulatoryRegion.ETSI_EN_302_208_v1_2_1:
                case ENUM_ImpinjRegulatoryRegion.India_865_867_MHz:
                case ENUM_ImpinjRegulatoryRegion.Morocco:
                case ENUM_ImpinjRegulatoryRegion.ETSI_EN_302_208_v3_1_1:
                    return SkuRegion.Eu1;

                // Eu2 and Jp2 each come from a single region, unlike the grouped cases around
                // them.
                case ENUM_ImpinjRegulatoryRegion.ETSI_915_921_MHz:
                    return SkuRegion.Eu2;

                case ENUM_ImpinjRegulatoryRegion.Japan_916_921_MHz_Without_LBT:
                    return SkuRegion.Jp2;

                // Gx1 takes the largest group. For example, Brazil_902_907_and_915_928_MHz returns
                // SkuRegion.Gx1.
                case ENUM_ImpinjRegulatoryRegion.Hong_Kong_920_925_MHz:
                case ENUM_ImpinjRegulatoryRegion.Taiwan_922_928_MHz:
                case ENUM_ImpinjRegulatoryRegion.Malaysia_919_923_MHz:
                case ENUM_ImpinjRegulatoryRegion.Brazil_902_907_and_915_928_MHz:
                case ENUM_ImpinjRegulatoryRegion.Thailand_920_925_MHz:
                case ENUM_ImpinjRegulatoryRegion.Singapore_920_925_MHz:
                case ENUM_ImpinjRegulatoryRegion.Uruguay_916_928_MHz:
                case ENUM_ImpinjRegulatoryRegion.Vietnam_918_923_MHz:
                case ENUM_ImpinjRegulatoryRegion.Israel_915_917_MHz:
                case ENUM_ImpinjRegulatoryRegion.Philippines_918_920_MHz:
                case ENUM_ImpinjRegulatoryRegion.Canada_Post:
                case ENUM_ImpinjRegulatoryRegion.Indonesia_923_925_MHz:
                case ENUM_ImpinjRegulatoryRegion.New_Zealand_921p5_928_MHz:
                case ENUM_ImpinjRegulatoryRegion.Latin_America_902_928_MHz:
                case ENUM_ImpinjRegulatoryRegion.Peru_916_928_MHz:
                case ENUM_ImpinjRegulatoryRegion.Bangladesh_925_927_MHz:
                case ENUM_ImpinjRegulatoryRegion.Paraguay_918_928_MHz:
                    return SkuRegion.Gx1;

                // Korea and South Africa map to Gx2 alongside China.
                case ENUM_ImpinjRegulatoryRegion.Korea_910_914_MHz:
                case ENUM_ImpinjRegulatoryRegion.China_920_925_MHz:
                case ENUM_ImpinjRegulatoryRegion.South_Africa_915_919_MHz:
                    return SkuRegion.Gx2;

                // Australia is the only region that maps to Gx3.
                case ENUM_ImpinjRegulatoryRegion.Australia_920_926_MHz:
                    return SkuRegion.Gx3;

                // An integer cast to the enum that matches no named member also lands here. The
                // method never throws, so a caller that needs a known region has to test for
                // Unknown.
                default:
                    return SkuRegion.Unknown;
            }
        }
    }
}
