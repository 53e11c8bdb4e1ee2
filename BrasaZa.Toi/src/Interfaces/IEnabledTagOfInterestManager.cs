/*
 * Lookup of enabled lists: an update enables or disables a list, and the indexer finds an EPC's
 * tag and owning list.
 */
using System.Collections.Generic;
using BrasaZa.Infrastructure;

namespace BrasaZa.Toi.Interfaces
{
    public interface IEnabledTagOfInterestManager
    {
        void UpdateTagsOfInterestLookup(InternalTagsOfInterest tagsOfInterest);

        (TagOfInterest, TagsOfInterest) this[Epc epc]
        {
            get;
        }

        IReadOnlyCollection<InternalTagsOfInterest> EnabledTagsOfInterest { get; }
    }
}
