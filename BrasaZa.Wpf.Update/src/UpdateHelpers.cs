using System;
using System.Linq;
using BrasaZa.Wpf.Update.Models;
using Squirrel;
using NuGet;
using System.IO;


namespace BrasaZa.Wpf.Update
{
    /// <summary>
    /// Helper methods for the update process.
    /// </summary>
    public class UpdateHelpers
    {
        /// <summary>
        /// Check if the current version directory name includes pre-release suffix, i.e. app-0.0.0-alpha.
        /// </summary>
        /// <returns>Stable if the version directory has no pre-release suffix, otherwise Preview.</returns>
        public static UpdateChannelType GetUpdateChannelType()
        {
            // An installed version lives in a folder named app-<version>, and the first path
            // segment with that prefix is taken. For example, app-1.2.0-beta gives SpecialVersion
            // "beta".
            var currentVersionFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)
                .Split(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                .FirstOrDefault(x => x.StartsWith("app-", StringComparison.OrdinalIgnoreCase));

            // No app- folder means the code is not running from an install. That counts as
            // Preview, which also skips signature checks.
            if (string.IsNullOrEmpty(currentVersionFolder))
            {
                return UpdateChannelType.Preview;
            }

            var specialVersion = currentVersionFolder.ToSemanticVersion().SpecialVersion;
            return string.IsNullOrEmpty(specialVersion) ? UpdateChannelType.Stable : UpdateChannelType.Preview;
        }
    }
}
