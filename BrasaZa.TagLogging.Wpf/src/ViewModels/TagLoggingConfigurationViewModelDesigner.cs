/*
 * Implements the configuration view model contract with properties only: the commands are never
 * assigned, and there is no loading, saving or validation.
 */
using BrasaZa.TagLogging.Wpf.ViewModels.Interfaces;
using Prism.Commands;

namespace BrasaZa.TagLogging.Wpf.ViewModels
{
    public class TagLoggingConfigurationViewModelDesigner : ITagLoggingConfigurationViewModel
    {
        public DelegateCommand SelectFolderCommand { get; }
        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CancelCommand { get; }
        public TagLoggingConfiguration TagLoggingConfiguration { get; set; }
    }
}
