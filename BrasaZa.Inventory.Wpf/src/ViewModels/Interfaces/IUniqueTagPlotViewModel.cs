using System.Collections.ObjectModel;
using OxyPlot;

namespace BrasaZa.Inventory.Wpf.ViewModels.Interfaces
{
    /// <summary>
    /// Describes the properties required by the unique tag plot view model.
    /// </summary>
    public interface IUniqueTagPlotViewModel
    {
        /// <summary>
        /// Gets or sets the minimum x coordinate of the chart.
        /// </summary>
        double MinimumX { get; set; }

        /// <summary>
        /// Gets or sets a maximum x coordinate of the chart.
        /// </summary>
        double MaximumX { get; set; }

        /// <summary>
        /// Gets or sets a maximum y coordinate of the chart.
        /// </summary>
        double MaximumY { get; set; }

        /// <summary>
        /// Gets or sets a collection of the data points.
        /// </summary>
        ObservableCollection<DataPoint> DataPoints { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable the controls of the plot.
        /// </summary>
        bool EnablePlotControls { get; set; }
    }
}
