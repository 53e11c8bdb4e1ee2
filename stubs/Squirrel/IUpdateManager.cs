// Stand-in for the update framework's update manager interface: the members BrasaZa.Wpf.Update calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NuGet;

namespace Squirrel
{
    public interface IUpdateManager : IDisposable
    {
        /// <summary>
        /// Reads the channel's release list; the releases newer than the installed version are the ones to apply.
        /// </summary>
        Task<UpdateInfo> CheckForUpdate();

        /// <summary>
        /// Copies the packages from the channel into the package directory.
        /// </summary>
        Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload);

        /// <summary>
        /// The version in the name of the <c>app-&lt;version&gt;</c> folder the running program sits in; null outside one.
        /// </summary>
        SemanticVersion CurrentlyInstalledVersion();
    }
}
