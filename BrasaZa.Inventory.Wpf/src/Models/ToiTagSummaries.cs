/*
 * Builds the transposed tag table, with one row per tags-of-interest list and one column per data
 * source. Columns are keyed by the source's UniqueId and followed by a Total column.
 * ToiTagTableSummary.IncrementCount offers each read to every list row. If any row accepts it, the
 * EPC counts once toward AllFiles and OverallTotal. Otherwise the final StrayToiTagSummary row
 * records it per source, and OverallTotal rises on the first stray read of that EPC.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;
using Prism.Mvvm;
using BrasaZa.Toi;
using BrasaZa.Inventory.Wpf.Models.Interfaces;
using BrasaZa.Inventory.Wpf.Properties;
using System.ComponentModel;

namespace BrasaZa.Inventory.Wpf.Models
{
    /// <summary>
    /// One row for a single tags-of-interest list, showing per source and overall how much of the
    /// list has been read.
    /// </summary>
    public class ToiTagSummary : BrasaZaTypeDescriptor
    {
        private const string NamePropertyName = "Name";
        private const string TotalPropertyName = "Total";
        /// <summary>
        /// Holds the EPCs of this list and decides which reads this row accepts.
        /// </summary>
        private readonly HashSet<Epc> _validTags;

        public ToiTagSummary(TagsOfInterest tagsOfInterest, IEnumerable<IDataSource> dataSources)
        {

            var nameDescriptor = CreateProperty(
                NamePropertyName,
                tagsOfInterest.Name,
                Resources.ToiTagSummary_NameProperty_DisplayName,
                false);
            PropertyDescriptors.Add(nameDescriptor);
            _validTags = new HashSet<Epc>(tagsOfInterest.Tags.Select(t => t.Epc));
            // The list's tag count is the expected total for every percent column in this row.
            var tagsOfInterestCount = tagsOfInterest.Tags.Count;

            foreach (var dataSource in dataSources)
            {
                // The UniqueId is the lookup key used by Increment, and the display name is only
                // the column header.
                var dataSourceDescriptor = CreateProperty(
                    dataSource.UniqueId,
                    new IncrementalPercent(tagsOfInterestCount),
                    dataSource.DisplayName);
                PropertyDescriptors.Add(dataSourceDescriptor);
            }

            var totalDescriptor = CreateProperty(
                TotalPropertyName,
                new IncrementalPercent(tagsOfInterestCount),
                Resources.ToiTagSummary_TotalProperty_DisplayName);
            PropertyDescriptors.Add(totalDescriptor);
        }

        /// <summary>
        /// Returns whether the EPC belongs to this list. Each counter ignores EPCs it has already
        /// seen, so a repeated read leaves the percentages unchanged but still raises change
        /// notifications.
        /// </summary>
        public bool Increment(Epc epc, IDataSource dataSource)
        {
            if (!_validTags.Contains(epc))
                return false;

            GetPropertyValue<IncrementalPercent>(dataSource.UniqueId).IncrementCount(epc);
            OnPropertyChanged(dataSource.UniqueId);

            GetPropertyValue<IncrementalPercent>(TotalPropertyName).IncrementCount(epc);
            OnPropertyChanged(TotalPropertyName);
            return true;
        }
    }

    /// <summary>
    /// Table of list rows plus a stray row, with table-wide totals of distinct list EPCs (AllFiles)
    /// and of all distinct EPCs (OverallTotal).
    /// </summary>
    public class ToiTagTableSummary : BindableBase, ITagTableSummary
    {
        private readonly StrayToiTagSummary _strayTagSummary;
        private readonly HashSet<Epc> _seenTags = new HashSet<Epc>();
        public List<object> Summaries { get; } = new List<object>();

        public ToiTagTableSummary(IEnumerable<TagsOfInterest> enabledTagsOfInterests, IEnumerable<IDataSource> enabledDataSources)
        {
            var enabledDataSourcesList = enabledDataSources.ToList();
            var epcs = new HashSet<Epc>();
            foreach (var tagsOfInterest in enabledTagsOfInterests)
            {
                epcs.UnionWith(tagsOfInterest.Tags.Select(t => t.Epc));
                var summary = new ToiTagSummary(tagsOfInterest, enabledDataSourcesList);
                Summaries.Add(summary);
            }
            // The denominator is the number of distinct EPCs across all enabled lists, so an EPC
            // shared by two lists counts once.
            AllFiles = new IncrementalPercent(epcs.Count);
            _strayTagSummary = new StrayToiTagSummary(enabledDataSourcesList);
            Summaries.Add(_strayTagSummary);
        }

        public void IncrementCount(Epc epc, IDataSource dataSource)
        {
            // Every list that accepts the tag is incremented, so lists holding the same EPC
            // each count it.
            if (Summaries.OfType<ToiTagSummary>().Select(s => s.Increment(epc, dataSource)).ToList().Any(r => r))
            {
                // Only the first accepted read of an EPC reaches the table totals.
                if (!_seenTags.Add(epc))
                    return;
                AllFiles.IncrementCount(epc);
                OverallTotal++;
            }
            else
            {
                // True only for the first stray read of this EPC from any source, so OverallTotal
                // counts each stray once.
                if (_strayTagSummary.Increment(epc, dataSource))
                {
                    OverallTotal++;
                }
            }
        }

        private int _overallTotal;
        
        public IncrementalPercent AllFiles { get; set; }

        public int OverallTotal
        {
            get => _overallTotal;
            private set => SetProperty(ref _overallTotal, value);
        }
    }

    /// <summary>
    /// Final row counting reads that match no list, per source and in total.
    /// </summary>
    public class StrayToiTagSummary : BrasaZaTypeDescriptor
    {
        private const string NamePropertyName = "Name";
        private const string TotalPropertyName = "Total";
        private readonly HashSet<Epc> _seenTags = new HashSet<Epc>();
        /// <summary>
        /// Records which source has already reported which stray EPC, so each source column counts
        /// an EPC once.
        /// </summary>
        private readonly HashSet<(Epc epc, string dataSource)> _seenTagDataSource = new HashSet<(Epc epc, string dataSource)>();

        public StrayToiTagSummary(IEnumerable<IDataSource> dataSources)
        {
            var nameDescriptor = CreateProperty(
                NamePropertyName,
                Resources.StrayToiTagSummary_NameProperty_Value,
                null,
                false);
            PropertyDescriptors.Add(nameDescriptor);
            foreach (var dataSource in dataSources)
            {
                var dataSourceDescriptor = CreateProperty(
                    dataSource.UniqueId,
                    new IncrementalCount(),
                    dataSource.DisplayName);
                PropertyDescriptors.Add(dataSourceDescriptor);
            }
            var totalDescriptor = CreateProperty(
                TotalPropertyName,
                new IncrementalCount());
            PropertyDescriptors.Add(totalDescriptor);
        }

        public bool Increment(Epc epc, IDataSource dataSource)
        {
            // Example: EPC X read first by source A adds 1 to column A and 1 to Total, returning
            // true. A later read of X by source B adds 1 to column B, stops at the _seenTags check
            // and returns false. Another read from A returns here immediately.
            if (!_seenTagDataSource.Add((epc, dataSource.UniqueId)))
                return false;

            var dataSourceCount = GetPropertyValue<IncrementalCount>(dataSource.UniqueId);
            dataSourceCount.IncrementCount(epc);
            SetPropertyValue(dataSource.UniqueId, dataSourceCount);

            if (!_seenTags.Add(epc))
                return false;
            var totalCount = GetPropertyValue<IncrementalCount>(TotalPropertyName);
            totalCount.IncrementCount(epc);
            SetPropertyValue(TotalPropertyName, totalCount);
            return true;
        }
    }
}
