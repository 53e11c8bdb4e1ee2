// Stand-in for the update framework's check result: the members BrasaZa.Wpf.Update reads.
using System.Collections.Generic;

namespace Squirrel
{
    public class UpdateInfo
    {
        /// <summary>
        /// The channel's releases newer than the installed version, oldest first.
        /// </summary>
        public List<ReleaseEntry> ReleasesToApply { get; internal set; }

        /// <summary>
        /// The newest release in the channel (null when the channel lists none).
        /// </summary>
        public ReleaseEntry FutureReleaseEntry { get; internal set; }

        /// <summary>
        /// Where downloaded packages go: <c>packages</c> beside the <c>app-&lt;version&gt;</c> folders.
        /// </summary>
        public string PackageDirectory { get; internal set; }
    }
}
