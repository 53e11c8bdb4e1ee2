using BrasaZa.Infrastructure;

namespace BrasaZa.DataSources.Interfaces
{
    /// <summary>
    /// Interface for required features for data common to many types of data sources.
    /// </summary>
    public interface IData
    {
        /// <summary>
        /// Common tag identifier shared by data types.
        /// </summary>
        Epc Epc { get; }
    }
}
