/*
 * Wraps a named tag list with an on/off flag and a version from VersionedData, and raises
 * PropertyChanged when the flag changes. Two instances are equal when their names match ignoring
 * case and their tags hold the same EPCs in the same order; colors play no part. The hash uses
 * only the name, so equal instances always hash alike.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using BrasaZa.Configuration;
using Semver;

namespace BrasaZa.Toi
{
    public class InternalTagsOfInterest : VersionedData, INotifyPropertyChanged, IEquatable<InternalTagsOfInterest>
    {
        private bool _isEnabled;

        #region Constructors

        public InternalTagsOfInterest(TagsOfInterest tagsOfInterest, SemVersion version)
        {
            TagsOfInterest = tagsOfInterest ?? throw new ArgumentNullException(nameof(tagsOfInterest));
            // A new list starts enabled. Because the field begins false, this goes through
            // SetProperty and fires PropertyChanged, though no handler can be attached yet.
            IsEnabled = true;
            Version = version;
        }

        #endregion

        public TagsOfInterest TagsOfInterest { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        #region Equality

        public bool Equals(InternalTagsOfInterest other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Lists named "Dock" and "DOCK" that hold EPCs A then B are equal even if their colors
            // differ, but a list that holds B then A is not.
            return string.Equals(TagsOfInterest.Name, other.TagsOfInterest.Name, StringComparison.InvariantCultureIgnoreCase)
                && TagsOfInterest.Tags.SequenceEqual(other.TagsOfInterest.Tags);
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

            return obj.GetType() == GetType() && Equals((InternalTagsOfInterest) obj);
        }

        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(TagsOfInterest.Name);
        }

        public static bool operator ==(InternalTagsOfInterest left, InternalTagsOfInterest right)
        {
            // Static object.Equals handles null on either side before it reaches the virtual
            // Equals, so null == null is true.
            return Equals(left, right);
        }

        public static bool operator !=(InternalTagsOfInterest left, InternalTagsOfInterest right)
        {
            return !Equals(left, right);
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // An unchanged value returns false and raises no event, so setting IsEnabled to its
            // current value notifies nobody.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
