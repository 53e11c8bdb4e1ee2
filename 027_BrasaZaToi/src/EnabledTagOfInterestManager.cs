using System.Collections.Generic;
using System.Linq;
using BrasaZa.Infrastructure;
using BrasaZa.Toi.Interfaces;

namespace BrasaZa.Toi
{
    /// <summary>
    /// Keeps one EPC-to-list lookup across all enabled lists. An EPC may belong to at most one
    /// enabled list.
    /// </summary>
    public class EnabledTagOfInterestManager : IEnabledTagOfInterestManager
    {
        private readonly Dictionary<Epc, (TagOfInterest, TagsOfInterest)> _enabledTags = new Dictionary<Epc, (TagOfInterest, TagsOfInterest)>();
        private readonly List<InternalTagsOfInterest> _enabledTagsOfInterests = new List<InternalTagsOfInterest>();
        private bool _noTags;

        public IReadOnlyCollection<InternalTagsOfInterest> EnabledTagsOfInterest { get => _enabledTagsOfInterests.AsReadOnly(); }

        public void UpdateTagsOfInterestLookup(InternalTagsOfInterest tagsOfInterest)
        {
            // IsEnabled decides the direction: true adds the list's tags to the lookup, false
            // removes them.
            if (tagsOfInterest.IsEnabled)
            {
                List<TagOfInterest> duplicateEnabledTagOfInterests = tagsOfInterest.TagsOfInterest.Tags.Where(t => _enabledTags.ContainsKey(t.Epc)).ToList();

                // Duplicate EPC detected
                if (duplicateEnabledTagOfInterests.Any())
                {
                    tagsOfInterest.IsEnabled = false;
                    throw new DuplicateEnabledTagOfInterestException(Properties.Resources.EnabledTagsOfInterestManager_DuplicateToi, duplicateEnabledTagOfInterests);
                }

                foreach (TagOfInterest toi in tagsOfInterest.TagsOfInterest.Tags)
                {
                    // If the same EPC occurs twice within this one list, Add throws after earlier
                    // tags were already inserted.
                    _enabledTags.Add(toi.Epc, (toi, tagsOfInterest.TagsOfInterest));
                }

                _enabledTagsOfInterests.Add(tagsOfInterest);
            }
            else
            {
                foreach (TagOfInterest toi in tagsOfInterest.TagsOfInterest.Tags)
                {
                    _enabledTags.Remove(toi.Epc);
                }

                _enabledTagsOfInterests.Remove(tagsOfInterest);
            }

            // Cached so the indexer can return quickly when nothing is enabled.
            _noTags = !_enabledTags.Any();
        }

        /// <summary>
        /// Returns (null, null) for an EPC that is not in any enabled list.
        /// </summary>
        public (TagOfInterest, TagsOfInterest) this[Epc epc]
        {
            get
            {
                if (_noTags)
                {
                    return (null, null);
                }

                _enabledTags.TryGetValue(epc, out (TagOfInterest tag, TagsOfInterest tagsOfInterests) tagOfInterest);
                return tagOfInterest;
            }
        }
    }
}
