using NuGet;

namespace BrasaZa.UI.Wpf.ViewModels.Interfaces
{
    /// <summary>
    /// Values shown on the about screen.
    /// </summary>
    public interface IAboutViewModel
    {
        string ImpinjLogoPath { get; }
        int CopyrightYear { get; }
        /// <summary>
        /// This version type comes from NuGet, not the Semver type used for tag lists.
        /// </summary>
        SemanticVersion Version { get; }
    }
}
