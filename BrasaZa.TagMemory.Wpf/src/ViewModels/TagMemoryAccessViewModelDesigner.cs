/*
 * Supplies fixed sample values so the XAML designer and Blend can render the memory access view
 * without a reader, container or event aggregator. Most setters are empty, so design-time bindings
 * cannot change what is shown. Members without a sample value keep their defaults.
 */
using System.Collections.ObjectModel;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Wpf.ViewModels.Interfaces;
using Prism.Commands;

namespace BrasaZa.TagMemory.Wpf.ViewModels
{
	/// <inheritdoc />
	/// <summary>
	///     The designer view model for the xaml designer and blend
	/// </summary>
	public class TagMemoryAccessViewModelDesigner : ITagMemoryAccessViewModel
	{
		public string TagModel => "Unknown Tag Model";

		public string Epc
		{
			get => "0123-4567-89AB-CDEF";
			set { }
		}

		/// <summary>
		/// Each get builds a new 32-word collection, the same slot count as the live view model.
		/// The first four slots are enabled, the next four are disabled and hold letters, and the
		/// rest show the unread placeholder.
		/// </summary>
		public ObservableCollection<TagMemoryWordData> WordList
		{
			get
			{
				return new ObservableCollection<TagMemoryWordData>
				{
					new TagMemoryWordData("ABCD", true),
					new TagMemoryWordData("EFGH", true),
					new TagMemoryWordData("IJKL", true),
					new TagMemoryWordData("MNOP", true),
					new TagMemoryWordData("QRST", false),
					new TagMemoryWordData("UVWX", false),
					new TagMemoryWordData("YZAB", false),
					new TagMemoryWordData("CDEF", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
					new TagMemoryWordData("....", false),
				};
			}
			set { }
		}

		/// <summary>
		/// These have no setter or initializer and stay null, so the bound combo boxes offer no
		/// choices at design time.
		/// </summary>
		public ObservableCollection<MemoryBank> MemoryBankOptions { get; }
		public ObservableCollection<int> WordCountOptions { get; }
		public ObservableCollection<int> WordOffsetOptions { get; }

		public MemoryBank SelectedMemoryBank { get; set; }

		public int SelectedWordCount { get; set; }

		public int SelectedWordOffset { get; set; }

		public string StatusMessage
		{
			get => "This is the status message";
			set { }
		}

		/// <summary>
		/// The commands also stay null, so bound buttons have nothing to run.
		/// </summary>
		public DelegateCommand ExecuteReadOperationCommand { get; }
		public DelegateCommand ExecuteWriteOperationCommand { get; }
		public DelegateCommand CopyToClipboardCommand { get; }
		/// <summary>
		/// Always false, so the view renders in its idle state.
		/// </summary>
		public bool IsRunning => false;

		public string AccessPassword { get; set; }

		public TagOperationStatusCode StatusCode { get; set; }

		public string AsciiData { get; set; }

		public int AsciiDataMaxLength { get; set; }
	}
}
