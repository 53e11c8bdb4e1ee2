/*
 * Subclasses call CreateProperty for each column and add the returned descriptor to
 * PropertyDescriptors. They then read and change values with GetPropertyValue and
 * SetPropertyValue. The nested descriptor sends a grid's reads and writes to the same name-keyed
 * store. Each write raises PropertyChanged with the property's name, so bound cells refresh.
 */
namespace BrasaZa.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// A row whose properties are made at run time: a grid bound to it shows one column per
    /// descriptor in PropertyDescriptors, in that order.
    /// </summary>
    public abstract class BrasaZaTypeDescriptor : CustomTypeDescriptor, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the current value of every column of this row, keyed by property name.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CreateProperty does not add to this list, so a column only appears once its descriptor
        /// is added here.
        /// </summary>
        protected List<PropertyDescriptor> PropertyDescriptors { get; } = new List<PropertyDescriptor>();

        /// <summary>
        /// Builds a new collection from the list on each call, so later changes to the list show up
        /// on the next call.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties() => new PropertyDescriptorCollection(PropertyDescriptors.ToArray());

        /// <summary>
        /// Attribute filters are ignored; every column is always returned.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) => GetProperties();

        /// <summary>
        /// Stores the value under the name and returns a descriptor that reads and writes it.
        /// </summary>
        protected PropertyDescriptor CreateProperty(string name, object value, string displayName = null, bool isReadOnly = true)
        {
            _values[name] = value;
            // The column type comes from the first value: ("Rssi", -55.0) gives a double column,
            // and a null value gives object. Reusing a name overwrites the stored value.
            return new ValuePropertyDescriptor(name, displayName ?? name, value?.GetType() ?? typeof(object), isReadOnly);
        }

        /// <summary>
        /// Throws for a name that was never stored, or when the stored value is not a T.
        /// </summary>
        protected T GetPropertyValue<T>(string name) => (T)_values[name];

        protected void SetPropertyValue(string name, object value)
        {
            _values[name] = value;
            // Raises the notification even when the new value equals the old one.
            OnPropertyChanged(name);
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private class ValuePropertyDescriptor : PropertyDescriptor
        {
            private readonly string _displayName;
            private readonly Type _propertyType;
            private readonly bool _isReadOnly;

            public ValuePropertyDescriptor(string name, string displayName, Type propertyType, bool isReadOnly) : base(name, null)
            {
                _displayName = displayName;
                _propertyType = propertyType;
                _isReadOnly = isReadOnly;
            }

            public override string DisplayName => _displayName;

            /// <summary>
            /// Uses the base type, so one descriptor class serves every subclass; GetValue and
            /// SetValue cast the component to it.
            /// </summary>
            public override Type ComponentType => typeof(BrasaZaTypeDescriptor);

            public override bool IsReadOnly => _isReadOnly;

            public override Type PropertyType => _propertyType;

            /// <summary>
            /// These columns have no default to reset to, so ResetValue does nothing.
            /// </summary>
            public override bool CanResetValue(object component) => false;

            public override object GetValue(object component) => ((BrasaZaTypeDescriptor)component).GetPropertyValue<object>(Name);

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value) => ((BrasaZaTypeDescriptor)component).SetPropertyValue(Name, value);

            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
