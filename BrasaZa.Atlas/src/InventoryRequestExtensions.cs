/*
 * Deep-copies an inventory request by a JSON round trip, so the copy shares no objects with the
 * source.
 */
using Impinj.Atlas;
using Newtonsoft.Json;

namespace BrasaZa.Atlas
{
    public static class InventoryRequestExtensions
    {
        public static InventoryRequest Clone(this InventoryRequest inventoryRequest)
        {
            return JsonConvert.DeserializeObject<InventoryRequest>(inventoryRequest.ToJson());
        }
    }
}
