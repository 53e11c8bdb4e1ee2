/*
 * Map view-model contract: loading-overlay flag, elapsed run seconds and the component manager.
 */
using BrasaZa.Inventory;
using BrasaZa.WamMapper.Wpf.Interfaces;

namespace BrasaZa.WamMapper.Wpf.ViewModels.Interfaces
{
    public interface IWamMapperViewModel
    {
        bool LoadingVisibility { get; set; }

        int TimeCount { get; set; }

        IUiComponentManager UiComponentManager { get; set; }
    }
}
