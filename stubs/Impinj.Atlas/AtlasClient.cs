// Stand-in for the reader REST client library: the client BrasaZa.Atlas calls, doing real HTTP and JSON calls
// against a reader's web interface (base URL http://<host>:<port>/api/v0). An error status throws
// AtlasException<ErrorResponse> when the body is an error response, else AtlasException.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Impinj.Atlas
{
    public interface IAtlasClient
    {
        Task<ReaderStatus> StatusAsync();
        Task<SystemInfo> SystemAsync();
        Task ControlStopAsync();
        Task<ObservableCollection<ResourceLink>> ProfilesAsync();
        Task<InventorySchemaAndPresetsResponse> ProfilesInventoryAsync();
        Task<ObservableCollection<ResourceDescription>> ProfilesInventoryPresetsGetAsync();
        Task<InventoryRequest> ProfilesInventoryPresetsGetAsync(string presetId);
        Task ProfilesInventoryPresetsPostAsync(InventoryRequest inventoryRequest);
        Task ProfilesInventoryPresetsPutAsync(string presetId, InventoryRequest inventoryRequest);
        Task ProfilesInventoryPresetsDeleteAsync(string presetId);
        Task<ObservableCollection<ResourceLink>> ProfilesInventoryPresetsStartAsync(string presetId);
        Task<RegulatorySchemaAndStartResponse> ProfilesRegulatoryTestAsync();
        Task ProfilesRegulatoryTestStartAsync(RegulatoryTestRequest regulatoryTestRequest);
    }

    public class AtlasClient : IAtlasClient
    {
        private readonly HttpClient _httpClient = new HttpClient();
        private readonly string _baseUrl;

        public AtlasClient(string baseUrl)
        {
            _baseUrl = baseUrl.TrimEnd('/');
        }

        public Task<ReaderStatus> StatusAsync() => SendAsync<ReaderStatus>(HttpMethod.Get, "status");

        public Task<SystemInfo> SystemAsync() => SendAsync<SystemInfo>(HttpMethod.Get, "system");

        public Task ControlStopAsync() => SendAsync<object>(HttpMethod.Post, "control/stop");

        public Task<ObservableCollection<ResourceLink>> ProfilesAsync() =>
            SendAsync<ObservableCollection<ResourceLink>>(HttpMethod.Get, "profiles");

        public Task<InventorySchemaAndPresetsResponse> ProfilesInventoryAsync() =>
            SendAsync<InventorySchemaAndPresetsResponse>(HttpMethod.Get, "profiles/inventory");

        public Task<ObservableCollection<ResourceDescription>> ProfilesInventoryPresetsGetAsync() =>
            SendAsync<ObservableCollection<ResourceDescription>>(HttpMethod.Get, "profiles/inventory/presets");

        public Task<InventoryRequest> ProfilesInventoryPresetsGetAsync(string presetId) =>
            SendAsync<InventoryRequest>(HttpMethod.Get, PresetPath(presetId));

        public Task ProfilesInventoryPresetsPostAsync(InventoryRequest inventoryRequest) =>
            SendAsync<object>(HttpMethod.Post, "profiles/inventory/presets", inventoryRequest);

        public Task ProfilesInventoryPresetsPutAsync(string presetId, InventoryRequest inventoryRequest) =>
            SendAsync<object>(HttpMethod.Put, PresetPath(presetId), inventoryRequest);

        public Task ProfilesInventoryPresetsDeleteAsync(string presetId) =>
            SendAsync<object>(HttpMethod.Delete, PresetPath(presetId));

        public Task<ObservableCollection<ResourceLink>> ProfilesInventoryPresetsStartAsync(string presetId) =>
            SendAsync<ObservableCollection<ResourceLink>>(HttpMethod.Post, PresetPath(presetId) + "/start");

        public Task<RegulatorySchemaAndStartResponse> ProfilesRegulatoryTestAsync() =>
            SendAsync<RegulatorySchemaAndStartResponse>(HttpMethod.Get, "profiles/regulatory/test");

        public Task ProfilesRegulatoryTestStartAsync(RegulatoryTestRequest regulatoryTestRequest) =>
            SendAsync<object>(HttpMethod.Post, "profiles/regulatory/test/start", regulatoryTestRequest);

        private static string PresetPath(string presetId)
        {
            return "profiles/inventory/presets/" + Uri.EscapeDataString(presetId);
        }

        private async Task<T> SendAsync<T>(HttpMethod method, string path, object body = null)
        {
            using (var request = new HttpRequestMessage(method, _baseUrl + "/" + path))
            {
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                }

                using (HttpResponseMessage response = await _httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        throw CreateException(response, content);
                    }

                    return string.IsNullOrWhiteSpace(content) ? default(T) : JsonConvert.DeserializeObject<T>(content);
                }
            }
        }

        private static AtlasException CreateException(HttpResponseMessage response, string content)
        {
            var statusCode = (int)response.StatusCode;
            var headers = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => h.Value);
            var message = $"The reader answered {statusCode} ({response.ReasonPhrase}).";

            ErrorResponse error = null;
            try
            {
                error = JsonConvert.DeserializeObject<ErrorResponse>(content);
            }
            catch (JsonException)
            {
            }

            if (error?.Message == null)
            {
                return new AtlasException(message, statusCode, content, headers, null);
            }

            return new AtlasException<ErrorResponse>(message + " " + error.Message, statusCode, content, headers, error, null);
        }
    }
}
