/*
 * Mutable holder pairing a showcase name with an IDataSource; both stay null until set.
 */
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Showcases
{
    public class ShowcaseDataSourceInfo
    {
        public string ShowcaseName { get; set; }

        public IDataSource DataSource { get; set; }
    }
}
