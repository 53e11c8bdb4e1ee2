/*
 * Reads presets as JSON manifest resources from the assembly registered for the content type.
 * RegisterConfigurationAssembly must run first; otherwise the list is empty and GetConfiguration
 * returns null.
 */
namespace BrasaZa.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using BrasaZa.Configuration.Interfaces;
    using Newtonsoft.Json;

    /// <summary>
    /// Reads the preset profiles embedded in the assemblies registered for each content type.
    /// </summary>
    public class PresetProfileManager : IPresetProfileManager
    {
        private readonly IPresetProfileSettings _profileSettings;
        private readonly Dictionary<Type, Assembly> _configurationAssemblies = new Dictionary<Type, Assembly>();

        public PresetProfileManager(IPresetProfileSettings profileSettings)
        {
            _profileSettings = profileSettings;
        }

        public void RegisterConfigurationAssembly<T>()
        {
            // The key is the content type itself, so two content types from one assembly each need
            // their own registration. Registering again replaces the entry.
            _configurationAssemblies[typeof(T)] = typeof(T).Assembly;
        }

        public async Task<List<DataSourceConfig<T>>> GetAvailableConfigurations<T>(string profileType, uint dataSourceModel, uint? antennaCount)
        {
            if (!_configurationAssemblies.TryGetValue(typeof(T), out var assembly))
            {
                return new List<DataSourceConfig<T>>();
            }

            // For type "Inventory", model 420 and 4 antennas the key is
            // "Presets.Inventory.420-4.". If nothing matches, the model-wide key
            // "Presets.Inventory.420." is used instead.
            var resources = antennaCount.HasValue ? PresetResources(assembly, $"Presets.{profileType}.{dataSourceModel}-{antennaCount}.") : new List<string>();
            if (resources.Count == 0)
            {
                resources = PresetResources(assembly, $"Presets.{profileType}.{dataSourceModel}.");
            }

            var presets = new List<DataSourceConfig<T>>();
            foreach (var resource in resources)
            {
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
                {
                    // The presets keep the order in which the assembly lists its resource names.
                    presets.Add(JsonConvert.DeserializeObject<DataSourceConfig<T>>(await reader.ReadToEndAsync().ConfigureAwait(false)));
                }
            }
            return presets;
        }

        public async Task<DataSourceConfig<T>> GetConfiguration<T>(string profileType, uint dataSourceModel, string profileName, uint? antennaCount)
        {
            var presets = await GetAvailableConfigurations<T>(profileType, dataSourceModel, antennaCount).ConfigureAwait(false);
            // When several presets share the requested name, the first in resource order wins.
            return presets.FirstOrDefault(p => p.Name == profileName);
        }

        private List<string> PresetResources(Assembly assembly, string key)
        {
            // Resource names usually begin with the assembly's default namespace, so the key may
            // also follow a dot. The key ends with a dot, so "420." does not match "4200." or
            // "420-4.".
            return assembly.GetManifestResourceNames()
                           .Where(r => r.EndsWith(_profileSettings.ProfileExtension) && (r.StartsWith(key) || r.Contains("." + key)))
                           .ToList();
        }
    }
}
