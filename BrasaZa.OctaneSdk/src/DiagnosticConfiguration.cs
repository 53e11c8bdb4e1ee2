/*
 * Holds the settings for diagnostic captures from a reader: where files are saved, a file name
 * prefix, a capture window and the login used. It raises PropertyChanged whenever one of them
 * takes a new value.
 */
using BrasaZa.Configuration;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace BrasaZa.OctaneSdk
{
    public class DiagnosticConfiguration : Settings, INotifyPropertyChanged
    {
        private string _savePath;
        private string _prefix;
        private int _captureWindow;
        private string _username;
        private string _password;

        /// <summary>
        /// Defaults give an empty file prefix, a capture window of 1, the reader's root login and a
        /// Diagnostics folder under the user's Personal folder.
        /// </summary>
        public DiagnosticConfiguration() : base()
        {
            Prefix = string.Empty;
            CaptureWindow = 1;
            Username = "root";
            Password = "impinj";
            // The save folder defaults to BrasaZa\Diagnostics under the user's Personal folder;
            // this only builds the path string.
            SavePath = Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                "BrasaZa",
                "Diagnostics");
        }

        public string SavePath
        {
            get { return _savePath; }
            set { SetProperty(ref _savePath, value); }
        }

        public string Prefix
        {
            get { return _prefix; }
            set { SetProperty(ref _prefix, value); }
        }

        public int CaptureWindow
        {
            get { return _captureWindow; }
            set { SetProperty(ref _captureWindow, value); }
        }

        /// <summary>
        /// The reader login the captures use.
        /// </summary>
        public string Username
        {
            get { return _username; }
            set { SetProperty(ref _username, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // object.Equals treats two nulls as equal and calls Equals for non-null values, so
            // assigning the current value returns false and raises no event.
            if (object.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            // The field is written before the event fires, so handlers that read the property see
            // the new value; CallerMemberName supplies the property's own name.
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
