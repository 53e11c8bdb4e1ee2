/*
 * Backs the tags-of-interest details view. Prism navigation supplies the selected entry, and the
 * export command hands its parameter to IToiUIManager, which runs the dialog and file work.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using BrasaZa.Toi.Wpf.Interfaces;
using BrasaZa.Toi.Wpf.ViewModels.Interfaces;

namespace BrasaZa.Toi.Wpf.ViewModels
{
    public class ToiViewModel : BindableBase, IToiViewModel, INavigationAware
    {
        private readonly IRegionManager _regionManager;
        private readonly IToiUIManager _toiUIManager;
        private InternalTagsOfInterest _selectedTagsOfInterest;

        public ToiViewModel(IRegionManager regionManager, IToiUIManager toiUIManager)
        {
            _regionManager = regionManager;
            _toiUIManager = toiUIManager;
            // The command passes its parameter straight to Export and has no CanExecute check.
            ExportCommand = new DelegateCommand<InternalTagsOfInterest>(Export);
        }

        private void Export(InternalTagsOfInterest internalTagsOfInterest)
        {
            _toiUIManager.Export(internalTagsOfInterest);
        }

        public InternalTagsOfInterest SelectedTagsOfInterest
		{
			get { return _selectedTagsOfInterest; }
            private set { SetProperty(ref _selectedTagsOfInterest, value); }
        }

	    public DelegateCommand<InternalTagsOfInterest> ExportCommand { get; }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var tagsOfInterest = navigationContext.Parameters[ToiNavigationKeys.SelectedTagsOfInterest] as InternalTagsOfInterest;
            // A missing or wrongly typed parameter leaves the previous selection as it was.
            if (tagsOfInterest == null)
                return;

            // SetProperty raises PropertyChanged only when the reference actually changes.
            SelectedTagsOfInterest = tagsOfInterest;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse an existing instance, so each navigation replaces
            // the selection on that instance.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
           
        }	
    }
}
