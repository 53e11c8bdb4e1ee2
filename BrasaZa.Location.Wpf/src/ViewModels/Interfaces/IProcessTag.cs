using System.Collections.Concurrent;
using System.Numerics;
using System.Windows;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Impinj.Location.Algorithms;
using Impinj.Location.Algorithms.Interfaces;

namespace BrasaZa.Location.Wpf.ViewModels.Interfaces
{
    public interface IProcessTag
    {
        /// <summary>
        /// Gets Total No. of tags.
        /// </summary>
        int TotalNoOfTags { get; }

        /// <summary>
        /// Method to search for computed point on floor plan and get the corresponding Reported location.
        /// </summary>
        void GetEpcReportedLocation(string epc, IReader reader, ref int locationXCm, ref int locationYCm);

        /// <summary>
        /// Method to search for computed point on floor plan and get the corresponding Computed location.
        /// </summary>
        void GetEpcComputedLocation(string epc, ref int locationXCm, ref int locationYCm);

        /// <summary>
        /// Areas in which computed positions are treated as keep-out on the floor plan.
        /// </summary>
        KeepOutAreas KeepOutAreas { get; }

        /// <summary>
        /// The axis bounds set the plotted range; the two series collections receive point and
        /// heat-map output.
        /// </summary>
        void Init(double minX, double maxX, double minY, double maxY, FreeformPointLineSeriesCollection seriesCollection
            , IntensityGridSeriesCollection heatSeriesCollection);

        /// <summary>
        /// Settings must be applied before tag reports are processed; the interval bounds how often
        /// reader updates are expected.
        /// </summary>
        void Start(LocationSettings settings, double minReaderUpdateIntervalSecs);

        void OnSettingsChanged(LocationSettings settings);

        /// <summary>
        /// Queues a tag report and signals the processing side to handle it.
        /// </summary>
        void ReceiveTagReportAndSignal(LocationTagReport tagReport);

        /// <summary>
        /// Takes the reader as object because the caller passes chart annotation tags.
        /// </summary>
        string GetReaderDiagnosticsInfo(object readerObj);

        void Stop();
        /// <summary>
        /// Called after an axis range change so plotted points match the new bounds.
        /// </summary>
        void OnRangeChanged();
    }
}
