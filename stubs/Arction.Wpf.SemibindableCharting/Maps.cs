// Stand-in for the chart library's map of the XY view, written from the calls this program makes: the chart draws
// each visible background image stretched over its longitude (X axis) and latitude (Y axis) range. The map data
// file (FileName, Path) is held only: no map data is read, so there are no layers.
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Arction.Wpf.SemibindableCharting.Views.ViewMap;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    public class Map
    {
        public ChartCollection<MapBackground> Backgrounds { get; } = new ChartCollection<MapBackground>();

        public LandOptions LandOptions { get; } = new LandOptions();

        public string Path { get; set; }

        public string FileName { get; set; }

        public List<MapLayer> Layers { get; } = new List<MapLayer>();

        internal LightningChartUltimate Chart { get; set; }
    }

    public class MapLayer
    {
        public bool Visible { get; set; } = true;
    }

    public class MapBackground : IDisposable
    {
        private readonly Map _map;
        private BitmapFrame _image;
        private bool _visible = true;

        public MapBackground(Map map)
        {
            _map = map;
        }

        public BitmapFrame Image
        {
            get => _image;
            set
            {
                _image = value;
                _map.Chart?.InvalidateVisual();
            }
        }

        public bool Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                _map.Chart?.InvalidateVisual();
            }
        }

        public double LatitudeMin { get; set; }

        public double LatitudeMax { get; set; }

        public double LongitudeMin { get; set; }

        public double LongitudeMax { get; set; }

        public void Dispose() => Image = null;
    }
}

namespace Arction.Wpf.SemibindableCharting.Views.ViewMap
{
    /// <summary>Held only: the map has no land to fill.</summary>
    public class LandOptions
    {
        public bool FillVisible { get; set; } = true;
    }
}
