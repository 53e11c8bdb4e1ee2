/*
 * Contract the view models drive. After a map loads they call ValidateTagTypes and then
 * RefreshMap. CleanGrid runs at each run start, ProcessReport runs for every tag report, and
 * ComputeHeatMap runs on each timer tick.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrasaZa.Inventory;
using BrasaZa.WamMapper.Wpf.Enums;

namespace BrasaZa.WamMapper.Wpf.Interfaces
{
    public interface IUiComponentManager
    {


        int UnknownTagsCount { get; set; }

        ColorScheme ColorSchemeState { get; set; }

        HeatMapScheme HeatMapSchemeState { get; set; }

        ObservableCollection<UIComponentCollection> AllComponents { get; set; }

        bool ValidTagTypeSelection { get; set; }

        Task ValidateTagTypes();

        void RefreshMap();

        void ProcessReport(InventoryTagReport inventoryTagReport);

        void CleanGrid();

        void ComputeHeatMap();
    }
}
