/*
 * Holds the tag-logging settings: whether logging and the unique-tag log are on, the save folder
 * and the file-name prefix. Each setter goes through SetProperty, which stores the value and
 * raises PropertyChanged only when it differs from the current one.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BrasaZa.Configuration;

namespace BrasaZa.TagLogging
{
    public class TagLoggingConfiguration : Settings, INotifyPropertyChanged
    {
        private bool _enableTagLogging;
        private bool _enableUniqueTagLog;
        private string _savePath;
        private string _prefix;

        /// <summary>
        /// Prefix starts empty rather than null. TagLogManager calls IndexOfAny and
        /// IsNullOrWhiteSpace on it.
        /// </summary>
        public TagLoggingConfiguration()
        {
            Prefix = string.Empty;
            // Default folder is BrasaZa\TagLogs under the user's documents folder.
            SavePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "BrasaZa", "TagLogs");
        }

        public bool EnableTagLogging
        {
            get => _enableTagLogging; set => SetProperty(ref _enableTagLogging, value);
        }

        public bool EnableUniqueTagLog
        {
            get => _enableUniqueTagLog; set => SetProperty(ref _enableUniqueTagLog, value);
        }

        public string SavePath
        {
            get => _savePath; set => SetProperty(ref _savePath, value);
        }

        public string Prefix
        {
            get => _prefix; set => SetProperty(ref _prefix, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Uses object.Equals, so setting the same value, including null over null, returns false
        /// and raises no event. CallerMemberName fills in the calling property's name.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value,
            [CallerMemberName] string propertyName = null)
        {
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
    }
}
