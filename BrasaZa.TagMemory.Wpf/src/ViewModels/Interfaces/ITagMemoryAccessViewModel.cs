/*
 * Describes what a tag memory view binds to: option lists and selections for memory bank, word
 * offset and word count, the EPC and access password, the words to read or write with an ASCII
 * form, a status code and message, and Prism commands for read, write and clipboard copy.
 */
namespace BrasaZa.TagMemory.Wpf.ViewModels.Interfaces
{
    using System.Collections.ObjectModel;
    using BrasaZa.TagMemory.Enums;
    using Prism.Commands;

    public interface ITagMemoryAccessViewModel
    {
        bool IsRunning { get; }

        string TagModel { get; }
        string Epc { get; set; }
        ObservableCollection<MemoryBank> MemoryBankOptions { get; }
        ObservableCollection<int> WordCountOptions { get; }
        ObservableCollection<int> WordOffsetOptions { get; }
        MemoryBank SelectedMemoryBank { get; set; }
        int SelectedWordCount { get; set; }
        int SelectedWordOffset { get; set; }
        string AccessPassword { get; set; }
        ObservableCollection<TagMemoryWordData> WordList { get; set; }
        string AsciiData { get; set; }
        int AsciiDataMaxLength { get; set; }
        /// <summary>
        /// StatusCodeToColorConverter can turn this value into a green, red or gray brush.
        /// </summary>
        TagOperationStatusCode StatusCode { get; set; }
        string StatusMessage { get; set; }

        DelegateCommand ExecuteReadOperationCommand { get; }
        DelegateCommand ExecuteWriteOperationCommand { get; }
        DelegateCommand CopyToClipboardCommand { get; }
    }
}
