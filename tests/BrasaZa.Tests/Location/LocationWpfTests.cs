using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.Location.Interfaces;
using BrasaZa.Location.Wpf;
using BrasaZa.Location.Wpf.Events;
using BrasaZa.Location.Wpf.Services;
using BrasaZa.Location.Wpf.ViewModels;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using BrasaZa.Tests.Configuration;
using BrasaZa.UI.Infrastructure.Interfaces;
using MahApps.Metro.Controls.Dialogs;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using Prism.Unity;
using Unity;
using Unity.Lifetime;
using BrasaZa.Tests.DataSources;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;

namespace BrasaZa.Tests.Location
{
    public class LocationWpfTests : IDisposable
    {
        private class Page
        {
        }

        /// <summary>The user picks the given floor-plan file.</summary>
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();

        public void Dispose() => _paths.Dispose();

        /// <summary>
        /// The location settings page as the host's Configure button reaches it, in a program whose settings are
        /// those of the test folder.
        /// </summary>
        private (LocationConfigurationViewModel, RegionManager) OpenSettingsPage()
        {
            var container = CreateContainer(_paths);
            var regions = new RegionManager(container);
            container.RegisterInstance<IRegionManager>(regions);
            container.RegisterInstance<IDialogs>(new TestDialogs { FilePath = "/plans/hall.png" });
            regions.Regions.Add(new SingleActiveRegion { Name = "ContentRegion" });
            regions.Regions.Add(new SingleActiveRegion { Name = "ShowcaseGuestRegion" });
            container.RegisterTypeForNavigation<LocationConfigurationViewModel>("LocationConfigurationView");
            container.RegisterTypeForNavigation<Page>("ShowcaseHostView");
            container.RegisterTypeForNavigation<Page>("LocationView");
            regions.RequestNavigate("ContentRegion", "LocationConfigurationView");
            var page = Assert.IsType<LocationConfigurationViewModel>(regions.Regions["ContentRegion"].ActiveViews.Single());
            Assert.True(SpinWait.SpinUntil(() => page.Settings != null, TimeSpan.FromSeconds(5)));
            return (page, regions);
        }

        /// <summary>
        /// Display settings, a floor plan file and the keep-out area drawn in the floor-plan pop-up are saved under
        /// the showcase's name, the page goes back to the showcase, and the next visit reads them back, the area
        /// handed to the pop-up again.
        /// </summary>
        [Fact]
        public void DisplaySettingsAndKeepOutAreasAreSavedAndReadBack()
        {
            var (page, regions) = OpenSettingsPage();
            page.Settings.SelectedPointDisplay = PointDisplayType.HeatMap;
            page.Settings.RadiusCentimeter = 80;
            page.SelectFileCommand.Execute();
            page.DisplayLocationCustomFloorPlan.Raised += (sender, e) =>
            {
                // As the pop-up answers OK: the plan moved and one keep-out area drawn.
                var plan = (CustomFloorPlanData)e.Context.Content;
                plan.CenterXCm = 150;
                plan.KeepOutAreas = new List<GraphicsRegion> { new GraphicsRegion(-50, 50, 50, -50) };
                ((IConfirmation)e.Context).Confirmed = true;
                e.Callback();
            };
            page.ConfigureCustomLayoutPlanView.Execute();
            page.SaveCommand.Execute();
            Assert.IsType<Page>(regions.Regions["ContentRegion"].ActiveViews.Single());
            Assert.IsType<Page>(regions.Regions["ShowcaseGuestRegion"].ActiveViews.Single());

            var (again, _) = OpenSettingsPage();
            var saved = again.Settings;
            Assert.Equal((PointDisplayType.HeatMap, 80u, "/plans/hall.png", 150.0, true, true),
                (saved.SelectedPointDisplay, saved.RadiusCentimeter, saved.FloorPlanFile, saved.FloorPlanXCentimeter,
                 saved.IsEnableKeepOutAreas, saved.IsVisibleKeepOutAreas));
            List<GraphicsRegion> areas = null;
            again.DisplayLocationCustomFloorPlan.Raised += (sender, e) => areas = ((CustomFloorPlanData)e.Context.Content).KeepOutAreas;
            again.ConfigureCustomLayoutPlanView.Execute();
            var area = Assert.Single(areas);
            Assert.Equal((-50.0, 50.0, 50.0, -50.0), (area.X1, area.Y1, area.X2, area.Y2));
        }

        /// <summary>
        /// On a Swedish machine (decimal comma, Unicode minus) a keep-out area with a fraction is saved and read back
        /// whole, and a line saved before in that culture's numbers is still read.
        /// </summary>
        [Fact]
        public void KeepOutAreasAreReadBackInACultureWithADecimalComma()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
            try
            {
                var text = new KeepOutAreas { Areas = new List<GraphicsRegion> { new GraphicsRegion(-50.5, 50, 50, -50) } }.ToString();
                var areas = new KeepOutAreas();
                areas.Load(text + "\u221250,50,50,\u221250\n");
                Assert.Equal(new[] { (-50.5, 50.0, 50.0, -50.0), (-50.0, 50.0, 50.0, -50.0) },
                    areas.Areas.Select(a => (a.X1, a.Y1, a.X2, a.Y2)));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// What the tag processing counts per list of tags of interest reaches the summary view: the first tag of a
        /// list counts one, each tag added or gone moves the count, never below zero, and a stray tag only gives the
        /// total; the view's choices of shown lists reach the processing.
        /// </summary>
        [Fact]
        public void TheTagsOfInterestSummaryViewHearsWhatTheProcessingCounts()
        {
            var container = _paths.CreateContainer();
            // As LocationModule registers the summary service for both of its sides.
            container.RegisterType<TOIFileSummaryService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITOIFileSummaryProcess, TOIFileSummaryService>();
            container.RegisterType<ITOIFileSummaryView, TOIFileSummaryService>();
            var processing = container.Resolve<ITOIFileSummaryProcess>();
            var view = container.Resolve<ITOIFileSummaryView>();
            var heard = new List<(TOISummaryInfoEventType, string, int, int)>();
            view.TOIFileSummaryChanged += e => heard.Add((e.EventType, e.TOIFileName, e.TotalNoOfTagsReadFromTOIFile, e.TotalNoOfTagsRead));

            processing.ResetTagsReadFromFiles();
            processing.SetFileInfoSummary("Pallets", true, 1);
            processing.SetFileInfoSummary("Pallets", true, 2);
            processing.SetFileInfoSummary("Pallets", false, 1);
            processing.SetFileInfoSummary("Pallets", false, 0);
            processing.SetFileInfoSummary("Pallets", false, 0);
            processing.TotalNoOfTagsRead = 1;
            Assert.Equal(new[]
            {
                (TOISummaryInfoEventType.FileSummaryInfo, "Pallets", 1, 1), (TOISummaryInfoEventType.FileSummaryInfo, "Pallets", 2, 2),
                (TOISummaryInfoEventType.FileSummaryInfo, "Pallets", 1, 1), (TOISummaryInfoEventType.FileSummaryInfo, "Pallets", 0, 0),
                (TOISummaryInfoEventType.OnlyTotalTagsRead, "", 0, 1)
            }, heard);

            Assert.True(view.SetTOIFileActiveStatus("Pallets", false));
            Assert.False(view.SetTOIFileActiveStatus("Cartons", false));
            view.IsStrayTagsActive = false;
            Assert.Equal((false, false), (processing.GetTOIFileActiveStatus("Pallets"), processing.IsStrayTagsActive));
            processing.ResetTagsReadFromFiles();
            Assert.True(processing.IsStrayTagsActive);
            Assert.Throws<KeyNotFoundException>(() => processing.GetTOIFileActiveStatus("Pallets"));
        }
    }
}
