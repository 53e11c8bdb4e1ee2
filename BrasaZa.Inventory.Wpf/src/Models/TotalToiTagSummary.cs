/*
 * Builds one summary row of tag counts: a Name cell, then one IncrementalPercent cell per enabled
 * tags-of-interest list, then a Strays count. Increment either updates the cells of the lists an
 * EPC belongs to or, if it belongs to none, counts it once as a stray. Cells are looked up by
 * name, so the list names given to Increment must match the names of the enabled lists.
 */
namespace BrasaZa.Inventory.Wpf.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using BrasaZa.Infrastructure;
    using BrasaZa.Inventory.Wpf.Properties;
    using BrasaZa.Toi;
    using Resources = Properties.Resources;

    /// <summary>
    /// Models a unit of file (source) type tag summary data.
    /// </summary>
    public class TotalToiTagSummary : BrasaZaTypeDescriptor
    {
        #region Constants and Fields

        private const string NamePropertyName = "Name";
        private const string StraysPropertyName = "Strays";
        /// <summary>
        /// EPCs already counted as strays; only EPCs matched to no list are added, so each
        /// unmatched EPC adds to Strays at most once per instance.
        /// </summary>
        private readonly HashSet<Epc> _seenAsStray = new HashSet<Epc>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TotalToiTagSummary"/> class.
        /// </summary>
        /// <param name="enabledTagsOfInterestList">Tag of interest list.</param>
        public TotalToiTagSummary(IEnumerable<TagsOfInterest> enabledTagsOfInterestList)
        {
            var namePropertyDescriptor = this.CreateProperty(
                NamePropertyName,
                Resources.TotalToiTagSummary_NameProperty_Value,
                null,
                false);

            this.PropertyDescriptors.Add(namePropertyDescriptor);

            // One cell per enabled list, in enumeration order and named after the list; a list
            // holding 50 tags starts as new IncrementalPercent(50).
            foreach (var enabledTagsOfInterest in enabledTagsOfInterestList)
            {
                var propertyDescriptor = this.CreateProperty(
                    enabledTagsOfInterest.Name,
                    new IncrementalPercent(enabledTagsOfInterest.Tags.Count),
                    null,
                    true);

                this.PropertyDescriptors.Add(propertyDescriptor);
            }

            // Added after all list cells, so Strays is the last property.
            var straysPropertyDescriptor = this.CreateProperty(
                StraysPropertyName,
                new IncrementalCount(),
                null,
                true);

            this.PropertyDescriptors.Add(straysPropertyDescriptor);
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Increments the property value.
        /// </summary>
        /// <param name="epc">Epc of the tag.</param>
        /// <param name="tagsOfInterestNames">Name of the tags of interest that the EPC belongs to.</param>
        public void Increment(Epc epc, IEnumerable<string> tagsOfInterestNames)
        {
            // Materialized once so that Any and foreach do not enumerate the input twice.
            var propertyNames = tagsOfInterestNames.ToList();
            if (propertyNames.Any())
            {
                // An EPC that belongs to two lists increments both cells.
                foreach (var propertyName in propertyNames)
                {
                    var propertyValue = this.GetPropertyValue<IncrementalPercent>(propertyName);
                    propertyValue.IncrementCount(epc);

                    this.SetPropertyValue(propertyName, propertyValue);
                }

                return;
            }

            // HashSet.Add returns false for an EPC already present, so an unmatched EPC read three
            // times raises Strays only once.
            if (!this._seenAsStray.Add(epc))
            {
                return;
            }

            var straysPropertyValue = this.GetPropertyValue<IncrementalCount>(StraysPropertyName);
            straysPropertyValue.IncrementCount(epc);

            this.SetPropertyValue(StraysPropertyName, straysPropertyValue);
        }
        #endregion
    }
}
