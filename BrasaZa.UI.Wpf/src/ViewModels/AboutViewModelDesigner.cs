/*
 * Implements IAboutViewModel with fixed values and no constructor dependencies. It exposes no
 * launch command, so it can be built without an updater or event aggregator.
 */
using System;
using BrasaZa.UI.Wpf.ViewModels.Interfaces;
using NuGet;

namespace BrasaZa.UI.Wpf.ViewModels
{
    internal class AboutViewModelDesigner : IAboutViewModel
    {
        public string ImpinjLogoPath => "../Assets/impinj_logo.png";
        public int CopyrightYear => 3000;
        public SemanticVersion Version => new SemanticVersion("0.0.0");
    }
}
