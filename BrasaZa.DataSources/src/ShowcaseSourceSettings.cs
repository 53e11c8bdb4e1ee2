namespace BrasaZa.DataSources
{
    using BrasaZa.DataSources;

    /// <summary>
    /// Settings for each data source showcase (inventory, direction, location)
    /// </summary>
    public class ShowcaseSourceSettings
    {
        /// <summary>
        /// New showcases start on the profile named "Default".
        /// </summary>
        public string LastSelectedProfile { get; set; } = "Default";

        /// <summary>
        /// Showcases start enabled until the user turns them off.
        /// </summary>
        public bool IsUserEnabled { get; set; } = true;
    }
}
