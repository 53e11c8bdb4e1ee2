using NuGet;
using Squirrel;
using System;
using BrasaZa.Wpf.Update.Models;

namespace BrasaZa.Wpf.Update
{
    /// <summary>
    /// Extension methods for converting from NuGet and Squirrel formats to our own.
    /// </summary>
    public static class UpdateEntryExtensions
    {
        /// <summary>
        /// Converts from the Squirrel UpdateInfo format to our application's ReleaseInfo format.
        /// </summary>
        /// <param name="updateInfo">The Squirrel formatted update.</param>
        /// <returns>Returns ReleaseInfo, capturing the release version and optional release notes</returns>
        public static ReleaseInfo ToReleaseInfo(this UpdateInfo updateInfo)
        {
            // FutureReleaseEntry is the newest release found, and its version is the one shown to
            // the user.
            var entry = updateInfo.FutureReleaseEntry;

            SemanticVersion version = entry.Version;

            string releaseNotes;
            try
            {
                // Reading the notes can throw on a malformed package. That must not fail the whole
                // check, so the notes fall back to empty.
                releaseNotes = entry.GetReleaseNotes(updateInfo.PackageDirectory);
            }
            catch (Exception)
            {
                // swallow exception. Use empty release notes if unable to parse the file
                releaseNotes = string.Empty;
            }

            return new ReleaseInfo(version, releaseNotes);
        }
    }
}
