/*
 * Common surface every reader implementation exposes. UniqueId is what the lifetime manager uses
 * to tell sources apart and to key stored settings, and INotifyPropertyChanged lets views follow
 * changes such as a new Nickname.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BrasaZa.DataSources.Interfaces
{
    /// <summary>
    /// Interface for required features for a data source.
    /// </summary>
    public interface IDataSource : INotifyPropertyChanged
    {
        string Hostname { get; }

        string Nickname { get; set; }

        string DisplayName { get; }

        string DataSourceKind { get; }

        string UniqueId { get; }

        uint ModelNumber { get; }

        List<double> TxPowersInDbm { get; }

        SkuRegion SkuRegion { get; }

        ReaderDimensionType ReaderDimensionType { get; }
    }
}
