/*
 * Keeps a live plot of unique tag count against elapsed seconds, with an x axis that slides over a
 * 10-second window. It listens for unique-tag updates and for start and stop actions. Start clears
 * the chart and locks the plot controls; stop unlocks them. Both subscriptions deliver on the UI
 * thread and pass only when the loaded settings enable the plot.
 */
using System;
using System.Collections.ObjectModel;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.Inventory.Events;
using BrasaZa.Inventory.Wpf.Events;
using BrasaZa.Inventory.Wpf.Models;
using BrasaZa.Inventory.Wpf.Properties;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using OxyPlot;
using BrasaZa.Infrastructure;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
	public class UniqueTagPlotViewModel : BindableBase, INavigationAware, IUniqueTagPlotViewModel
	{
		private readonly ISettingsManager _settingsManager;
		//Width in seconds of the visible time window of the plot
		private const double TimeSpanWindow = 10.0;

		private InventorySettings _settings;
		private ObservableCollection<DataPoint> _dataPoints;
		private bool _enablePlotControls;
		private double _minimumX;
		private double _maximumX;
		private double _maximumY;

		public UniqueTagPlotViewModel(IEventAggregator eventAggregator, ISettingsManager settingsManager)
		{
			_settingsManager = settingsManager;
			// The filters read _settings, which is set only in OnNavigatedTo; an event arriving
			// before that is passed over.
			eventAggregator.GetEvent<UniqueTagEvent>().Subscribe(UniqueTagUpdate, ThreadOption.UIThread, false, tagEvent => _settings?.EnableUniqueTagPlot == true);
			// Any action other than Start or Stop that passes the filter makes
			// HandleInventoryAction throw.
			eventAggregator.GetEvent<InventoryActionEvent>().Subscribe(HandleInventoryAction, ThreadOption.UIThread, false, action => _settings?.EnableUniqueTagPlot == true);

			DataPoints = new ObservableCollection<DataPoint>();

			ResetChart();
		}

		private void HandleInventoryAction(DataSourceAction action)
		{
			switch (action)
			{
				case DataSourceAction.Start:
					EnablePlotControls = false;
					ResetChart();
					break;
				case DataSourceAction.Stop:
					EnablePlotControls = true;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(action), action, null);
			}
		}

		/// <summary>
		/// Below 5 tags the y axis tops out at 10, since the window constant is reused; from 5 tags
		/// on it is twice the count. For example, at 14 s with 8 tags, MaximumY is 16 and x spans 4
		/// to 14. At 6 s, x spans 0 to 10.
		/// </summary>
		private void UniqueTagUpdate(UniqueTagUpdate uniqueTagUpdate)
		{
			var timeInSeconds = uniqueTagUpdate.ElapsedTime.TotalSeconds;
			var tagCount = uniqueTagUpdate.UniqueTagCount;

			MaximumY = tagCount < 5 ? TimeSpanWindow : tagCount * 2;
			double minX, maxX;
			if (timeInSeconds < TimeSpanWindow)
			{
				minX = 0;
				maxX = TimeSpanWindow;
			}
			else
			{
				minX = timeInSeconds - TimeSpanWindow;
				maxX = timeInSeconds;
			}
			MinimumX = minX;
			MaximumX = maxX;

			// Points are never removed here, only scrolled out of the x range, until ResetChart
			// clears them on the next start.
			DataPoints.Add(new DataPoint(timeInSeconds, uniqueTagUpdate.UniqueTagCount));
		}

		public bool EnablePlotControls
		{
			get => _enablePlotControls;
			set => SetProperty(ref _enablePlotControls, value);
		}

		public double MinimumX
		{
			get => _minimumX;
			set => SetProperty(ref _minimumX, value);
		}

		public double MaximumX
		{
			get => _maximumX;
			set => SetProperty(ref _maximumX, value);
		}

		public double MaximumY
		{
			get => _maximumY;
			set => SetProperty(ref _maximumY, value);
		}

		public ObservableCollection<DataPoint> DataPoints
		{
			get => _dataPoints;
			set => SetProperty(ref _dataPoints, value);
		}

		/// <summary>
		/// Restores the initial axes, 0 to 10 on x and 0 to 2 on y, and empties the series.
		/// </summary>
		private void ResetChart()
		{
			//reset plot area
			MaximumX = TimeSpanWindow;
			MaximumY = 2;
			MinimumX = 0;
			
			DataPoints.Clear();
		}

		/// <summary>
		/// As an async void method, both event filters keep rejecting updates until this load
		/// completes.
		/// </summary>
		public async void OnNavigatedTo(NavigationContext navigationContext)
		{
			_settings = await _settingsManager.LoadSettings<InventorySettings>(Resources.Inventory_ShowcaseName);
		}

		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext) { }
	}
}
