/*
 * Keeps the map configuration as bindable properties and moves it to and from settings stored
 * under the showcase resource name through the injected settings manager. LoadFile copies the
 * stored tag types into the existing collection, and SaveFile builds a fresh config object from
 * the current properties.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.WamMapper.Configuration.Interfaces;
using BrasaZa.WamMapper.Properties;
using Prism.Mvvm;

namespace BrasaZa.WamMapper.Configuration
{
    public class MapConfigDecorator : BindableBase, IMapConfigDecorator
    {
        private readonly ISettingsManager _settingsManager;


        private string _mapPath;

        private ObservableCollection<TagType> _tagTypes;

        public MapConfigDecorator(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;

            MapPath = string.Empty;
            TagTypes = new ObservableCollection<TagType>();
        }

        public bool FileLoaded { get; set; }

        public bool MapFileExists { get; set; }

        public bool SaveNeeded { get; set; }

        public string MapPath
        {
            get { return _mapPath; }
            set => SetProperty(ref _mapPath, value);
        }

        public ObservableCollection<TagType> TagTypes
        {
            get { return _tagTypes; }
            set => SetProperty(ref _tagTypes, value);
        }

        public async Task LoadFile()
        {
            // Set before the settings are read, so it stays true even if loading throws.
            FileLoaded = true;
            var tsConfig = await _settingsManager.LoadSettings<WamMapperMapConfig>(Resources.WamMapperShowcaseName);
            // Cleared and refilled rather than replaced, so bindings to the existing collection
            // see the change.
            TagTypes.Clear();
            tsConfig.TagTypes.ForEach(tt => TagTypes.Add(tt));
            var mapPath = tsConfig.MapFilePath;
            if (File.Exists(mapPath))
            {
                MapPath = mapPath;
                MapFileExists = true;
            }
            else
            {
                // A missing map file discards the tag types just loaded and leaves MapPath at its
                // previous value.
                TagTypes.Clear();
                MapFileExists = false;
            }
        }

        public async Task SaveFile()
        {
            // ToList builds a new list, but it holds the same TagType instances as the bound
            // collection.
            var tsConfig = new WamMapperMapConfig { MapFilePath = MapPath, TagTypes = TagTypes.ToList() };
            await _settingsManager.SaveSettings(Resources.WamMapperShowcaseName, tsConfig);
            // Cleared only after the save completes.
            SaveNeeded = false;
        }
    }
}
