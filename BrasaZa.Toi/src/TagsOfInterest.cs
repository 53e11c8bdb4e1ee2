/*
 * A named list of tags. The name may not be null or blank, and the supplied tags are copied into a
 * new list; null gives an empty one.
 */
using System;
using System.Collections.Generic;
using BrasaZa.Configuration;

namespace BrasaZa.Toi
{
    public class TagsOfInterest : VersionedData
    {
        public TagsOfInterest(string name, IEnumerable<TagOfInterest> tagsOfInterests = null)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(Properties.Resources.TagsOfInterest_InvalidNameError, nameof(name));
            }

            Name = name;
            Tags = tagsOfInterests == null ? new List<TagOfInterest>() : new List<TagOfInterest>(tagsOfInterests);
        }

        public string Name { get; }

        public List<TagOfInterest> Tags { get; }
    }
}
