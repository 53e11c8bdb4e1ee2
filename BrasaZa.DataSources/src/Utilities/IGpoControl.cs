namespace BrasaZa.DataSources.Utilities
{
    /// <summary>
    /// One output port.
    /// </summary>
    public interface IGpoControl
    {
        int Port { get; }

        bool State { get; }

        void Toggle(bool enable);
    }
}
