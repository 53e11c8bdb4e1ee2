/*
 * Settings record holding the map file path and tag type list; the constructor starts both empty
 * rather than null.
 */
using System.Collections.Generic;
using BrasaZa.Configuration;

namespace BrasaZa.WamMapper.Configuration
{
    public class WamMapperMapConfig : Settings
    {
        public WamMapperMapConfig()
        {
            TagTypes = new List<TagType>();
            MapFilePath = string.Empty;
        }

        public string MapFilePath { get; set; }

        public List<TagType> TagTypes { get; set; }
    }
}
