/*
 * Pairs an EPC with a display color. The EPC alone gives the tag its identity, so Color can change
 * freely without affecting equality or hashing.
 */
using System;
using System.Windows.Media;
using BrasaZa.Infrastructure;

namespace BrasaZa.Toi
{
    public class TagOfInterest : IEquatable<TagOfInterest>
    {
        #region Constructors

        /// <summary>
        /// Without a color argument, Color holds default(Color), the zero value of the struct.
        /// </summary>
        public TagOfInterest(Epc epc, Color color = default(Color))
        {
            Epc = epc;
            Color = color;
        }

        #endregion

        #region Equality

        public bool Equals(TagOfInterest other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two tags with the same EPC and different colors are equal, which is what lets list
            // equality ignore colors.
            return Epc.Equals(other.Epc);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj.GetType() == GetType() && Equals((TagOfInterest) obj);
        }

        public override int GetHashCode()
        {
            return Epc.GetHashCode();
        }

        public static bool operator ==(TagOfInterest left, TagOfInterest right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(TagOfInterest left, TagOfInterest right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            // This text is what the duplicate-tag exception prints for each clashing tag.
            return $"Epc: {Epc}, Color: {Color}";
        }

        #endregion

        public Epc Epc { get; }

        public Color Color { get; set; }
    }
}
