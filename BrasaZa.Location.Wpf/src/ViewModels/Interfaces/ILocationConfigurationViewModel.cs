/*
 * Exposes a LocationSettings object with save and cancel commands for a configuration view.
 */
using Prism.Commands;

namespace BrasaZa.Location.Wpf.ViewModels.Interfaces
{
    public interface ILocationConfigurationViewModel
    {
        DelegateCommand SaveCommand { get; set; }
        DelegateCommand CancelCommand { get; set; }

        LocationSettings Settings { get; set; }
    }
}
