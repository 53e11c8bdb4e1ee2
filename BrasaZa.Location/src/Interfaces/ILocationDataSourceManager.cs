/*
 * Manager contract for location sources and their tag reports, adding a diagnostics event
 * forwarded from the sources.
 */
using System;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Location.Interfaces
{
    public interface ILocationDataSourceManager : IDataSourceManager<ILocationDataSource, LocationTagReport>,
        IDataSourceManager
    {
        event EventHandler<LocationDiagnosticsReport> DiagnosticsReport;
    }
}
