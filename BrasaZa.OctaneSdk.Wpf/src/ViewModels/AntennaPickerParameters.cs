/*
 * Carries the data source and its reader settings configuration, which the antenna picker reads
 * from an interaction notification's content.
 */
namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    using BrasaZa.Configuration;
    using BrasaZa.DataSources.Interfaces;
    using Impinj.OctaneSdk;
    using Settings = Impinj.OctaneSdk.Settings;

    public class AntennaPickerParameters
    {
        public IDataSource DataSource { get; set; }

        public DataSourceConfig<Settings> DataSourceConfig { get; set; }
    }
}
