/*
 * Holds one parsed map: each EPC mapped to the grid square it was placed in, plus one UI component
 * collection per tag type, built by the map file reader.
 */
using System.Collections.Generic;
using BrasaZa.Infrastructure;
using BrasaZa.WamMapper.Wpf.UIComponents;

namespace BrasaZa.WamMapper.Wpf
{
    public class MapFileData
    {
        public Dictionary<Epc, GridSquare> GridSquaresByEpc { get; set; }

        public List<UIComponentCollection> UiComponentCollections { get; set; }

        public MapFileData()
        {
            GridSquaresByEpc = new Dictionary<Epc, GridSquare>();
            UiComponentCollections = new List<UIComponentCollection>();
        }
    }
}
