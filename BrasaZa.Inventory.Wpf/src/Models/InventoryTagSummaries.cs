/*
 * Builds a per-data-source tag table. Each DataSourceTagSummary is one row whose columns are
 * created at run time: Name, one IncrementalPercent per tags-of-interest list, then an
 * IncrementalCount of strays. DataSourceTagTableSummary owns one row per enabled source plus a
 * final TotalToiTagSummary row. For each read, IncrementCount works out which lists contain the
 * EPC and hands that list to every row. It then updates the table-wide AllFiles and OverallTotal
 * counters.
 */
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.Toi;
using BrasaZa.Inventory.Wpf.Models.Interfaces;
using BrasaZa.Inventory.Wpf.Properties;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BrasaZa.Inventory.Wpf.Models
{
    /// <summary>
    /// One grid row for a single data source. Its columns are property descriptors added in order,
    /// so the list columns sit between Name and Strays.
    /// </summary>
    public class DataSourceTagSummary : BrasaZaTypeDescriptor
    {
        private const string NamePropertyName = "Name";
        private const string StraysPropertyName = "Strays";
        private readonly PropertyDescriptor _nameDescriptor;

        public DataSourceTagSummary(IDataSource dataSource, IEnumerable<TagsOfInterest> tagsOfInterestsEnumerable)
        {
            _nameDescriptor = CreateProperty(
                NamePropertyName,
                dataSource.DisplayName,
                Resources.DataSourceTagSummary_NameProperty_DisplayName,
                false);
            PropertyDescriptors.Add(_nameDescriptor);

            foreach (var tagsOfInterest in tagsOfInterestsEnumerable)
            {
                var descriptor = CreateProperty(
                    tagsOfInterest.Name,
                    new IncrementalPercent(tagsOfInterest.Tags.Count),
                    tagsOfInterest.Name);
                PropertyDescriptors.Add(descriptor);
            }

            var straysDescriptor = CreateProperty(
                StraysPropertyName,
                new IncrementalCount(),
                Resources.DataSourceTagSummary_StraysProperty_DisplayName);
            PropertyDescriptors.Add(straysDescriptor);
        }

        /// <summary>
        /// Every row receives every read, so this method first filters out reads that belong to
        /// other sources.
        /// </summary>
        public void Increment(Epc epc, IEnumerable<string> tagsOfInterestNames, IDataSource dataSource)
        {
            // Rows are matched to the reading source by display name, compared with the value
            // stored in the Name column.
            if ((string) _nameDescriptor.GetValue(this) != dataSource.DisplayName)
                return;

            var toiList = tagsOfInterestNames.ToList();
            // An EPC that belongs to at least one list is counted in each list containing it. An
            // EPC in no list is counted as a stray instead.
            if (toiList.Any())
            {
                foreach (var toi in toiList)
                {
                    var toiCount = GetPropertyValue<IncrementalPercent>(toi);
                    toiCount.IncrementCount(epc);
                    // The counter is changed in place, so the column's change is announced
                    // explicitly.
                    OnPropertyChanged(toi);
                }
                
            }
            else
            {
                var straysCount = GetPropertyValue<IncrementalCount>(StraysPropertyName);
                straysCount.IncrementCount(epc);
                SetPropertyValue(StraysPropertyName, straysCount);
            }
        }
    }

    public class DataSourceTagTableSummary : BindableBase, ITagTableSummary
    {
        private readonly TotalToiTagSummary _totalTagSummary;
        private readonly Dictionary<string, HashSet<Epc>> _tagsOfInterest;
        private readonly HashSet<Epc> _seenTags = new HashSet<Epc>();
        private readonly HashSet<(string name, Epc epc)> _seenToiTags = new HashSet<(string name, Epc epc)>();
        /// <summary>
        /// Holds one row per enabled data source, in source order, with the total row added last.
        /// </summary>
        public List<object> Summaries { get; } = new List<object>();

        public DataSourceTagTableSummary(IEnumerable<IDataSource> enabledDataSources, IEnumerable<TagsOfInterest> enabledTagsOfInterests)
        {
            var tagsOfInterestsList = enabledTagsOfInterests.ToList();
            // Maps each list name to its EPC set. ToDictionary throws if two enabled lists share a
            // name.
            _tagsOfInterest = tagsOfInterestsList.ToDictionary(interest => interest.Name, interest => new HashSet<Epc>(interest.Tags.Select(t => t.Epc)));
            // The expected total counts each distinct tag once, even when it is in several lists.
            AllFiles = new IncrementalPercent(_tagsOfInterest.Values.SelectMany(tags => tags).Distinct().Count());
            var enabledDataSourcesList = enabledDataSources.ToList();
            foreach (var dataSource in enabledDataSourcesList)
            {
                var summary = new DataSourceTagSummary(dataSource, tagsOfInterestsList);
                Summaries.Add(summary);
            }

            _totalTagSummary = new TotalToiTagSummary(tagsOfInterestsList);
            Summaries.Add(_totalTagSummary);
        }

        public void IncrementCount(Epc epc, IDataSource dataSource)
        {
            // These are the names of every list that contains this EPC; an empty result means the
            // read is a stray.
            var toiNames = _tagsOfInterest.Where(pair => pair.Value.Contains(epc)).Select(pair => pair.Key).ToList();
            foreach (var dataSourceTagSummary in Summaries.OfType<DataSourceTagSummary>())
            {
                dataSourceTagSummary.Increment(epc, toiNames, dataSource);
            }

            _totalTagSummary.Increment(epc, toiNames);

            // The Select is lazy and Any stops at the first newly added pair, so any later names
            // are not recorded in this call. AllFiles still counts each EPC at most once through
            // its own set.
            var s = toiNames.Select(n =>  _seenToiTags.Add((n, epc)));
            if (s.Any(b => b))
            {
                AllFiles.IncrementCount(epc);
            }
            // OverallTotal counts every distinct EPC read from any source, strays included.
            if (_seenTags.Add(epc))
            {
                OverallTotal++;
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
}
