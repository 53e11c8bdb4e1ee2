/*
 * Config view-model contract: Cancel, Browse and OK commands plus the editable map configuration.
 */
using BrasaZa.WamMapper.Configuration.Interfaces;
using Prism.Commands;

namespace BrasaZa.WamMapper.Wpf.ViewModels.Interfaces
{
    public interface IWamMapperConfigViewModel 
    {
        DelegateCommand CancelCommand { get; }

        DelegateCommand OpenBrowseCommand { get; }

        DelegateCommand OkCommand { get; }


        IMapConfigDecorator MapConfig { get; set; }
    }
}
