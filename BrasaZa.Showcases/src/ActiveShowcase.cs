using System;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Showcases
{
    /// <summary>
    /// Class to contain the active showcase and it's data source feed
    /// </summary>
    public class ActiveShowcase
    {
        /// <summary>
        /// Name of currently active showcase
        /// </summary>
        public string ShowcaseName { get; set; }

        /// <summary>
        /// Manager for the showcase's data source feed; null until a subscriber or publisher
        /// assigns it, since nothing sets it here.
        /// </summary>
        public IDataSourceManager DataSourceManager { get; set; }

        /// <summary>
        /// Type of the data source feed
        /// </summary>
        public Type DataSourceFeedType { get; set; }
    }
}
