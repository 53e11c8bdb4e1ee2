/*
 * Drives the inventory showcase through a run scenario. On start, it builds the scenario from the
 * loaded settings and subscribes handlers to its start-run, stop-run and finished events, so the
 * scenario decides when base reading starts and stops. Tag reports fill a set of unique EPCs and a
 * counter of new tags. Each session stopwatch tick turns that counter into a tags-per-second rate
 * and publishes the unique count with the elapsed time. Before a start is approved, the GPI
 * auto-start settings of the enabled data sources are checked against the chosen scenario.
 * Settings must be loaded in OnNavigatedTo before a start request or StartAsync reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory.Events;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Inventory.Wpf.Events;
using BrasaZa.Inventory.Wpf.RunScenarios;
using BrasaZa.Inventory.Wpf.RunScenarios.Interfaces;
using BrasaZa.Inventory.Wpf.Properties;
using BrasaZa.Inventory.Wpf.Models;
using BrasaZa.Showcases.Events;
using BrasaZa.Showcases.Interfaces;
using BrasaZa.Showcases.Wpf;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.UI.Infrastructure.Interfaces;
using Prism.Events;
using Prism.Regions;
using BrasaZa.DataSources;
using BrasaZa.Inventory.Wpf.ViewModels.Interfaces;

namespace BrasaZa.Inventory.Wpf.ViewModels
{
	public class InventoryViewModel : BaseShowcaseViewModel<IInventoryDataSourceManager, IInventoryDataSource, InventoryTagReport>, IInventoryViewModel
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly IRegionManager _regionManager;
		private readonly ISettingsManager _settingsManager;
		private readonly ITagLogManager _tagLogManager;
		private readonly IInventoryDataSourceManager _inventoryDataSourceManager;
		private readonly IDataSourceRunScenarioConfigurator _dataSourceRunScenarioConfigurator;
		private readonly ISessionStopwatch _sessionStopWatch;

		/// <summary>
		/// Read directly by CheckAutoStartConfig, so it must be loaded before a start request
		/// arrives.
		/// </summary>
		private InventorySettings _settings;
		/// <summary>
		/// Counts every tag report since the last rate calculation, repeats included, unlike
		/// UniqueTagEpcs.
		/// </summary>
		private int _newTags;
		/// <summary>
		/// Elapsed session time at the last rate calculation. It is reset to zero on start and on
		/// GPI auto-start, together with the restarted stopwatch.
		/// </summary>
		private TimeSpan _lastSeen = TimeSpan.Zero;
		private double _tagRate;

		/// <summary>
		/// The set drops repeated EPCs, so its Count is the unique tag count published on each
		/// tick.
		/// </summary>
		public ObservableHashSet<Epc> UniqueTagEpcs { get; } = new ObservableHashSet<Epc>();

		public InventoryViewModel(IInventoryDataSourceManager dataSourceManager, IEventAggregator eventAggregator,
								  IRegionManager regionManager, IDispatcherWrapper dispatcherWrapper, ISettingsManager settingsManager,
								  ISessionStopwatch sessionStopwatch, ITagLogManager tagLogManager,
								  IDataSourceRunScenarioConfigurator dataSourceRunScenarioConfigurator)
			: base(dataSourceManager, eventAggregator, regionManager, dispatcherWrapper, tagLogManager)
		{
			_eventAggregator = eventAggregator;
			_regionManager = regionManager;
			_settingsManager = settingsManager;
			_tagLogManager = tagLogManager;
			_inventoryDataSourceManager = dataSourceManager;
			_sessionStopWatch = sessionStopwatch;
			// Every tick recalculates the rate when due and publishes the unique count.
			sessionStopwatch.TimeElapsed += SessionStopwatchOnTimeElapsed;
			_dataSourceRunScenarioConfigurator = dataSourceRunScenarioConfigurator;
			// Start requests reach every subscriber, but ShowcaseStartRequested answers only when
			// this is the active showcase.
			_eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Subscribe(ShowcaseStartRequested);
		}

		/// <summary>
		/// The unique-tag update is published on every tick, even when CalculateTagRate returns
		/// early.
		/// </summary>
		private void SessionStopwatchOnTimeElapsed(object sender, TimeElapsedEventArgs e)
		{
			CalculateTagRate(e.ElapsedTime);
			_eventAggregator.GetEvent<UniqueTagEvent>().Publish(new UniqueTagUpdate {UniqueTagCount = UniqueTagEpcs.Count, ElapsedTime = e.ElapsedTime});
		}

		/// <summary>
		/// Rate is the new tag count divided by the seconds since the last calculation. For
		/// example, with _lastSeen at 2 s, elapsed at 3.5 s and 30 new tags, the rate is 30 / 1.5 =
		/// 20 tags/s, _lastSeen becomes 3.5 s and the counter restarts at zero.
		/// </summary>
		private void CalculateTagRate(TimeSpan elapsedTime)
		{
			// Tags keep accumulating until at least one second has passed, which also keeps
			// deltaTime from being zero in the division.
			if (elapsedTime - _lastSeen < TimeSpan.FromSeconds(1))
			{
				// At most once per second
				return;
			}

			var deltaTime = elapsedTime - _lastSeen;
			_lastSeen = elapsedTime;

			TagRate = _newTags / deltaTime.TotalSeconds;
			_newTags = 0;
		}

		/// <summary>
		/// Exactly one of three events is published: denied with the message, approved with a
		/// warning, or plainly approved.
		/// </summary>
		private void ShowcaseStartRequested()
		{
			if (_isActiveShowcase)
			{
				var (isOkToStart, warning) = CheckAutoStartConfig();

				if (!isOkToStart)
				{
					_eventAggregator.GetEvent<ShowcaseStartDeniedEvent>().Publish(warning);
					return;
				}

				if (!string.IsNullOrEmpty(warning))
				{
					_eventAggregator.GetEvent<ShowcaseStartApprovedEventWithWarning>().Publish(warning);
					return;
				}
				
				//No warnings, inform app we are starting
				_eventAggregator.GetEvent<ShowcaseStartApprovedEvent>().Publish();
			}
		}
		
		/// <summary>
		/// True when any enabled data source has at least one GPI control with start enabled; false
		/// for an empty list.
		/// </summary>
		private bool CheckForGpiAutoStarts(List<IInventoryDataSource> enabled)
		{
			return enabled.Any(ds => ds.InventoryConfiguration.GpiConfiguration.GpiControls.Any(gpi => gpi.StartIsEnabled));
		}

		/// <summary>
		/// Check config to determine if the selected scenario can auto start
		/// </summary>
		private (bool isOk, string warning) CheckAutoStartConfig()
		{
			// An empty warning here means plain approval in ShowcaseStartRequested.
			var result = (true, string.Empty);

			var enabled = _inventoryDataSourceManager.EnabledDataSources;
			var anyAutoStarts = CheckForGpiAutoStarts(enabled);

			//If not a gpiTriggered scenario, then just ok, but warn if autostart is enabled.
			if (_settings.RunScenarioType != InventoryRunScenario.GPI_Triggered)
			{
				if (!anyAutoStarts)
				{
					return result;
				}
				// A non-GPI scenario may still start, but the non-empty warning leads to the
				// approved-with-warning event.
				return (true, Resources.Inventory_GpiWarning_AutostartIsEnabled);
			}

			//Need only one enabled reader for this scenario
			if (enabled.Count != 1)
			{
				// Checked before auto-start, so two enabled readers are denied with the count
				// message even if both have auto-start on.
				return (false, Resources.Inventory_GpiError_WrongCount);
			}

			//Autostart must be enabled for this scenario
			if (!anyAutoStarts)
			{
				return (false, Resources.Inventory_GpiError_NoAutoStart);
			}

			return result;
		}

		/// <summary>
		/// Handlers are subscribed before StartScenario, so a start-run event raised from inside
		/// StartScenario is still caught. Temporary configurations are prepared before the scenario
		/// starts, ahead of any start-run handler updating them.
		/// </summary>
		protected override async Task StartAsync()
		{
			InitializeAbstractRunScenario();
			// For continuous and timed scenarios both casts are null, and no temporary
			// configuration is prepared.
			var marginTestRunScenario = AbstractRunScenario as MarginTestRunScenario;
			var gpiTriggeredRunScenario = AbstractRunScenario as GPITriggeredRunScenario;

			// Declared first, as null, so the finished handler's lambda can name all three
			// variables and unsubscribe them.
			EventHandler startRunHandler = null;
			EventHandler stopRunHandler = null;
			EventHandler finishedHandler = null;

			// As an async EventHandler, the scenario's Invoke returns at the first incomplete
			// await rather than after base reading starts. Each run refreshes the log headers,
			// applies the margin test's current power to the temporary configurations and the log,
			// and opens a logger stamped with the current time.
			startRunHandler = async (sender, args) =>
				{
					_tagLogManager.UpdateConfigurationHeader(_inventoryDataSourceManager.GetConfigurationHeader());
					_tagLogManager.UpdateFieldHeader(_inventoryDataSourceManager.GetFieldHeader());

					if (marginTestRunScenario != null)
					{
						_dataSourceRunScenarioConfigurator.UpdateTemporaryConfigurations(c => c.TxPower = marginTestRunScenario.CurrentPower);
						_tagLogManager.UpdatePower(marginTestRunScenario.CurrentPower);
					}
					await _tagLogManager.GetConfiguredLogger(DateTime.Now);
					await base.StartAsync();
				};
			// Pauses reading between runs but keeps all handlers subscribed, so the scenario can
			// raise start-run again.
			stopRunHandler = async (sender, args) =>
				{
					await base.StopAsync();
					InventoryReportData.RaisePauseEvent();
				};
			// Detaches all three handlers from this scenario instance, since the next StartAsync
			// creates a new one. It then stops and pauses, removes the temporary configuration for
			// margin tests only, and reports the stop as finished.
			finishedHandler = async (sender, args) =>
				{
					AbstractRunScenario.StartRunEvent -= startRunHandler;
					AbstractRunScenario.StopRunEvent -= stopRunHandler;
					AbstractRunScenario.FinishedEvent -= finishedHandler;
					await base.StopAsync();
					InventoryReportData.RaisePauseEvent();
					if (marginTestRunScenario != null)
					{
						await _dataSourceRunScenarioConfigurator.RemoveTemporaryConfiguration();
					}
					_eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Publish();
				};

			AbstractRunScenario.StartRunEvent += startRunHandler;
			AbstractRunScenario.StopRunEvent += stopRunHandler;
			AbstractRunScenario.FinishedEvent += finishedHandler;

			if (marginTestRunScenario != null)
			{
				await _dataSourceRunScenarioConfigurator.PrepareTemporaryConfigurations();
				_dataSourceRunScenarioConfigurator.UpdateTemporaryConfigurations(c => c.TxPower = marginTestRunScenario.CurrentPower);
			}
			else if (gpiTriggeredRunScenario != null)
			{
				await _dataSourceRunScenarioConfigurator.PrepareTemporaryConfigurations();
			}

			// Clears the rate state and unique set so the new session counts from zero. It then
			// publishes an update built with no values set.
			_lastSeen = TimeSpan.Zero;
			_newTags = 0;
			TagRate = 0;

			UniqueTagEpcs.Clear();
			_eventAggregator.GetEvent<UniqueTagEvent>().Publish(new UniqueTagUpdate());

			AbstractRunScenario.StartScenario();

			// Published as soon as StartScenario returns.
			_eventAggregator.GetEvent<ShowcaseStartFinishedEvent>().Publish();
		}

		/// <summary>
		/// Only asks the scenario to stop; base stopping happens in the stop-run or finished
		/// handler when the scenario raises one.
		/// </summary>
		protected override Task StopAsync()
		{
			AbstractRunScenario.StopScenario();

			return Task.CompletedTask;
		}

		/// <summary>
		/// Timed and margin-test scenarios copy their timing and power fields from Settings; an
		/// unlisted type falls back to continuous.
		/// </summary>
		private void InitializeAbstractRunScenario()
		{
			switch (Settings.RunScenarioType)
			{
				case InventoryRunScenario.Continuous:
					AbstractRunScenario = new ContinuousRunScenario();
					break;
				case InventoryRunScenario.Timed:
					AbstractRunScenario = new TimedTestRunScenario()
					{
						OnTimeDurationSeconds = Settings.OnTime,
						OffTimeDurationSeconds = Settings.OffTime,
						PlayBeep = Settings.BeepOnStart,
						StartDelaySeconds = Settings.StartDelay,
						TotalRuns = Settings.TotalRuns
					};
					break;
				case InventoryRunScenario.MarginTest:
					AbstractRunScenario = new MarginTestRunScenario()
					{
						OnTimeDurationSeconds = Settings.OnTime,
						OffTimeDurationSeconds = Settings.OffTime,
						PlayBeep = Settings.BeepOnStart,
						StartDelaySeconds = Settings.StartDelay,
						StartPower = Settings.StartPower,
						EndPower = Settings.EndPower,
						PowerStep = Settings.PowerStep
					};
					break;
				case InventoryRunScenario.GPI_Triggered:
					AbstractRunScenario = new GPITriggeredRunScenario();
					break;
				default:
					// default to continuous
					AbstractRunScenario = new ContinuousRunScenario();
					break;
			}
		}

		protected override string ShowcaseName => Resources.Inventory_ShowcaseName;

		/// <summary>
		/// Replaced on every StartAsync by InitializeAbstractRunScenario.
		/// </summary>
		public AbstractRunScenario AbstractRunScenario { get; set; }

		public InventorySettings Settings
		{
			get => _settings;
			set => SetProperty(ref _settings, value);
		}

		/// <summary>
		/// Settings stays at its previous value, null at first, until LoadSettings completes; the
		/// list or table view is then chosen from it.
		/// </summary>
		public override async void OnNavigatedTo(NavigationContext navigationContext)
		{
			base.OnNavigatedTo(navigationContext);

			Settings = await _settingsManager.LoadSettings<InventorySettings>(Resources.Inventory_ShowcaseName);

			_regionManager.RequestNavigate("UniqueTagPlotRegion", "UniqueTagPlotView");

			var inventoryView = (Settings.SelectedInventoryView == InventoryViewType.ListView ? "InventoryListView" : "InventoryTableView");
			_regionManager.RequestNavigate("InventoryDataContentRegion", inventoryView);
		}

		public override bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		/// <summary>
		/// A GPI auto-stop asks the scenario to stop without awaiting. An auto-start restarts the
		/// session stopwatch and resets the rate counters, so the rate is measured from the
		/// trigger; UniqueTagEpcs is kept.
		/// </summary>
		protected override void ReaderEventReceived(ReaderEvent readerEvent)
		{
			//On Gpi autostart or stop
			if (readerEvent is GpiChangedReaderEvent gpiChanged)
			{
				if (gpiChanged.IsAutoStop)
				{
					StopAsync();
				}
				else if (gpiChanged.IsAutoStart)
				{
					_sessionStopWatch.Stop();
					_lastSeen = TimeSpan.Zero;
					_newTags = 0;
					_sessionStopWatch.Start();
				}
			}
		}

		/// <summary>
		/// Every report is forwarded and counted for the rate; the set ignores an EPC it already
		/// holds.
		/// </summary>
		protected override void TagReceivedReport(InventoryTagReport tagReport)
		{
			_eventAggregator.GetEvent<InventoryTagReportEvent>().Publish(tagReport);
			UniqueTagEpcs.Add(tagReport.Epc);
			_newTags++;
		}

		public double TagRate
		{
			get => _tagRate;
			set => SetProperty(ref _tagRate, value);
		}
	}
}
