/*
 * Switches one reader GPO port through IOctaneReader and remembers the last value requested.
 */
using BrasaZa.DataSources.Utilities;
using BrasaZa.OctaneSdk.Interfaces;

namespace BrasaZa.OctaneSdk
{
    public class OctaneGpoControl : IGpoControl
    {
        private readonly IOctaneReader _octaneReader;
        public OctaneGpoControl(IOctaneReader octaneReader, int port)
        {
            _octaneReader = octaneReader;
            Port = port;
        }

        public void Toggle(bool enable)
        {
            _octaneReader.SetGpo(Port, enable);
            // Set only after SetGpo returns, so a throwing call leaves State at its old value.
            State = enable;
        }

        public bool State { get; private set; }

        public int Port { get; }
    }
}
