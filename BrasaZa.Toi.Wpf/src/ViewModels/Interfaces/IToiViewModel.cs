/*
 * Declares what the view binds to: the selected tags of interest and an export command that takes
 * an entry.
 */
using Prism.Commands;

namespace BrasaZa.Toi.Wpf.ViewModels.Interfaces
{
    public interface IToiViewModel
    {
        InternalTagsOfInterest SelectedTagsOfInterest { get; }
        DelegateCommand<InternalTagsOfInterest> ExportCommand { get; }
    }
}
