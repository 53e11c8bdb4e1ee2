/*
 * Typed manager for one kind of data source and tag report. It extends the untyped
 * IDataSourceManager with the source collections, starting and stopping of reading, header strings
 * and an event carrying reports of type TTagReport.
 */
namespace BrasaZa.DataSources.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    public interface IDataSourceManager<TDataSource, TTagReport>
        : IDataSourceManager
        where TDataSource : IDataSource
        where TTagReport : TagReport

    {
        ObservableCollection<TDataSource> DataSources { get; }

        List<TDataSource> EnabledDataSources { get; }

        bool IsRunning { get; }

        Task StartAsync();

        Task StopAsync();

        string GetFieldHeader();

        string GetConfigurationHeader();

        event EventHandler<TTagReport> TagReport;
    }
}
