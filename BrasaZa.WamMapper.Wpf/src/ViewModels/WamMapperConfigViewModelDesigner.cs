/*
 * Implements the config view-model contract with no behaviour: the commands stay null and
 * MapConfig holds whatever is assigned.
 */
using BrasaZa.WamMapper.Configuration.Interfaces;
using BrasaZa.WamMapper.Wpf.ViewModels.Interfaces;
using Prism.Commands;

namespace BrasaZa.WamMapper.Wpf.ViewModels
{
    public class WamMapperConfigViewModelDesigner : IWamMapperConfigViewModel
    {
     
        public DelegateCommand CancelCommand { get; }

        public DelegateCommand OpenBrowseCommand { get; }

        public DelegateCommand OkCommand { get; }

        public IMapConfigDecorator MapConfig { get; set; }
    }
}
