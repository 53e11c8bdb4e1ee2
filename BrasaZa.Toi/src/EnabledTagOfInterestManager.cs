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
            // removes those the list holds there.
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
                    // An EPC that occurs twice within this one list keeps its last tag.
                    _enabledTags[toi.Epc] = (toi, tagsOfInterest.TagsOfInterest);
                }

                _enabledTagsOfInterests.Add(tagsOfInterest);
            }
            else
            {
                foreach (TagOfInterest toi in tagsOfInterest.TagsOfInterest.Tags)
                {
                    // Only this list's own entries: an EPC that an enabled list holds (which refused
                    // this one) stays with that list.
                    if (_enabledTags.TryGetValue(toi.Epc, out (TagOfInterest, TagsOfInterest) enabled) && enabled.Item2 == tagsOfInterest.TagsOfInterest)
                    {
                        _enabledTags.Remove(toi.Epc);
                    }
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
