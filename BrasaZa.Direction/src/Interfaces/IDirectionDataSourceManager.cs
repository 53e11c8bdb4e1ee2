using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Direction.Interfaces
{
    /// <summary>
    ///     Direction specific interface for <see cref="IDataSourceManager{TDataSource,TTagReport}" />
    /// </summary>
    public interface IDirectionDataSourceManager : IDataSourceManager<IDirectionDataSource, DirectionTagReport>
    {
        /// <summary>
        ///     Reference to the currently selected data source
        /// </summary>
        IDirectionDataSource EnabledDataSource { get; }
    }
}
