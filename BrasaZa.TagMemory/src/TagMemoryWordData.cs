/*
 * Bindable holder for one word of tag memory as text, plus an enabled flag; by default the text is
 * "...." and the word is disabled.
 */
using Prism.Mvvm;

namespace BrasaZa.TagMemory
{
    public class TagMemoryWordData : BindableBase
    {
        private string _wordData;
        private bool _isEnabled;

        public TagMemoryWordData(string wordData = "....", bool isEnabled = false)
        {
            WordData = wordData;
            IsEnabled = isEnabled;
        }

        public string WordData
        {
            get { return _wordData; }
            set { SetProperty(ref _wordData, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }
    }
}
