// Stand-in for the lab service client's fixtures (Impinj.LabManager, which no registry serves): a checked-out reader,
// the machine beside it and its tag emulator, as the functional tests (BrasaZa.FunctionalTests) use them. The pool hands out none; the tag
// emulator connection refuses.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TagEmulator.Connection.Types;

namespace Impinj.LabManager
{
    public interface ILlamaFixture
    {
        IImpinjReader Reader { get; }
        LlamaBeaglebone Beaglebone { get; }

        /// <summary>How the device ("reader") is powered: "poe" or "outlet".</summary>
        string GetPowerSource(string device);
    }

    public interface IImpinjReader
    {
        string Hostname { get; }
        string Model { get; }
        string SerialNumber { get; }
        bool AtlasEnabled { get; }

        void DisableAntennaHub();
    }

    /// <summary>The machine beside a lab reader that drives its tag emulator.</summary>
    public class LlamaBeaglebone
    {
        public LlamaTagEmulator TagEmulator { get; } = new LlamaTagEmulator();
    }

    public class LlamaTagEmulator
    {
        private const string Refusal = "The tag emulator refuses the connection: there is no emulator here.";

        public Task ConnectAsync(TagTypes tagType) => Task.FromException(new InvalidOperationException(Refusal));

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task WriteEpcAsync(ICollection<ushort> epc, int antennaId, int isoOffset) => Task.FromException(new InvalidOperationException(Refusal));
    }
}
