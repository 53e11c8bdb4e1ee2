namespace BrasaZa.OctaneSdk.Regulatory
{
    /// <summary>
    /// The polarised port of an antenna that transmits during a regulatory test, on readers that have two per antenna.
    /// </summary>
    public enum Polarity
    {
        Horizontal,
        Vertical
    }
}
