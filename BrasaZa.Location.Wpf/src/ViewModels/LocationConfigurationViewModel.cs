/*
 * Backs the location configuration screen. OnNavigatedTo loads LocationSettings under the showcase
 * name, and the commands edit that object. Save writes it back through the settings manager and
 * Cancel discards edits; both then navigate to "LocationView". One KeepOutAreas instance is shared
 * across calls: the custom floor-plan flow fills it from the stored string and then from the
 * popup's confirmed result, and Save copies it into Settings only when it reports a modification.
 */
using System;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using Prism.Regions;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.Location.Interfaces;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using BrasaZa.Showcases.Wpf;
using BrasaZa.UI.Infrastructure.Interfaces;
using Resources = BrasaZa.Location.Wpf.Properties.Resources;

namespace BrasaZa.Location.Wpf.ViewModels
{
	public class LocationConfigurationViewModel : BindableBase, ILocationConfigurationViewModel, INavigationAware
	{

		#region Fields

		private readonly IRegionManager _regionManager;
		private readonly ISettingsManager _settingsManager;
		private readonly ILocationDataSourceManager _dataSourceManager;
		private readonly IDialogs _dialogs;
		private LocationSettings _settings;

		/// <summary>
		/// Holds keep-out areas being edited between opening the floor-plan popup and Save or
		/// Cancel. It is exposed read-only through KeepOutAreas.
		/// </summary>
		private KeepOutAreas _keepOutAreas= new KeepOutAreas();

		#endregion
				
		public LocationConfigurationViewModel(IRegionManager regionManager, 
											  ISettingsManager settingsManager, 
											  ILocationDataSourceManager dataSourceManager,
											  IDialogs dialogs)
		{
			_regionManager = regionManager;
			_settingsManager = settingsManager;
			_dataSourceManager = dataSourceManager;
			_dialogs = dialogs;

			SaveCommand = new DelegateCommand(Save);
			CancelCommand = new DelegateCommand(Cancel);

			SelectFileCommand = new DelegateCommand(SelectFile);

			ConfigureCustomLayoutPlanView = new DelegateCommand(ShowCustomLayoutPlanView);
			// The view listens to this request to show the custom floor-plan popup; raising it
			// does nothing visible until something is bound to it.
			DisplayLocationCustomFloorPlan = new InteractionRequest<IConfirmation>();
		}

		#region Select X Array File

		public DelegateCommand SelectFileCommand { get; }
		private void SelectFile()
		{
			var fileName = _dialogs.OpenAndGetFilePath(Resources.LocationConfiguration_LocationFileFilter);
			// A null or empty path leaves FloorPlanFile unchanged. The commands assume Settings
			// was already loaded by OnNavigatedTo.
			if (!string.IsNullOrEmpty(fileName)) { Settings.FloorPlanFile = fileName; }
		}

		#endregion

		#region Save Command

		public DelegateCommand SaveCommand { get; set; }
		private void Save()
		{
			// This must run before SaveSettings, or keep-out edits would not be in the saved
			// object. The settings string is replaced only when IsModified is true.
			if (_keepOutAreas.IsModified) { Settings.KeepOutAreas = _keepOutAreas.ReturnStringAndClear(); }

			_settingsManager.SaveSettings(Resources.Location_ShowcaseName, Settings);
			_regionManager.NavigateToShowcase("LocationView");
		}

		#endregion

		#region Cancel

		public DelegateCommand CancelCommand { get; set; }
		private void Cancel()
		{
			// Only the pending keep-out edits are dropped here; Settings is neither saved nor
			// reloaded.
			_keepOutAreas.Clear();
			_regionManager.NavigateToShowcase("LocationView");
		}

		#endregion

		#region Custom Floor Plan Layout

		public DelegateCommand ConfigureCustomLayoutPlanView { get; set; }

		private void ShowCustomLayoutPlanView()
		{
			// The stored string is parsed into the shared instance so that its Areas can seed the
			// popup.
			_keepOutAreas.TryParseKeepOutAreasString(Settings.KeepOutAreas, false);

			CustomFloorPlanData data = new CustomFloorPlanData
			{
				VisibleGridLines = Settings.VisibleGridLines,
				FloorPlanFile = Settings.FloorPlanFile,
				CenterXCm = Settings.FloorPlanXCentimeter,
				CenterYCm = Settings.FloorPlanYCentimeter,
				HeightCm = Settings.FloorPlanHeightCentimeter,
				WidthCm = Settings.FloorPlanWidthCentimeter,
				RotationDegrees = Settings.FloorPlanRotationDegrees,
				KeepOutAreas = _keepOutAreas.Areas
			};

			// The callback runs when the popup closes, and Content carries the same data object
			// back.
			DisplayLocationCustomFloorPlan.Raise(
				new Confirmation {Content = data, Title = Resources.LocationConfiguration_CustomFloorPlanLayout_PopUp_Title },
				confirmation =>
			{
				// An unconfirmed popup leaves Settings untouched, but _keepOutAreas keeps the
				// areas parsed above.
				if (confirmation.Confirmed)
				{
					// The popup must return a CustomFloorPlanData in Content, because the result
					// is dereferenced without a null check.
					CustomFloorPlanData customFloorPlanData = confirmation.Content as CustomFloorPlanData;

					Settings.FloorPlanFile = customFloorPlanData.FloorPlanFile;
					Settings.FloorPlanXCentimeter = customFloorPlanData.CenterXCm;
					Settings.FloorPlanYCentimeter = customFloorPlanData.CenterYCm;
					Settings.FloorPlanHeightCentimeter = customFloorPlanData.HeightCm;
					Settings.FloorPlanWidthCentimeter = customFloorPlanData.WidthCm;
					Settings.FloorPlanRotationDegrees = customFloorPlanData.RotationDegrees;
					Settings.VisibleGridLines = customFloorPlanData.VisibleGridLines;

					// Both flags follow whether any area exists: 0 areas sets both to false, and 3
					// areas sets both to true.
					Settings.IsEnableKeepOutAreas = customFloorPlanData.KeepOutAreas.Count > 0;
					Settings.IsVisibleKeepOutAreas = customFloorPlanData.KeepOutAreas.Count > 0;
					_keepOutAreas.Areas = customFloorPlanData.KeepOutAreas;
				}
			});
		}

		#endregion

		public LocationSettings Settings
		{
			get { return _settings; }
			// SetProperty raises change notification so bound controls refresh once the
			// asynchronous load assigns the settings.
			set { SetProperty(ref _settings, value); }
		}

		public InteractionRequest<IConfirmation> DisplayLocationCustomFloorPlan { get; set; }

		public KeepOutAreas KeepOutAreas
		{
			get { return _keepOutAreas; }
		}

		/// <summary>
		/// Until the await completes, Settings keeps its previous value, which is null on the first
		/// visit.
		/// </summary>
		public async void OnNavigatedTo(NavigationContext navigationContext)
		{
			// Load Settings
			Settings = await _settingsManager.LoadSettings<LocationSettings>(Resources.Location_ShowcaseName);
		}

		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			// Returning true lets the region reuse this instance for every navigation request.
			return true;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
		}
	}
}
