// Stand-in for the lab service client (Impinj.LabManager, which no registry serves) that checks out lab readers with
// their tag emulators for the functional tests (BrasaZa.FunctionalTests). There is no lab here: the pool checks out no reader and calls no
// host. The service address it is given (or the environment variable BRASAZA_LAB_SERVICE_URL, when set) is only named
// in its answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Impinj.LabManager
{
    public class LlamaFixturePool
    {
        private readonly Uri _serviceUri;
        private readonly string _poolName;

        public LlamaFixturePool(Uri serviceUri, string poolName)
        {
            var url = Environment.GetEnvironmentVariable("BRASAZA_LAB_SERVICE_URL");
            _serviceUri = string.IsNullOrEmpty(url) ? serviceUri : new Uri(url);
            _poolName = poolName;
        }

        /// <summary>The fixtures checked out so far: none.</summary>
        public IEnumerable<ILlamaFixture> Fixtures => Enumerable.Empty<ILlamaFixture>();

        public LlamaFixtureRequest GetFixture(LlamaFixtureConfig config) =>
            new LlamaFixtureRequest($"No {config.Model} reader can be checked out from the pool \"{_poolName}\" at {_serviceUri}: there is no lab service here.");

        public void ClearActiveFixtures()
        {
        }

        public Task ReleaseAllAtlasReadersAsync(bool reset) => Task.CompletedTask;

        public Task ReleaseAllFixturesAsync(bool reset) => Task.CompletedTask;
    }

    /// <summary>A checkout request; sending it is refused.</summary>
    public class LlamaFixtureRequest
    {
        private readonly string _refusal;

        internal LlamaFixtureRequest(string refusal)
        {
            _refusal = refusal;
        }

        public LlamaFixtureRequest WithFirmwarePath(string firmwarePath) => this;

        public LlamaFixtureRequest RetryFor(TimeSpan retryFor) => this;

        public Task<ILlamaFixture> SendRequestAsync() => Task.FromException<ILlamaFixture>(new InvalidOperationException(_refusal));
    }

    public class LlamaFixtureConfig
    {
        public string Model { get; set; }
        public string Region { get; set; }
        public string PowerSource { get; set; }
        public bool AtlasEnabled { get; set; }
        public string NetworkType { get; set; }
        public List<string> ConnectedDevices { get; set; }
        public bool AntennaHubEnabled { get; set; }
    }
}
