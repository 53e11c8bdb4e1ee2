using System.Collections.Concurrent;
using System.Numerics;
using Prism.Commands;
using BrasaZa.Configuration;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Showcases;
using BrasaZa.Showcases.Wpf;
using BrasaZa.Infrastructure;
using BrasaZa.Location;
using BrasaZa.Location.Wpf.Properties;
using BrasaZa.Location.Wpf.Services;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using BrasaZa.Location.Wpf.Views;
using BrasaZa.UI.Infrastructure;
using Prism.Regions;
using BrasaZa.Toi;
using Semver;
using BrasaZa.Toi.Interfaces;
using System.Windows.Media;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Maps;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Arction.Wpf.SemibindableCharting.Axes;
using System.Timers;
using Impinj.Location.Algorithms;
using Impinj.Location.Algorithms.Interfaces;
using Rectangle = System.Drawing.Rectangle;
using System.Windows;
using BrasaZa.Location.Wpf.ViewModels;

namespace BrasaZa.Location.Wpf.ViewModels
{
    /// <summary>
    /// ViewModel to support designtime data binding.
    /// </summary>
    public class LocationViewModelDesigner : ILocationViewModel
    {
       #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="LocationViewModelDesigner"/> class.
        /// </summary>
        
       public LocationViewModelDesigner()
       {
       }

        #endregion Constructors
    }
}
