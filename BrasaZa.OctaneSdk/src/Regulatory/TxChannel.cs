namespace BrasaZa.OctaneSdk.Regulatory
{
    /// <summary>
    /// One transmit channel of the reader's region: its 1-based index and its frequency.
    /// </summary>
    public class TxChannel
    {
        public TxChannel(int index, double frequencyMhz)
        {
            Index = index;
            FrequencyMhz = frequencyMhz;
        }

        public int Index { get; }

        public double FrequencyMhz { get; }
    }
}
