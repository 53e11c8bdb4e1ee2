/*
 * An immutable pair of a tag's EPC and TID, with an optional text naming where the tag was last
 * read.
 */
using BrasaZa.Infrastructure;

namespace BrasaZa.Inventory
{
    public class TagInformation
    {
        /// <summary>
        /// This constructor leaves LastReadFrom null.
        /// </summary>
        public TagInformation(Epc epc, Tid tid) 
        {
            Epc = epc;
            Tid = tid;
        }
        public TagInformation(Epc epc, Tid tid, string lastReadFrom) 
        {
            Epc = epc;
            Tid = tid;
            LastReadFrom = lastReadFrom;
        }
        public Epc Epc { get; }
        public Tid Tid { get; }
        public string LastReadFrom { get; }
    }
}
