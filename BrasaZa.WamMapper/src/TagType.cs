/*
 * Bindable tag model entry whose equality and hashing use only its number and name, so entries
 * that differ only in the Display flag compare equal.
 */
using System;
using Prism.Mvvm;

namespace BrasaZa.WamMapper
{
    public class TagType : BindableBase, IEquatable<TagType>
    {
        private string _tagModelNumber;
        private string _tagModelName;
        private bool _display;

        public string TagModelNumber
        {
            get { return _tagModelNumber; }
            set => SetProperty(ref _tagModelNumber, value);
        }

        public string TagModelName
        {
            get { return _tagModelName; }
            set => SetProperty(ref _tagModelName, value);
        }

        public bool Display
        {
            get { return _display; }
            set => SetProperty(ref _display, value);
        }

        public TagType()
        {
            // New entries start visible.
            Display = true;
        }

        public TagType Copy()
        {
            // Builds a separate instance with the same three values, which compares equal to this
            // one.
            return new TagType {TagModelNumber = TagModelNumber, TagModelName = TagModelName, Display = Display };
        }

        public bool Equals(TagType other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return string.Equals(TagModelNumber, other.TagModelNumber) && string.Equals(TagModelName, other.TagModelName);
        }

        public override bool Equals(object obj)
        {
            // Requires the exact runtime type, so a subclass instance never equals a TagType.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((TagType) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes the two string hashes with the multiplier 397; with both values null the
                // result is 0.
                return ((TagModelNumber != null ? TagModelNumber.GetHashCode() : 0) * 397) ^ (TagModelName != null ? TagModelName.GetHashCode() : 0);
            }
        }

        public static bool operator ==(TagType left, TagType right)
        {
            // Two null operands compare equal; a null left side against any instance gives false.
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }

        public static bool operator !=(TagType left, TagType right)
        {
            return !(left == right);
        }
    }
}
