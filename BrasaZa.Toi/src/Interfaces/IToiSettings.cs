/*
 * Default semantic versions for stored and exported tag lists.
 */
using Semver;

namespace BrasaZa.Toi.Interfaces
{
    public interface IToiSettings
    {
        SemVersion ToiStorageDefaultVersion { get; }
        SemVersion ToiExportDefaultVersion { get; }
    }
}
