/*
 * Wraps one reader Settings object for generic inventory configuration. TxPower writes straight
 * into the antenna settings, and the GPI configuration is built once over the same object.
 */
using Impinj.OctaneSdk;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Inventory.Interfaces;

namespace BrasaZa.OctaneSdk {
    public class OctaneSdkInventoryDataSourceConfiguration : IInventoryDataSourceConfiguration
    {
        private readonly Settings _settings;

        public OctaneSdkInventoryDataSourceConfiguration(Settings settings)
        {
            _settings = settings;
            GpiConfiguration = new OctaneSdkGpiConfiguration(_settings);
        }

        public double TxPower { set => _settings.Antennas.TxPowerInDbm = value; }

        public IGpiConfiguration GpiConfiguration { get; }
    }
}
