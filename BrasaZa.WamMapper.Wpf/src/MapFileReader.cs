/*
 * Reads a comma-separated map file in which each line gives a 1-based X and Y grid position, a
 * hexadecimal EPC, a polarization number and a tag model number. ReadMapFile resets all state,
 * seeds a grid for each configured tag type, then runs ProcessMapFile, CullUnusedTypes and
 * PrepComponents in that order. Any exception during those steps discards the results, clears the
 * configured types and shows an error dialog. ProcessMapFile enlarges the grid of a line's type as
 * larger coordinates appear, CullUnusedTypes drops configured types that no line uses, and
 * PrepComponents turns each remaining grid into column lists for display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.Infrastructure;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.WamMapper.Configuration.Interfaces;
using BrasaZa.WamMapper.Wpf.Interfaces;
using BrasaZa.WamMapper.Wpf.Properties;
using BrasaZa.WamMapper.Wpf.UIComponents;
using BrasaZa.WamMapper.Wpf.UIComponents.Enums;

namespace BrasaZa.WamMapper.Wpf
{
    public class MapFileReader : IMapFileReader
    {
        #region CSV Constants

        /// <summary>
        /// Zero-based field positions within one split line; a line with fewer than five fields
        /// throws when the model number is read.
        /// </summary>
        public const int XCoordinateIndex = 0;
        public const int YCoordinateIndex = 1;
        public const int EpcIndex = 2;
        public const int PolarizationIndex = 3;
        public const int TagModelNumberIndex = 4;

        #endregion

        private readonly IMapConfigDecorator _mapConfig; 
        private readonly IDialogs _dialogs;

        /// <summary>
        /// Maps a trimmed model number to its tag type; seeded from configuration and extended with
        /// types first seen in the file.
        /// </summary>
        private readonly Dictionary<string, TagType> _tagModelNumberToType;
        /// <summary>
        /// One grid per tag type, indexed [x - 1, y - 1]; a grid is replaced by a larger copy when
        /// a line's coordinates fall outside it.
        /// </summary>
        private readonly Dictionary<TagType, GridSquare[,]> _gridSquaresByTagType;
        /// <summary>
        /// Types named on at least one line; configured types missing from this list are removed by
        /// CullUnusedTypes.
        /// </summary>
        private readonly List<TagType> _usedTagTypes;

        public MapFileData MapFileData { get; set; }

        /// <summary>
        /// Largest X and Y seen across all types; a grid created for a type found later in the file
        /// starts at this size.
        /// </summary>
        public int MaxGridX { get; set; }
        public int MaxGridY { get; set; }
        public bool ValidMap { get; set; }
        /// <summary>
        /// Set after a successful parse and cleared by the component manager once it has rebuilt
        /// its displayed collections.
        /// </summary>
        public bool MapRefreshNeeded { get; set; }

        public MapFileReader(IMapConfigDecorator mapConfig, IDialogs dialogs)
        {
            _mapConfig = mapConfig;
            _dialogs = dialogs;
            _tagModelNumberToType = new Dictionary<string, TagType>();
            _gridSquaresByTagType = new Dictionary<TagType, GridSquare[,]>();
            _usedTagTypes = new List<TagType>();
        }

        public async Task ReadMapFile()
        {
            ValidMap = false;
            MapFileData = new MapFileData();
            // Reset before parsing so that a repeated or failed read keeps nothing from an earlier
            // file.
            MaxGridX = MaxGridY = 0;

            _tagModelNumberToType.Clear();
            _gridSquaresByTagType.Clear();
            _usedTagTypes.Clear();
            MapFileData.GridSquaresByEpc.Clear();

            foreach (var type in _mapConfig.TagTypes)
            {
                // The maximums were just reset, so every seeded grid starts at 0 by 0 and is grown
                // by ProcessMapFile.
                _gridSquaresByTagType.Add(type.Copy(), new GridSquare[MaxGridX , MaxGridY ]);
                _tagModelNumberToType.Add(type.TagModelNumber, type);
            }
            // The order matters: culling needs the set of used types from parsing, and
            // PrepComponents builds collections only for the types that remain.
            try
            {
                await ProcessMapFile();
                CullUnusedTypes();
                PrepComponents();
            }
            catch(Exception)
            {
                // A failed read leaves empty map data and no configured types, so nothing partial
                // is displayed.
                MapFileData = new MapFileData();
                _mapConfig.TagTypes.Clear();
                _dialogs.ShowOkError(Resources.WamMapperBadMapFileError);
            }
        }

        private async Task ProcessMapFile()
        {
            List<TagType> sortedTags;
            using (var reader = new StreamReader(_mapConfig.MapPath))
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    // Fields are split on every comma, with no quoting.
                    string[] fields = line.Split(',');
                    string modelNumber = fields[TagModelNumberIndex].Trim();
                    if (!_tagModelNumberToType.TryGetValue(modelNumber, out TagType type))
                    {
                        // An unknown model number gets a new type whose display name is the model
                        // number itself.
                        type = new TagType{TagModelNumber = modelNumber, TagModelName = modelNumber};
                        _tagModelNumberToType.Add(modelNumber, type);
                    }

                    // Types first seen in the file are displayed by default and get their own
                    // empty grid.
                    if (!_mapConfig.TagTypes.Contains(type))
                    {
                        type.Display = true;
                        _mapConfig.TagTypes.Add(type);
                        _gridSquaresByTagType.Add(type, new GridSquare[MaxGridX, MaxGridY]);
                    }

                    if (!_usedTagTypes.Contains(type))
                    {
                        _usedTagTypes.Add(type);
                    }

                    // The EPC text is read as consecutive four-character hex words; for example
                    // "3000ABCD" gives 0x3000 and 0xABCD. A length that is not a multiple of four
                    // makes Substring throw, which aborts the read.
                    var epc = new Epc(Enumerable.Range(0, fields[EpcIndex].Length).Where(i => i % 4 == 0)
                        .Select(i => Convert.ToUInt16(fields[EpcIndex].Substring(i, 4), 16)));
                    int x = int.Parse(fields[XCoordinateIndex]);
                    int y = int.Parse(fields[YCoordinateIndex]);

                    if (_gridSquaresByTagType.TryGetValue(type, out var grid))
                    {
                        // Coordinates are 1-based, so a grid of length n holds values up to n. For
                        // example, a 3 by 2 grid with MaxGridY 2 and a line at (5, 1) becomes 5 by
                        // 2, and the old cells keep their indices.
                        if (x > grid.GetLength(0) || y > grid.GetLength(1))
                        {
                            var expanded = new GridSquare[Math.Max(x, MaxGridX), Math.Max(y, MaxGridY)];
                            for (int j = 0; j < grid.GetLength(0); j++)
                            {
                                for (int k = 0; k < grid.GetLength(1); k++)
                                {
                                    expanded[j, k] = grid[j, k];
                                }
                            }

                            if (x > MaxGridX)
                            {
                                MaxGridX = x;
                            }

                            if (y > MaxGridY)
                            {
                                MaxGridY = y;
                            }

                            grid = expanded;
                            _gridSquaresByTagType[type] = expanded;
                        }

                        GridSquare sq;
                        // A second line at the same cell of the same type marks the square
                        // double-tagged and adds its EPC to that same square.
                        if (grid[x - 1, y - 1] == null)
                        {
                            sq = new GridSquare(Detection.Undetected){ DoubleTagged = false, TagType = type };
                            grid[x - 1, y - 1] = sq;
                        }
                        else
                        {
                            sq = grid[x - 1, y - 1];
                            sq.DoubleTagged = true;
                        }
                        sq.TagPolarizations.Add(epc, (Polarization)int.Parse(fields[PolarizationIndex]));
                        // Dictionary.Add throws on a repeated EPC, which sends ReadMapFile into
                        // its error path.
                        MapFileData.GridSquaresByEpc.Add(epc, sq);
                    }
                }
            }

            // Configured types are left sorted by model number, which sets the order of the
            // collections that PrepComponents builds.
            sortedTags = _mapConfig.TagTypes.OrderBy(tt => tt.TagModelNumber).ToList();
            _mapConfig.TagTypes.Clear();
            _mapConfig.TagTypes.AddRange(sortedTags);
            ValidMap = true;
            MapRefreshNeeded = true;
        }

        private void CullUnusedTypes()
        {
            // Except matches types by their equality, so a configured type is kept when it equals
            // a type used in the file.
            var toRemove = _mapConfig.TagTypes.Except(_usedTagTypes).ToList();
            foreach (var tt in toRemove)
            {
                _mapConfig.TagTypes.Remove(tt);
            }
        }

        private void PrepComponents()
        {
            MapFileData.UiComponentCollections.Clear();
            foreach (var tt in _mapConfig.TagTypes)
            {
                if (_gridSquaresByTagType.TryGetValue(tt, out var grid))
                {
                    // The collection holds a copy of the type; RefreshMap later copies display
                    // names into it by model number.
                    var coll = new UIComponentCollection(tt.Copy());
                    MapFileData.UiComponentCollections.Add(coll);

                    // The canvas is a list of columns, one list per X with a square per Y. Empty
                    // cells are filled with squares marked as outside the map.
                    for (int x = 0; x < grid.GetLength(0); x++)
                    {
                        var list = new List<GridSquare>();
                        for (int y = 0; y < grid.GetLength(1); y++)
                        {
                            list.Add(grid[x, y] ?? new GridSquare(Detection.OutsideMap));
                        }

                        coll.QuasiCanvas.Canvas.Add(list);
                    }
                }
            }
        }
    }
}
