/*
 * Implements the view model contract with both properties never assigned, so bindings to it
 * resolve to null.
 */
using Prism.Commands;
using BrasaZa.Toi.Wpf.ViewModels.Interfaces;

namespace BrasaZa.Toi.Wpf.ViewModels
{
    public class ToiViewModelDesigner : IToiViewModel
    {
        public InternalTagsOfInterest SelectedTagsOfInterest { get; }
        public DelegateCommand<InternalTagsOfInterest> ExportCommand { get; }
    }
}
