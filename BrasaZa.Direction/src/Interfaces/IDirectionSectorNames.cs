namespace BrasaZa.Direction.Interfaces
{
    /// <summary>
    /// Provides reader aligned implementations for direction zones
    /// </summary>

    public interface IDirectionSectorNames
    {
        /// <summary>
        /// Display names for the zones on each side of the read area, set per reader.
        /// </summary>
        string Left { get; set; }
        string Right { get; set; }
        string Top { get; set; }
        string Bottom { get; set; }
    }
}
