namespace BrasaZa.Infrastructure
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using Prism.Mvvm;

    /// <summary>
    /// A view model that keeps validation errors per property and reports them to bindings.
    /// </summary>
    public abstract class ValidatableBindableBase : BindableBase, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, string[]> _errors = new Dictionary<string, string[]>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Count > 0;

        /// <summary>
        /// Errors of one property, or of all when no name is given.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return GetAllErrors();
            }
            return _errors.TryGetValue(propertyName, out var errors) ? errors : Enumerable.Empty<string>();
        }

        public IEnumerable<string> GetAllErrors() => _errors.Values.SelectMany(e => e).ToList();

        /// <summary>
        /// Replaces the errors of the property the expression names; no errors clears them.
        /// </summary>
        protected void SetErrors<T>(Expression<Func<T>> property, params string[] errors)
        {
            var propertyName = ((MemberExpression)property.Body).Member.Name;
            if (errors == null || errors.Length == 0)
            {
                if (!_errors.Remove(propertyName))
                {
                    return;
                }
            }
            else
            {
                _errors[propertyName] = errors;
            }
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
