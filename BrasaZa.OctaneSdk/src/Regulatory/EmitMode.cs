namespace BrasaZa.OctaneSdk.Regulatory
{
    /// <summary>
    /// What the reader transmits during a regulatory test: nothing, a continuous wave or modulated data.
    /// </summary>
    public enum EmitMode
    {
        None,
        Cw,
        Psk
    }
}
