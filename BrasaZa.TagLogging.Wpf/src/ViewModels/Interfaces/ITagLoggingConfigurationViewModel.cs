/*
 * Contract for the tag logging configuration view model: folder, save and cancel commands plus the
 * configuration object being edited.
 */
using Prism.Commands;

namespace BrasaZa.TagLogging.Wpf.ViewModels.Interfaces
{
    public interface ITagLoggingConfigurationViewModel
    {
        DelegateCommand SelectFolderCommand { get; }
        DelegateCommand SaveCommand { get; }
        DelegateCommand CancelCommand { get; }

        TagLoggingConfiguration TagLoggingConfiguration { get; set; }
    }
}
