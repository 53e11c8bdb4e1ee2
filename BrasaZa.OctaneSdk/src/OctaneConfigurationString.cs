/*
 * OctaneConfigurationString carries a profile as one string, the form the profile stores work
 * with. The helpers turn reader Settings plus a host name into one-line key=value headers, joined
 * by commas, that describe an inventory, direction or location setup for tag logs. Each helper
 * only reads the Settings and builds text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Impinj.OctaneSdk;

namespace BrasaZa.OctaneSdk
{
    public class OctaneConfigurationString
    {
        public string ConfigurationString { get; set; }

        public OctaneConfigurationString()
        {

        }
    }

    public static class OctaneConfigurationStringHelpers
    {
        /// <summary>
        /// Store some header information about the configuration to be provided with tag data for inventory.
        /// </summary>
        internal static string GetCommaSeparatedInventoryConfigurationHeader(string hostname, Settings settings, List<double> txPowersInDbm)
        {
            var powerStringBuilder = new StringBuilder();
            var allAntennasHaveSamePower = true;
            var powerString = string.Empty;
            double txPower;
            // When every antenna, enabled or not, has MaxTxPower set, the per-antenna comparison
            // is skipped and the header uses the single PowerInDbm form; Max throws if
            // txPowersInDbm is empty.
            if (settings.Antennas.AntennaConfigs.All(ac => ac.MaxTxPower)) { txPower = txPowersInDbm.Max(); }
            else
            {
                // First throws InvalidOperationException when no antenna is enabled. Powers within
                // 0.001 dBm count as equal, so 30 and 30.0005 match while 30 and 29.75 do not.
                txPower = settings.Antennas.AntennaConfigs.First(ac => ac.IsEnabled).TxPowerInDbm;
                if (!settings.Antennas.AntennaConfigs.Where(a => a.IsEnabled).All(a => Math.Abs(a.TxPowerInDbm - txPower) < 0.001))
                {
                    allAntennasHaveSamePower = false;
                }
            }

            if (!allAntennasHaveSamePower)
            {
                var power = new StringBuilder();

                // Enabled ports 1 at 30 and 2 at 27.5 give "1=>30,2=>27.5," with a trailing comma;
                // invariant formatting keeps '.' as the decimal point.
                foreach (var ac in settings.Antennas.AntennaConfigs.Where(a => a.IsEnabled))
                {
                    //Just in case that SDK "logicals" switch its first port to be the second port, we'll report accurate Antenna+Power Assignments - Tags return the value of the second port instead of the first in cases that we've observed.
                    power.Append(FormattableString.Invariant($"{ac.PortNumber}=>{ac.TxPowerInDbm},"));
                }

                powerString = power.ToString();
            }


            powerStringBuilder.Append("ReaderName=" + hostname + ", ");
            // Port numbers of enabled antennas in configuration order, for example
            // "AntennaIDs=1,2, ".
            powerStringBuilder.Append("AntennaIDs=" + string.Join(",", settings.Antennas.AntennaConfigs.Where(a => a.IsEnabled).Select(a => a.PortNumber)) + ", ");
            // These interpolated values use the current culture, unlike the invariant-formatted
            // powers.
            powerStringBuilder.Append($"InventoryMode={settings.SearchMode}, ");
            powerStringBuilder.Append($"ModeIndex={settings.RfMode}, ");
            powerStringBuilder.Append($"Population={settings.TagPopulationEstimate}, ");
            // A header reads like "ReaderName=r1, AntennaIDs=1,2, InventoryMode=...,
            // ModeIndex=..., Population=..., PowerInDbm=30, Session=..."; with mixed powers the
            // power part becomes "PowersInDbm=1=>30,2=>27.5, ". Only Session ends without a
            // separator.
            if (allAntennasHaveSamePower)
            {
                // PowerInDbm takes the first enabled antenna's value, formatted with the invariant
                // culture so the decimal point is '.' on any locale.
                powerStringBuilder.Append("PowerInDbm=" + settings.Antennas.AntennaConfigs.First(ac => ac.IsEnabled).TxPowerInDbm.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", ");
            }
            else
            {
                powerStringBuilder.Append("PowersInDbm=" + powerString + " ");
            }

            powerStringBuilder.Append($"Session={settings.Session}");

            return powerStringBuilder.ToString();
        }

        /// <summary>
        /// Creates header information about the direction configuration to be provided to tag log.
        /// </summary>
        internal static string GetCommaSeparatedDirectionConfigurationHeader(string hostname, Settings settings)
        {
            var profileString = new StringBuilder();
            profileString.Append("ReaderName=" + hostname + ", ");
            // Sector IDs are joined with commas inside the field, so a consumer cannot split the
            // header on commas alone, for example "EnabledSectors=2,3, ".
            profileString.Append("EnabledSectors=" + string.Join(",", settings.SpatialConfig.Direction.EnabledSectorIDs) + ", ");
            profileString.Append($"DirectionMode={settings.SpatialConfig.Direction.Mode}, ");
            profileString.Append($"TagAgeInterval={settings.SpatialConfig.Direction.TagAgeIntervalSeconds}, ");
            profileString.Append($"TagUpdateInterval={settings.SpatialConfig.Direction.UpdateIntervalSeconds}, ");
            profileString.Append($"Population={settings.SpatialConfig.Direction.TagPopulationLimit}, ");
            profileString.Append($"FieldOfView={settings.SpatialConfig.Direction.FieldOfView}");
            return profileString.ToString();
        }

        /// <summary>
        /// Creates header information about the location configuration to be provided to tag log.
        /// </summary>
        internal static string GetCommaSeparatedLocationConfigurationHeader(string hostname, Settings settings)
        {
            var profileString = new StringBuilder();
            profileString.Append("ReaderName=" + hostname + ", ");
            profileString.Append("RFMode=" + string.Join(",", settings.RfMode) + ", ");
            profileString.Append($"Session={settings.Session}, ");
            // Only TxPowerInDbm is formatted invariantly here; the other numeric fields follow the
            // current culture.
            profileString.Append(FormattableString.Invariant($"TxPowerInDbm={settings.SpatialConfig.Location.TxPowerInDbm}, "));
            profileString.Append($"Gen2FilteringMode={settings.Filters.Mode}, ");
            profileString.Append($"EntryReportEnabled={settings.SpatialConfig.Location.EntryReportEnabled}, ");
            profileString.Append($"UpdateReportEnabled={settings.SpatialConfig.Location.UpdateReportEnabled}, ");
            profileString.Append($"ExitReportEnabled={settings.SpatialConfig.Location.ExitReportEnabled}, ");
            profileString.Append($"ComputeWindowSeconds={settings.SpatialConfig.Location.ComputeWindowSeconds}, ");
            profileString.Append($"TagAgeIntervalSeconds={settings.SpatialConfig.Location.TagAgeIntervalSeconds}, ");
            profileString.Append($"UpdateIntervalSeconds={settings.SpatialConfig.Location.UpdateIntervalSeconds}, ");
            profileString.Append($"HeightCm={settings.SpatialConfig.Placement.HeightCm}, ");
            profileString.Append($"FacilityXLocationCm={settings.SpatialConfig.Placement.FacilityXLocationCm}, ");
            profileString.Append($"FacilityYLocationCm={settings.SpatialConfig.Placement.FacilityYLocationCm}, ");
            profileString.Append($"OrientationDegrees={settings.SpatialConfig.Placement.OrientationDegrees}");
            return profileString.ToString();
        }
    }
}
