// Stand-in for the update framework's update manager, over a release channel that is a local folder holding a
// RELEASES file (one line a package: <SHA1> <file name> <size>) and the <Id>-<version>-full.nupkg packages.
// An installed program runs from <root>/app-<version>/; packages are downloaded into <root>/packages/.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using NuGet;

namespace Squirrel
{
    public class UpdateManager : IUpdateManager
    {
        private readonly string _channelPath;

        public UpdateManager(string urlOrPath)
        {
            _channelPath = urlOrPath;
        }

        /// <summary>
        /// The folder the running program sits in (<c>app-&lt;version&gt;</c> when installed).
        /// </summary>
        private static string AppDirectory => Path.GetDirectoryName(AppContext.BaseDirectory);

        private static string RootDirectory => Path.GetDirectoryName(AppDirectory);

        private static string PackageDirectory => Path.Combine(RootDirectory, "packages");

        public Task<UpdateInfo> CheckForUpdate() => Task.Run(() =>
        {
            var current = CurrentlyInstalledVersion();
            var releases = File.ReadAllLines(Path.Combine(_channelPath, "RELEASES")).Where(l => l.Trim().Length > 0)
                .Select(ReleaseEntry.ParseLine).OrderBy(r => r.Version).ToList();
            return new UpdateInfo
            {
                ReleasesToApply = releases.Where(r => current == null || r.Version > current).ToList(),
                FutureReleaseEntry = releases.LastOrDefault(),
                PackageDirectory = PackageDirectory
            };
        });

        public Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload) => Task.Run(() =>
        {
            Directory.CreateDirectory(PackageDirectory);
            foreach (var release in releasesToDownload)
            {
                var target = Path.Combine(PackageDirectory, release.Filename);
                File.Copy(Path.Combine(_channelPath, release.Filename), target, true);
                using (var stream = File.OpenRead(target))
                {
                    if (!string.Equals(Convert.ToHexString(SHA1.HashData(stream)), release.SHA1,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException($"{release.Filename} does not match its SHA1 in RELEASES");
                    }
                }
            }
        });

        public SemanticVersion CurrentlyInstalledVersion()
        {
            var folder = Path.GetFileName(AppDirectory);
            return folder.StartsWith("app-", StringComparison.OrdinalIgnoreCase) ? folder.ToSemanticVersion() : null;
        }

        /// <summary>
        /// Starts the running program's executable from the newest <c>app-&lt;version&gt;</c> folder. The running
        /// program is left to close itself.
        /// </summary>
        public static void RestartApp()
        {
            var newest = Directory.GetDirectories(RootDirectory, "app-*").OrderBy(d => Path.GetFileName(d).ToSemanticVersion()).Last();
            Process.Start(new ProcessStartInfo(Path.Combine(newest, Path.GetFileName(Environment.ProcessPath))) { WorkingDirectory = newest });
        }

        public void Dispose()
        {
        }
    }
}
