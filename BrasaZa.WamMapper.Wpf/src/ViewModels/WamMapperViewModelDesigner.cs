/*
 * Implements the map view-model contract as plain auto-properties with no behaviour, including an
 * extra UnknownTagsCount.
 */
using BrasaZa.WamMapper.Wpf.Interfaces;
using BrasaZa.WamMapper.Wpf.ViewModels.Interfaces;

namespace BrasaZa.WamMapper.Wpf.ViewModels
{
    public class WamMapperViewModelDesigner : IWamMapperViewModel
    {
        public bool LoadingVisibility { get; set; }

        public int TimeCount { get; set; }

        public IUiComponentManager UiComponentManager { get; set; }

        public int UnknownTagsCount { get; set; }
    }
}
