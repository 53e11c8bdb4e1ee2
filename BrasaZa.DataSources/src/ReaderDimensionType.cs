namespace BrasaZa.DataSources
{
    /// <summary>
    /// Shows how many axes a reader will determine spatial position, and/or orientation for its inventory tags.
    /// </summary>
    public enum ReaderDimensionType
    {
        /// <summary>
        /// Zero means no spatial position is determined.
        /// </summary>
        ZeroDimension,
        OneDimension,
        TwoDimensions,
    }
}
