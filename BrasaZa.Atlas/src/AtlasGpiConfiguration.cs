/*
 * Reads the GPI port range that the reader's inventory schema allows for start triggers. It makes
 * one GPI control per port in that range, each seeded from the given inventory request. For
 * example, a minimum of 1 and a maximum of 4 gives four controls, ports 1 to 4, and SupportsGpi
 * true. Equal bounds still give one control but SupportsGpi false.
 */
using System.Linq;
using Impinj.Atlas;
using BrasaZa.DataSources.Utilities;
using Newtonsoft.Json.Linq;

namespace BrasaZa.Atlas
{
    public class AtlasGpiConfiguration : IGpiConfiguration
    {
        public AtlasGpiConfiguration(InventoryRequest inventoryRequest,
             InventorySchemaAndPresetsResponse schema)
        {
            ushort minGPI = GetConfigurationProperty<ushort>(schema, "startTriggers", "items", "properties",
                "gpiTransitionEvent", "properties", "gpi", "minimum");
            ushort maxGPI = GetConfigurationProperty<ushort>(schema, "startTriggers", "items", "properties",
                "gpiTransitionEvent", "properties", "gpi", "maximum");
            SupportsGpi = maxGPI > minGPI;

            GpiControls = new System.Collections.ObjectModel.ObservableCollection<IGpiControl>();
            InitializeGpiControls(minGPI, maxGPI, inventoryRequest);
        }

        private void InitializeGpiControls(ushort minGPI, ushort maxGPI, InventoryRequest inventoryRequest)
        {
            for (ushort gpi = minGPI; gpi <= maxGPI; ++gpi)
            {
                var gpiControl = new AtlasGpiControl(gpi, inventoryRequest);
                this.GpiControls.Add(gpiControl);
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<IGpiControl> GpiControls { get; }
        public bool SupportsGpi { get; }

        private static T GetConfigurationProperty<T>(InventorySchemaAndPresetsResponse schema, params string[] path)
        {
            // The schema must be a JObject. The path is walked from its top-level properties, and
            // a key missing anywhere makes the next step index a null token and throw.
            JToken token = (JObject) schema.Schema;
            token = token["properties"];
            token = path.Aggregate(token, (current, index) => current[index]);

            return token.ToObject<T>();
        }
    }
}
