// Stand-in for the update framework's one-call update: check, download, and unpack the newest release.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace Squirrel
{
    public static class EasyModeMixin
    {
        /// <summary>
        /// Downloads the releases newer than the installed one and unpacks the newest package's <c>lib/&lt;framework&gt;/</c>
        /// folder into <c>app-&lt;version&gt;</c> beside the current one. Returns that release, or null when up to date.
        /// </summary>
        public static async Task<ReleaseEntry> UpdateApp(this IUpdateManager updateManager)
        {
            var updateInfo = await updateManager.CheckForUpdate().ConfigureAwait(false);
            if (!updateInfo.ReleasesToApply.Any())
            {
                return null;
            }

            await updateManager.DownloadReleases(updateInfo.ReleasesToApply).ConfigureAwait(false);
            var newest = updateInfo.ReleasesToApply.Last();
            await Task.Run(() =>
            {
                var appDirectory = Path.Combine(Path.GetDirectoryName(updateInfo.PackageDirectory), "app-" + newest.Version);
                var unpacked = Path.Combine(updateInfo.PackageDirectory, "unpack-" + newest.Version);
                foreach (var directory in new[] { unpacked, appDirectory }.Where(Directory.Exists))
                {
                    Directory.Delete(directory, true);
                }

                ZipFile.ExtractToDirectory(Path.Combine(updateInfo.PackageDirectory, newest.Filename), unpacked);
                Directory.Move(Directory.GetDirectories(Path.Combine(unpacked, "lib")).Single(), appDirectory);
                Directory.Delete(unpacked, true);
            }).ConfigureAwait(false);
            return newest;
        }
    }
}
