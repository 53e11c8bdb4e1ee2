/*
 * Drives the map configuration view. Browse picks a file, stores its path and rereads the map. OK
 * is enabled only while the reader reports a valid map; it flags the configuration for saving and
 * returns to the map view, which does the saving. Cancel reloads the stored configuration to
 * discard edits and resets ValidMap from it.
 */
using BrasaZa.WamMapper.Configuration.Interfaces;
using BrasaZa.WamMapper.Wpf.Interfaces;
using BrasaZa.WamMapper.Wpf.ViewModels.Interfaces;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.WamMapper.Wpf.Properties;
using static BrasaZa.Showcases.Wpf.RegionManagerShowcaseExtensions;

namespace BrasaZa.WamMapper.Wpf.ViewModels
{
    public class WamMapperConfigViewModel : BindableBase,
        IWamMapperConfigViewModel
    {
        private readonly IRegionManager _regionManager;
        private readonly IMapFileReader _mapFileReader;
        private readonly IDialogs _dialogs;

        public WamMapperConfigViewModel(IRegionManager regionManager, IMapConfigDecorator mapConfig, IMapFileReader mapFileReader, IDialogs dialogs)
        {
            _regionManager = regionManager;
            _mapFileReader = mapFileReader;
            _dialogs = dialogs;
            MapConfig = mapConfig;

            CancelCommand = new DelegateCommand(OnCancelClick);
            OpenBrowseCommand = new DelegateCommand(OpenBrowse);

            OkCommand = new DelegateCommand(OnOkClick, CanOkClick);
        }

        public DelegateCommand CancelCommand { get; }

        public DelegateCommand OpenBrowseCommand { get; }

        public DelegateCommand OkCommand { get; }

        public IMapConfigDecorator MapConfig { get; set; }

        private async void OpenBrowse()
        {
            // A null result from the dialog falls back to the current path, so the comparison
            // below sees no change.
            var filePath = _dialogs.OpenAndGetFilePath(Resources.WamMapperMapFileFilter) ?? MapConfig.MapPath;

            // The map is reread only when the path actually changed.
            if (MapConfig.MapPath != filePath)
            {
                MapConfig.MapPath = filePath;
                await _mapFileReader.ReadMapFile();
                // Raised after the read finishes so OK enablement picks up the new ValidMap.
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnOkClick()
        {
            // WamMapperViewModel.OnNavigatedTo sees this flag, revalidates and saves the
            // configuration.
            MapConfig.SaveNeeded = true;
            _regionManager.NavigateToShowcase("WamMapperView");
        }

        private bool CanOkClick()
        {
            return _mapFileReader.ValidMap;
        }

        private async void OnCancelClick()
        {
            await MapConfig.LoadFile();
            // Validity comes from whether the stored map file exists; the file is not reread.
            _mapFileReader.ValidMap = MapConfig.MapFileExists;
            _regionManager.NavigateToShowcase(WamMapperViewNames.WamMapperView);
            OkCommand.RaiseCanExecuteChanged();

        }
    }
}
