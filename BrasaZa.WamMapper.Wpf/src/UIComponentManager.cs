/*
 * Connects the map read from file to live inventory reads and to the displayed components.
 * ValidateTagTypes loads the reader's current data and checks the configured tag types against it.
 * RefreshMap then rebuilds AllComponents from the displayed types, using the flag and collections
 * that validation set. ProcessReport looks up each read EPC in the map and updates its square, the
 * collection's maxima and the label, and it counts each EPC that is not in the map only once.
 * CleanGrid resets all of this, and ComputeHeatMap colors squares from the maxima.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.Inventory;
using BrasaZa.Infrastructure;
using BrasaZa.WamMapper.Configuration.Interfaces;
using BrasaZa.WamMapper.Wpf.Enums;
using BrasaZa.WamMapper.Wpf.Interfaces;
using BrasaZa.WamMapper.Wpf.UIComponents;
using Prism.Mvvm;

namespace BrasaZa.WamMapper.Wpf
{
    public class UiComponentManager : BindableBase, IUiComponentManager
    {
        private readonly IMapFileReader _mapFileReader;
        /// <summary>
        /// EPCs that were read but are absent from the map; the set lets UnknownTagsCount count
        /// each one only once until CleanGrid.
        /// </summary>
        private readonly HashSet<Epc> _strayTags;
        private List<UIComponentCollection> _uiComponentCollections;
        private MapFileData _mapFileData;
        private readonly IMapConfigDecorator _mapConfig;

        private ColorScheme _colorSchemeState;
        private HeatMapScheme _heatMapSchemeState;
        private int _unknownTagsLabel;

        /// <summary>
        /// Setting either scheme pushes both schemes into every displayed label and makes it
        /// reselect which read counts it shows.
        /// </summary>
        public ColorScheme ColorSchemeState
        {
            get => _colorSchemeState;
            set
            {
                _colorSchemeState = value;
                UpdateSchemeStates();
            }
        }

        public HeatMapScheme HeatMapSchemeState
        {
            get => _heatMapSchemeState;
            set
            {
                _heatMapSchemeState = value;
                UpdateSchemeStates();
            }
        }

        public UiComponentManager(IMapFileReader mapFileReader, IMapConfigDecorator mapConfig)
        {
            _mapFileReader = mapFileReader;
            // This takes whatever data the reader holds at construction; ValidateTagTypes replaces
            // it with the reader's current data.
            _mapFileData = mapFileReader.MapFileData;
            _mapConfig = mapConfig;
            _strayTags = new HashSet<Epc>();
            _uiComponentCollections = new List<UIComponentCollection>();
            AllComponents = new ObservableCollection<UIComponentCollection>();
        }

        public ObservableCollection<UIComponentCollection> AllComponents { get; set; }

        public bool ValidTagTypeSelection { get; set; }

        public int UnknownTagsCount
        {
            get => _unknownTagsLabel;
            set => SetProperty(ref _unknownTagsLabel, value);
        }

        private void UpdateSchemeStates()
        {
            foreach (var collection in AllComponents)
            {
                var label = collection.DynamicLabel;
                label.ColorSchemeState = ColorSchemeState;
                label.HeatMapSchemeState = HeatMapSchemeState;
                label.ChooseActiveReads();
            }
        }

        public Task ValidateTagTypes()
        {
            // The check runs on the thread pool, so callers should await it before relying on
            // ValidTagTypeSelection.
            return Task.Run(() =>
            {
                _mapFileData = _mapFileReader.MapFileData;
                _uiComponentCollections = _mapFileData.UiComponentCollections;
                // True only when no two configured types share a model number.
                bool countMatches = _mapConfig.TagTypes.Select(tt => tt.TagModelNumber).Distinct().Count() == 
                                    _mapConfig.TagTypes.Count;
                bool nonEmptyQuasiCanvases = true;
                var uiModelNumbers = _uiComponentCollections.Select(c => c.TagType.TagModelNumber).ToList();
                // Every configured type must have a collection built from the map file, matched by
                // model number.
                foreach (var type in _mapConfig.TagTypes)
                {
                    if (!uiModelNumbers.Contains(type.TagModelNumber))
                    {
                        nonEmptyQuasiCanvases = false;
                    }
                }
                ValidTagTypeSelection = countMatches && nonEmptyQuasiCanvases;
            });
        }

        public void RefreshMap()
        {
            // When the selection is invalid, the configured types are replaced by the types of the
            // map's collections.
            if (!ValidTagTypeSelection)
            {
                _mapConfig.TagTypes.Clear();
                _uiComponentCollections.ForEach(c => _mapConfig.TagTypes.Add(c.TagType));
            }

            var existingTags = AllComponents.Select(c => c.TagType).ToList();
            var dispTags = _mapConfig.TagTypes.Where(tt => tt.Display).ToList();
            // SequenceEqual compares both order and tag-type equality, so any change in the
            // displayed types or their order forces a rebuild, as does a newly read map.
            bool noUpdateNeeded = existingTags.SequenceEqual(dispTags) && !_mapFileReader.MapRefreshNeeded;

            if (noUpdateNeeded)
            {
                return;
            }

            AllComponents.Clear();
            foreach (var tagType in dispTags)
            {
                // First throws if no collection has the model number; a match is expected because
                // either validation passed or the types were just taken from the collections.
                var collection = _uiComponentCollections.First(c => c.TagType.TagModelNumber == tagType.TagModelNumber);
                // Carries the configured display name into the collection's copy of the type.
                collection.TagType.TagModelName = tagType.TagModelName;

                AllComponents.Add(collection);
            }

            // Clearing the flag lets the next refresh be skipped when the displayed types are
            // unchanged.
            _mapFileReader.MapRefreshNeeded = false;
        }

        public void ProcessReport(InventoryTagReport inventoryTagReport)
        {
            var epc = inventoryTagReport.Epc;
            // Reads that arrive before any map data is loaded, or whose EPC is not in the map, are
            // counted as stray tags.
            if (_mapFileData != null && _mapFileData.GridSquaresByEpc.TryGetValue(epc, out GridSquare square))
            {
                // Tag types compare by model number and name. A type that is not displayed has no
                // collection, and its reads are ignored.
                var collection = AllComponents.FirstOrDefault(c => c.TagType == square.TagType);
                if (collection == null)
                {
                    return;
                }
                var label = collection.DynamicLabel;
                // An EPC with no stored polarization leaves pol at its default value.
                square.TagPolarizations.TryGetValue(epc, out Polarization pol);
                bool toRefresh = false;
                // Only the first read of an EPC updates the square's detection status and asks the
                // label to refresh; later reads only add to the counts.
                if (square.FoundEpcs.Add(epc))
                {
                    toRefresh = true;
                    square.UpdateDetectStatus();
                }

                square.UpdateTagCounts(pol);

                // Each maximum rises by one when a square's count passes it.
                if (square.TotalTagReads > collection.MaxTotalTagReads)
                {
                    collection.MaxTotalTagReads++;
                }
                if (square.HorizontalTagReads > collection.MaxHorizontalTagReads)
                {
                    collection.MaxHorizontalTagReads++;
                }
                else if (square.VerticalTagReads > collection.MaxVerticalTagReads)
                {
                    collection.MaxVerticalTagReads++;
                }

                label.ProcessAddedTagState(toRefresh, square.DoubleTagged, pol);
            }
            else
            {
                // HashSet.Add returns false for an EPC already seen, so the count is not raised
                // twice.
                if (_strayTags.Add(inventoryTagReport.Epc))
                {
                    UnknownTagsCount++;
                }
            }
        }

        /// <summary>
        /// Resets stray tags, the counts, each collection's maxima, its label and every square, but
        /// only for displayed collections.
        /// </summary>
        public void CleanGrid()
        {
            _strayTags.Clear();
            UnknownTagsCount = 0;

            foreach (var collection in AllComponents)
            {
                collection.MaxTotalTagReads = 0;
                collection.MaxHorizontalTagReads = 0;
                collection.MaxVerticalTagReads = 0;

                collection.DynamicLabel.Clear();
                foreach (var list in collection.QuasiCanvas.Canvas)
                {
                    foreach (var sq in list)
                    {
                        sq.Clean();
                    }
                }
            }
        }

        public void ComputeHeatMap()
        {
            foreach (var collection in AllComponents)
            {
                foreach (var list in collection.QuasiCanvas.Canvas)
                {
                    foreach (var sq in list)
                    {
                        // Skips squares with no reads, and collections whose total maximum is
                        // still zero.
                        if (sq.TotalTagReads > 0 && collection.MaxTotalTagReads > 0)
                        {
                            sq.ComputeHeatColor(collection.MaxTotalTagReads,
                                collection.MaxHorizontalTagReads,
                                collection.MaxVerticalTagReads);
                        }
                    }
                }
            }
        }
    }
}
