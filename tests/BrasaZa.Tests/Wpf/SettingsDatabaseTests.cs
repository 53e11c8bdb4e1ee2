using System;
using System.IO;
using BrasaZa.Wpf;
using Semver;
using Xunit;

namespace BrasaZa.Tests.Wpf
{
    public class SettingsDatabaseTests
    {
        /// <summary>
        /// A new install gets its settings database from the migrations, seeded; a changed value is
        /// kept for the next start. The database sits in Data beside the program's folder.
        /// </summary>
        [Fact]
        public void AFreshDatabaseIsSeededAndKeepsAChangedValue()
        {
            var data = Path.Combine(Path.GetDirectoryName(typeof(BrasaZaSettings).Assembly.Location), @"..\Data");
            if (Directory.Exists(data))
            {
                Directory.Delete(data, true);
            }
            try
            {
                using (var settings = new BrasaZaSettings())
                {
                    Assert.Equal((".profile", ".json", ".toi", new SemVersion(1, 0, 0), false, true),
                        (settings.ProfileExtension, settings.SettingsExtension, settings.ToiFileExtension, settings.SettingsDefaultVersion,
                         settings.EngineeringModeEnabled, settings.PromptForUpdates));
                    Assert.EndsWith("ReaderProfiles", settings.DataSourceSettingsLocation);
                    settings.PromptForUpdates = false;
                }
                using (var settings = new BrasaZaSettings())
                {
                    Assert.False(settings.PromptForUpdates);
                }
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }
    }
}
