/*
 * Checks that the WAM mapper's map settings are saved to "WAM Mapper.json" in the settings
 * location, that a new decorator reads back the map path and tag types, and that reloading after
 * the map file is deleted clears the tag types.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.Tests.Configuration;
using BrasaZa.WamMapper;
using BrasaZa.WamMapper.Configuration;
using BrasaZa.WamMapper.Configuration.Interfaces;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace BrasaZa.Tests.WamMapper
{
    public class WamMapperTests : IDisposable
    {
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();

        public void Dispose() => _paths.Dispose();

        [Fact]
        public async Task MapSettingsAreKeptUnderTheShowcaseNameAndDroppedWithoutTheirMapFile()
        {
            var container = _paths.CreateContainer();
            // As WamMapperModule registers it.
            container.RegisterType<IMapConfigDecorator, MapConfigDecorator>(new ContainerControlledLifetimeManager());
            var map = Path.Combine(_paths.Root, "floor.csv");
            Directory.CreateDirectory(_paths.Root);
            // The map file holds only a header row; the test needs the file to exist, not to hold
            // tags.
            File.WriteAllText(map, "x,y,epc,polarization,model");
            var saved = container.Resolve<IMapConfigDecorator>();
            saved.MapPath = map;
            saved.TagTypes.Add(new TagType { TagModelNumber = "190", TagModelName = "M750", Display = false });
            await saved.SaveFile();
            Assert.True(File.Exists(Path.Combine(_paths.SettingsLocation, "WAM Mapper.json")));

            // A new decorator rather than the container's singleton, so every value it shows comes
            // from the saved file.
            var loaded = new MapConfigDecorator(container.Resolve<ISettingsManager>());
            await loaded.LoadFile();
            Assert.Equal((map, true, false), (loaded.MapPath, loaded.MapFileExists, loaded.TagTypes[0].Display));
            Assert.Equal(saved.TagTypes, loaded.TagTypes);

            File.Delete(map);
            // With the map file gone, loading keeps no tag types and reports that the file does
            // not exist.
            await loaded.LoadFile();
            Assert.Equal((0, false), (loaded.TagTypes.Count, loaded.MapFileExists));
        }
    }
}
