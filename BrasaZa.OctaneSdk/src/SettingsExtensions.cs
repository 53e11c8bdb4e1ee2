/*
 * Converts an Octane Settings wrapper to and from an intermediate wrapper whose content is the
 * settings serialized as a single-line XML string. That round trip, plus a JSON pass over the
 * intermediate form, is used to deep-copy the wrapper. Name, Version and IsModifiable are copied
 * across as they are; only Content is rebuilt, through one shared XmlSerializer for Settings.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BrasaZa.Configuration;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using Newtonsoft.Json;

namespace BrasaZa.OctaneSdk
{
    public static class SettingsExtensions
    {
        /// <summary>
        /// Built once and shared by both serialization and deserialization, since constructing an
        /// XmlSerializer for a type is costly.
        /// </summary>
        private static readonly XmlSerializer XmlSerializer = new XmlSerializer(typeof(Settings));

        /// <summary>
        /// This is a bit of a hack. Specifically, BrasaZa has wrappers (DataSourceConfig) around serializable items (OctaneConfigurationString), used for operations like deep-copying. The problem with
        /// Impinj.Octane.Settings is that it is not serializable, so we have this nasty parsing in place to XML serialize and deserialize the object to make said deep-copy-ability easier. 
        /// </summary>
        public static DataSourceConfig<Settings> Clone(this DataSourceConfig<Settings> settings)
        {
            // The path is Settings to XML text (ToIntermediateConfiguration), then to JSON text
            // and back to an intermediate object, then to a new Settings parsed from the XML
            // (ToRealConfiguration), so the result holds a Settings instance separate from the
            // input's.
            var deepCopy = ToRealConfiguration(JsonConvert.DeserializeObject<DataSourceConfig<OctaneConfigurationString>>(JsonConvert.SerializeObject(settings.ToIntermediateConfiguration())));

            return deepCopy;
        }

        public static DataSourceConfig<Settings> ToRealConfiguration(this DataSourceConfig<OctaneConfigurationString> intermediateConfiguration)
        {
            var newRealConfig = new DataSourceConfig<Settings>
            {
                Name = intermediateConfiguration.Name,
                Version = intermediateConfiguration.Version,
                Content = DeserializeSettings(intermediateConfiguration.Content.ConfigurationString),
                IsModifiable = intermediateConfiguration.IsModifiable,
            };

            return newRealConfig;
        }

        public static DataSourceConfig<OctaneConfigurationString> ToIntermediateConfiguration(this DataSourceConfig<Settings> realConfiguration)
        {
            var newIntermediateConfig = new DataSourceConfig<OctaneConfigurationString>
            {
                Name = realConfiguration.Name,
                Version = realConfiguration.Version,
                Content = new OctaneConfigurationString { ConfigurationString = SerializeSettings(realConfiguration.Content) },
                IsModifiable = realConfiguration.IsModifiable,
            };

            return newIntermediateConfig;
        }
        
        private static string SerializeSettings(Settings settings)
        {
            // No indentation and no newline handling, so the stored configuration string is one
            // line of XML.
            var xMLSettingsXMLWriterSettings = new XmlWriterSettings { Indent = false, NewLineHandling = NewLineHandling.None };
            using (var stringWriter = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(stringWriter, xMLSettingsXMLWriterSettings))
                {
                    XmlSerializer.Serialize(xmlWriter, settings);
                    return stringWriter.ToString();
                }
            }
        }

        private static Settings DeserializeSettings(string settingsXmlString)
        {
            Settings settings = null;
            using (StringReader sr = new StringReader(settingsXmlString))
            {
                settings = XmlSerializer.Deserialize(sr) as Settings;
            }

            // Deserialize returns object, and the as-cast yields null for anything that is not a
            // Settings; that case is turned into an exception rather than returned.
            if (settings == null)
            {
                throw new Exception("Failed to deserialize Octane Settings XML string.");
            }

            return settings;
        }
    }
}
