using NuGet;

namespace BrasaZa.Wpf.Update.Models
{
    /// <summary>
    /// A release found by the update check: its version and its release notes.
    /// </summary>
    public class ReleaseInfo
    {
        public ReleaseInfo(SemanticVersion newVersion, string releaseNotes)
        {
            NewVersion = newVersion;
            ReleaseNotes = releaseNotes;
        }

        public SemanticVersion NewVersion { get; }

        public string ReleaseNotes { get; }
    }
}
