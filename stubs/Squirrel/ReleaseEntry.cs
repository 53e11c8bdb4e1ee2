// Stand-in for the update framework's release entry: one line of the channel's RELEASES file.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using NuGet;

namespace Squirrel
{
    public class ReleaseEntry
    {
        public string SHA1 { get; private set; }
        public string Filename { get; private set; }
        public SemanticVersion Version { get; private set; }

        /// <summary>
        /// Parses <c>&lt;SHA1&gt; &lt;file name&gt; &lt;size&gt;</c>; the version comes from the file name <c>&lt;Id&gt;-&lt;version&gt;-full.nupkg</c>.
        /// </summary>
        internal static ReleaseEntry ParseLine(string line)
        {
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var version = Regex.Replace(parts[1], @"-full\.nupkg$", string.Empty).ToSemanticVersion()
                ?? throw new InvalidDataException($"RELEASES: no version in the file name {parts[1]}");
            return new ReleaseEntry { SHA1 = parts[0], Filename = parts[1], Version = version };
        }

        /// <summary>
        /// The <c>releaseNotes</c> element of the <c>.nuspec</c> in the downloaded package (empty when it has none).
        /// </summary>
        public string GetReleaseNotes(string packageDirectory)
        {
            using (var zip = ZipFile.OpenRead(Path.Combine(packageDirectory, Filename)))
            using (var nuspec = zip.Entries.First(e => e.FullName == e.Name && e.Name.EndsWith(".nuspec")).Open())
            {
                return XDocument.Load(nuspec).Descendants().FirstOrDefault(e => e.Name.LocalName == "releaseNotes")?.Value
                    ?? string.Empty;
            }
        }
    }
}
