// Stand-in for the update framework's version helper: the version at the end of a name such as app-1.2.3-beta.
using System.Text.RegularExpressions;
using NuGet;

namespace Squirrel
{
    public static class VersionExtensions
    {
        /// <summary>
        /// The semantic version after the last name part (<c>app-1.2.3-beta</c> gives 1.2.3-beta); null when there is none.
        /// </summary>
        public static SemanticVersion ToSemanticVersion(this string name)
        {
            SemanticVersion.TryParse(Regex.Match(name, @"(?<=^|-)\d+(\.\d+)*(-[0-9A-Za-z-]+)?$").Value, out var version);
            return version;
        }
    }
}
