/*
 * Menu entry carrying a data source, named after the source's DisplayName and typed as DataSource
 * navigation.
 */
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Services
{
    public class DataSourceMenuNavigation :
        MenuNavigation
    {
        private IDataSource _dataSource;

        public DataSourceMenuNavigation(
            IDataSource dataSource,
            string navigationTarget)
            : base(dataSource.DisplayName, navigationTarget, NavigationType.DataSource)
        {
            _dataSource = dataSource;
        }

        public IDataSource DataSource
        {
            get { return _dataSource; }
            set
            {
                // Leaves DisplayName as it was, since the base copied it at construction.
                _dataSource = value;
            }
        }
    }
}
