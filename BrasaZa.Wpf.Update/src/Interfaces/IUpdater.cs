/*
 * Contract for an async check-and-update cycle, reporting the current version as a read-only NuGet
 * SemanticVersion.
 */
using BrasaZa.Wpf.Update.Models;
using NuGet;
using System.Threading.Tasks;

namespace BrasaZa.Wpf.Update.Interfaces
{
    public interface IUpdater
    {
        Task<ReleaseInfo> CheckForUpdate();
        Task Update();
        SemanticVersion CurrentVersion { get; }
        bool IsInstalledApp();
    }
}
