/*
 * Edits the inventory settings. On navigation it computes the transmit powers that all enabled
 * readers share and a list of power steps, then loads the saved settings and clamps their power
 * range to what the readers support. When the GPI-triggered scenario is chosen, Save first checks
 * the GPI requirements, then stores the settings, requests a showcase start and returns to the
 * inventory view; other scenarios skip the check and the start request. Cancel returns without
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Inventory.Wpf.Properties;
using BrasaZa.Inventory.Wpf.RunScenarios;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;
using BrasaZa.Showcases.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using BrasaZa.Showcases.Wpf;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
    public class InventoryConfigurationViewModel : BindableBase, IInventoryConfigurationViewModel, INavigationAware
    {
        private const int NUM_POWER_STEPS = 20;

        private readonly IRegionManager _regionManager;
        private readonly ISettingsManager _settingsManager;
        private readonly IInventoryDataSourceManager _dataSourceManager;
        /// <summary>
        /// Loaded asynchronously in OnNavigatedTo and edited through bindings; Save writes this
        /// same object back.
        /// </summary>
        private InventorySettings _settings;
        private readonly IDialogs _dialogs;
        private readonly IEventAggregator _eventAggregator;

        private List<double> _powerList;
        private List<double> _powerStepList;

        public InventoryConfigurationViewModel(IRegionManager regionManager,
            ISettingsManager settingsManager,
            IInventoryDataSourceManager dataSourceManager, IDialogs dialogs, IEventAggregator eventAggregator)
        {
            _regionManager = regionManager;
            _settingsManager = settingsManager;
            _dataSourceManager = dataSourceManager;
            _dialogs = dialogs;
            _eventAggregator = eventAggregator;

            // Neither command is given a can-execute check, so Save and Cancel are always enabled.
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
        }

        /// <summary>
        /// Computes the valid power values as defined by reader capabilities. Different rfid cards may have
        /// different capabilities, so the power list is the intersection of all enabled devices' powers.
        /// </summary>
        private List<double> GeneratePowerList(List<IInventoryDataSource> enabledDataSources)
        {
            var sets = new List<List<double>>();
            foreach (var dataSource in enabledDataSources)
            {
                sets.Add(dataSource.TxPowersInDbm);
            }

            // With no enabled readers there is nothing to intersect, and First would throw on an
            // empty list.
            if (sets.Count == 0)
                return new List<double>();

            // Seeds a set from the first reader's powers and intersects it with each other
            // reader's, e.g. {10, 20, 30} and {20, 30, 40} give {20, 30}; a single reader yields
            // its own list with duplicates removed.
            var powers = sets.Skip(1).Aggregate(
                new HashSet<double>(sets.First()),
                (h, e) =>
                {
                    h.IntersectWith(e);
                    return h;
                });
            return powers.ToList();
        }

        private List<double> GeneratePowerStepList(List<IInventoryDataSource> enabledDataSources)
        {
            var minPowerSteps = enabledDataSources.Select(eds => eds.MinPowerStepDbm).ToList();
            var powerStepList = new List<double>();

            if (minPowerSteps.Count > 0)
            {
                // Offers the first twenty multiples of the largest minimum step among the readers,
                // e.g. minimum steps 0.25 and 0.5 give 0.5, 1.0, … 10.0; with no enabled readers
                // the list stays empty.
                powerStepList.AddRange(Enumerable.Range(0, NUM_POWER_STEPS).Select(index =>
                    ((1 + index) * minPowerSteps.Max())));
            }

            return powerStepList;
        }

        private bool CanSave()
        {

            return true;
        }

        public DelegateCommand SaveCommand { get; set; }
        private void Save()
        {
            // A failed check has already shown its error, so returning here leaves the settings
            // unsaved and the view in place.
            var gpiSelected = _settings.RunScenarioType == InventoryRunScenario.GPI_Triggered;
            if (gpiSelected && !CheckGPISettingsValid())
                return;

            _settingsManager.SaveSettings(Resources.Inventory_ShowcaseName, Settings);
            if (gpiSelected)
            {
                _eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Publish();
            }
            _regionManager.NavigateToShowcase("InventoryView");
        }

        public DelegateCommand CancelCommand { get; set; }
        private void Cancel()
        {

            _regionManager.NavigateToShowcase("InventoryView");
        }

        public InventorySettings Settings
        {
            get => _settings;
            set => SetProperty(ref _settings, value);
        }

        public List<double> PowerList
        {
            get { return _powerList; }
            set { SetProperty(ref _powerList, value); }
        }

        public List<double> PowerStepList
        {
            get { return _powerStepList; }
            set { SetProperty(ref _powerStepList, value); }
        }

        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            PowerList = GeneratePowerList(_dataSourceManager.EnabledDataSources);
            PowerStepList = GeneratePowerStepList(_dataSourceManager.EnabledDataSources);
            // The await hands control back to the navigation caller, so the clamp below runs only
            // after loading completes.
            Settings = await _settingsManager.LoadSettings<InventorySettings>(Resources.Inventory_ShowcaseName);

            if (PowerList.Count > 0)
            {
                // Both powers at zero count as unset. That case, or an end above the highest
                // shared power, moves the range to the top: a highest shared power of 31.5 and a
                // saved end of 33 give end 31.5 and start 30.5. With no shared powers, the saved
                // values are kept.
                if ((Settings.StartPower == 0 && Settings.EndPower == 0) ||
                    Settings.EndPower > PowerList.Max())
                {
                    Settings.EndPower = PowerList.Max();
                    Settings.StartPower = Settings.EndPower - 1;
                }
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Requires exactly one enabled reader, GPI support on that reader, and at least one GPI
        /// control with start enabled. Each failure shows its own error dialog and returns false,
        /// so only the first failing rule is reported.
        /// </summary>
        public bool CheckGPISettingsValid()
        {
            if (!_dataSourceManager.HasEnabledDataSources || _dataSourceManager.EnabledDataSources.Count != 1)
            {
                // The message includes how many readers are currently enabled.
                _dialogs.ShowOkError(Resources.Inventory_GpiError_WrongCount + " " +
                                     $" {_dataSourceManager.EnabledDataSources.Count} {Resources.Inventory_GpiError_SelectedText}");
                return false;
            }

            var eds = _dataSourceManager.EnabledDataSources[0];
            if (!eds.InventoryConfiguration.GpiConfiguration.SupportsGpi)
            {
                _dialogs.ShowOkError(Resources.Inventory_GpiError_NoGPIDs);
                return false;
            }

            if (!eds.InventoryConfiguration.GpiConfiguration.GpiControls.Any((g) => g.StartIsEnabled))
            {
                _dialogs.ShowOkError($"{eds.Hostname}" + ": " + Resources.Inventory_GpiError_NoAutoStart);
                return false;
            }
            return true;
        }
    }
}
