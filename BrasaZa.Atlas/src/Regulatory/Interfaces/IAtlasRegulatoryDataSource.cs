using BrasaZa.Atlas.Interfaces;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Atlas.Regulatory.Interfaces
{
    /// <summary>
    /// A reader that runs regulatory tests: the regulatory members of one reader, as a data source.
    /// </summary>
    public interface IAtlasRegulatoryDataSource : IDataSource, IAtlasRegulatory
    {
    }
}
