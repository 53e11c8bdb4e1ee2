/*
 * Data source object for a reader that could not be reached, keeping only its hostname, nickname
 * and unique id so it can stay in the source list and later be retried.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Properties;

namespace BrasaZa.DataSources
{
    /// <summary>
    /// Placeholder for a data source that could not be reached.
    /// </summary>
    public class UnreachableDataSource : IUnreachableDataSource
    {
        public UnreachableDataSource(string hostname, string nickname = null, string uniqueId = null)
        {
            Hostname = hostname;
            Nickname = nickname;
            UniqueId = uniqueId;
        }

        public string Hostname { get; }

        public string Nickname { get; set; }

        /// <summary>
        /// Falls back to Hostname when Nickname is null or empty; for example, nickname "" with
        /// hostname reader-1 displays reader-1.
        /// </summary>
        public string DisplayName => !string.IsNullOrEmpty(Nickname) ? Nickname : Hostname;

        /// <summary>
        /// Fixed resource text rather than a factory kind, which is why retries read the kind from
        /// stored settings.
        /// </summary>
        public string DataSourceKind => Resources.UnreachableDataSource_DataSourceKind;

        public string UniqueId { get; }

        /// <summary>
        /// Hardware details need a connection, so this member and the two below throw
        /// NotSupportedException when read.
        /// </summary>
        public uint ModelNumber => throw new System.NotSupportedException();

        public List<double> TxPowersInDbm => throw new System.NotSupportedException();

        public SkuRegion SkuRegion => SkuRegion.Unknown;

        public ReaderDimensionType ReaderDimensionType => throw new System.NotSupportedException();

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
