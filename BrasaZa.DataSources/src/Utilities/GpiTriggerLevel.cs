namespace BrasaZa.DataSources.Utilities
{
    /// <summary>
    /// The input level that triggers a start or stop: Low is a low-to-high transition, High a
    /// high-to-low one, Both either.
    /// </summary>
    public enum GpiTriggerLevel
    {
        Low,
        High,
        Both
    }
}
