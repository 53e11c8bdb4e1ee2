/*
 * Declares what a heat map component offers its caller. Init takes the plot range, the shared EPC
 * location dictionary, the intensity grid collection and the UI begin and end update actions.
 * Start takes persistence, radius and intensity, and the interface also covers range and settings
 * changes, reset and a processing flag.
 */
using System;
using System.Collections.Concurrent;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;

namespace BrasaZa.Location.Wpf.ViewModels.Interfaces
{
    public interface IHeatmap
    {
        /// <summary>
        /// Returns heat map process status
        /// </summary>
        bool IsHeatmapProcessing { get; }

        void Init(double minX, double maxX, double minY, double maxY, ConcurrentDictionary<string, LocationEPCInfo> _locationEpcDictionary
            , IntensityGridSeriesCollection heatSeriesCollection, Action UIBeginUpdate, Action UIEndUpdate);

        void SetRange(double minX, double maxX, double minY, double maxY);
        void Start(uint persistance, double radius, byte intensity);
        void UpdateUI(bool isRunning);
        void ResetHeatmap();
        void WaitForStop();
        void OnSettingsChanged(LocationSettings settings);

        event Action UnregisterCompositionTargetRendering;
    }
}
