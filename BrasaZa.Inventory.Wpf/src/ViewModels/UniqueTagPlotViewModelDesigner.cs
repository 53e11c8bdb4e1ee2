/*
 * Implements the plot interface with plain auto-properties that raise no change notifications. It
 * starts on fixed axes of 0 to 10 on x and up to 1 on y, with an empty point list and plot
 * controls off.
 */
using System.Collections.ObjectModel;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;
using OxyPlot;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
	public class UniqueTagPlotViewModelDesigner : IUniqueTagPlotViewModel
	{
		public UniqueTagPlotViewModelDesigner()
		{
			MinimumX = 0;
			MaximumX = 10;
			MaximumY = 1;
			DataPoints = new ObservableCollection<DataPoint>();
		}

		public double MinimumX { get; set; }

		public double MaximumX { get; set; }

		public double MaximumY { get; set; }

		public ObservableCollection<DataPoint> DataPoints { get; set; }
		public bool EnablePlotControls { get; set; }
	}
}
