using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using BrasaZa.Inventory;
using BrasaZa.Showcases.Events;
using BrasaZa.Showcases.Wpf;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Interfaces;
using BrasaZa.TagMemory.Wpf.Properties;
using BrasaZa.TagMemory.Wpf.ViewModels.Interfaces;
using BrasaZa.UI.Infrastructure;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;

namespace BrasaZa.TagMemory.Wpf.ViewModels
{
	/// <inheritdoc cref="BaseShowcaseViewModel{TTagManager,TModel}" />
	/// <summary>
	///     The view model logic for the Tag Memory Access view
	/// </summary>
	public class TagMemoryAccessViewModel :
		BaseShowcaseViewModel<ITagMemoryDataSourceManager, ITagMemoryDataSource, TagOperationResult>,
		ITagMemoryAccessViewModel, INotifyDataErrorInfo
	{
		/// <summary>
		/// Both the word list and the word count options are sized from this, so the list always
		/// has one entry for every selectable count.
		/// </summary>
		private const int MAX_WORDS = 32;
		/// <summary>
		/// Offset options run from 0 to 100, because Enumerable.Range stops one short of this
		/// count.
		/// </summary>
		private const int MAX_OFFSET = 101;
		private const int HEX_WORD_LENGTH = 4;
		private const string UNREAD_MEMORY_STRING = "....";
		private const string ERROR_STRING = "xxxx";
		private const string NULL_ASCII_IN_HEX = "00";

		//How many hexadecimal characters are needed to represent an ascii character in our memory layout
		private const ushort HEX_CHARS_PER_ASCII_CHAR = 2;

		private IEventAggregator _eventAggregator;
		private ITagLogManager _tagLogManager;
		private string _tagModel;
		private bool _isRunning;
		private string _epc;
		private ObservableCollection<MemoryBank> _memoryBankOptions;
		private MemoryBank _selectedMemoryBank;
		private int _selectedWordCount;
		private TagInformation _tagInfo;
		private int _asciiDataMaxLength;
		private string _asciiData;
		private string _statusMessage;
		private TagOperationStatusCode _statusCode;
		private readonly Dictionary<string, List<string>> _errorsByPropertyName =
			new Dictionary<string, List<string>>();

		public TagMemoryAccessViewModel(
			ITagMemoryDataSourceManager tagMemoryDataSourceManager,
			IEventAggregator eventAggregator,
			IRegionManager regionManager,
			IDispatcherWrapper dispatcherWrapper,
			ITagLogManager tagLogManager
		) : base(
				  tagMemoryDataSourceManager,
				  eventAggregator,
				  regionManager,
				  dispatcherWrapper,
				  tagLogManager) 
		{
			_eventAggregator = eventAggregator;
			_eventAggregator.GetEvent<EnabledReadersChangedEvent>().Subscribe(OnEnabledReadersChanged);
			_eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Subscribe(ShowcaseStartRequested);
			_eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Subscribe(() => IsRunning = false);
			_tagLogManager = tagLogManager;
			SetupMemoryBankComboBox();
			SetupWordCountComboBox();
			SetupWordOffsetComboBox();
			TagModel = TagUtilities.IdentifyTag();
			ExecuteReadOperationCommand = new DelegateCommand(ExecuteReadOperation, CanExecuteReadOperation);
			ExecuteWriteOperationCommand = new DelegateCommand(ExecuteWriteOperation, CanExecuteWriteOperation);
			CopyToClipboardCommand = new DelegateCommand(CopyToClipboard);
			InitializeWordList();
		}

		private void SetupWordOffsetComboBox()
		{
			WordOffsetOptions =new ObservableCollection<int>(Enumerable.Range(0, MAX_OFFSET).ToList());
			SelectedWordOffset = WordOffsetOptions.First();
		}

		private void SetupWordCountComboBox()
		{
			WordCountOptions = new ObservableCollection<int>(Enumerable.Range(1, MAX_WORDS).ToList());
			SelectedWordCount = WordCountOptions.First();
		}

		/// <summary>
		/// With no TID data every bank is offered; with one, the TID and User banks are added
		/// unless a known model lists a length of zero for them.
		/// </summary>
		private void SetupMemoryBankComboBox(TagInformation tagInfo = null)
		{
			if (tagInfo == null || tagInfo.Tid == null || tagInfo.Tid.Count == 0)
			{
				MemoryBankOptions = new ObservableCollection<MemoryBank>{ MemoryBank.Reserved, MemoryBank.Epc, MemoryBank.User, MemoryBank.Tid };
			}
			else
			{
				MemoryBankOptions = new ObservableCollection<MemoryBank> { MemoryBank.Reserved, MemoryBank.Epc };
				if(!TagUtilities.tidToLengthDictionary.ContainsKey(tagInfo.Tid.TIDModelSection) ||
				   TagUtilities.tidToLengthDictionary[tagInfo.Tid.TIDModelSection]["Reserved"] > 0)
				{
					MemoryBankOptions.Add(MemoryBank.Tid);
				}
				if (!TagUtilities.tidToLengthDictionary.ContainsKey(tagInfo.Tid.TIDModelSection) ||
					TagUtilities.tidToLengthDictionary[tagInfo.Tid.TIDModelSection]["User"] > 0)
				{
					MemoryBankOptions.Add(MemoryBank.User);
				}
			}
			SelectedMemoryBank = MemoryBankOptions.First();
		}

		private void ShowcaseStartRequested()
		{
			// Every showcase gets this event, so only the active one answers; errors on the EPC
			// deny the start.
			if (_isActiveShowcase)
			{
				IsRunning = true;
				if (HasErrors)
				{
					_eventAggregator.GetEvent<ShowcaseStartDeniedEvent>().Publish($"{Resources.TagMemory_ErrorGeneralEPCProblem}");
					return;
				}
					_eventAggregator.GetEvent<ShowcaseStartApprovedEvent>().Publish();
			}
		}

		protected override async Task StartAsync()
		{
			ValidateEpcIsAllHex();
			var nullLogger = _tagLogManager.GetNullLogger();
			await base.StartAsync();
			_eventAggregator.GetEvent<ShowcaseStartFinishedEvent>().Publish();
		}

		protected override async Task StopAsync()
		{
			await base.StopAsync();
			_eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Publish();
		}

		private void InitializeWordList()
		{
			WordList = new ObservableCollection<TagMemoryWordData>();
			for (int i = 0; i < MAX_WORDS; i++)
			{
				WordList.Add(new TagMemoryWordData(UNREAD_MEMORY_STRING, i < SelectedWordCount));
			}
		}

		#region UI Bound Controls

		/// <summary>
		/// String representation of tag model
		/// </summary>
		public string TagModel
		{
			get => _tagModel;
			set => SetProperty(ref _tagModel, value);
		}

		/// <summary>
		/// Indicates if a read or write operation is currently in progress.
		/// </summary>
		public bool IsRunning
		{
			get => _isRunning;
			set => SetProperty(ref _isRunning, value);
		}

		/// <summary>
		/// EPC of the tag
		/// </summary>
		public string Epc
		{
			get => _epc;
			set
			{
				SetProperty(ref _epc, value);
				ValidateEpcAll();
			}
		}

		/// <summary>
		/// Memory bank options rendered on ComboBox
		/// </summary>
		public ObservableCollection<MemoryBank> MemoryBankOptions
		{
			get => _memoryBankOptions;
			private set => SetProperty(ref _memoryBankOptions, value);
		}

		/// <summary>
		/// Word Count options rendered on ComboBox
		/// </summary>
		public ObservableCollection<int> WordCountOptions { get; private set; }

		/// <summary>
		/// Word Offset options rendered on ComboBox
		/// </summary>
		public ObservableCollection<int> WordOffsetOptions { get; private set; }

		/// <summary>
		/// Selected memory bank
		/// </summary>
		public MemoryBank SelectedMemoryBank
		{
			get => _selectedMemoryBank;
			set => SetProperty(ref _selectedMemoryBank, value);
		}

		/// <summary>
		/// Selected memory size from MemoryComboBox
		/// </summary>
		public int SelectedWordCount
		{
			get => _selectedWordCount;
			set
			{
				SetProperty(ref _selectedWordCount, value);
				// Each word holds 4 hex chars and each ASCII char takes 2, so the text box allows
				// two chars per word: 5 words allow 10 chars.
				AsciiDataMaxLength = value * HEX_WORD_LENGTH / HEX_CHARS_PER_ASCII_CHAR;
				EnableWordList();
			}
		}

		public int SelectedWordOffset { get; set; }

		public string AccessPassword { get; set; }

		private void EnableWordList()
		{
			if (WordList != null)
			{
				for (int i = 0; i < WordList.Count; i++)
				{
					WordList[i].IsEnabled = i < SelectedWordCount;
				}
			}
		}

		private void SetWordList(string wordString)
		{
			if (WordList != null)
			{
				for (int i = 0; i < WordList.Count; i++)
				{
					WordList[i].WordData = wordString;
				}
			}
		}

		/// <inheritdoc/>
		/// <summary>
		///     A property indicating what the Showcase name is.
		/// </summary>
		protected override string ShowcaseName => Resources.TagMemory_ShowcaseName;

		/// <summary>
		/// Returned TagMemory data from results
		/// </summary>
		public ObservableCollection<TagMemoryWordData> WordList { get; set; }

		/// <summary>
		/// Max length for the Ascii text box, depending on how many words the user has requested in the memory box.
		/// </summary>
		public int AsciiDataMaxLength
		{
			get => _asciiDataMaxLength;

			set => SetProperty(ref _asciiDataMaxLength, value);
		}

		/// <summary>
		/// Data from found tag in ascii.
		/// </summary>
		public string AsciiData
		{
			get => _asciiData;
			set
			{
				SetProperty(ref _asciiData, value);
				// While an operation runs, AsciiData is set from tag results, and the words have
				// already been filled from the raw hex, so they are not rebuilt from the text.
				if(!IsRunning)
					UpdateMemoryBoxes(value);
			}
		}

		/// <summary>
		/// Packs typed text into the word boxes, two chars per word, each as two hex digits: "ABC"
		/// gives "4142" then "4300", and the remaining enabled words become "0000". Text longer
		/// than twice the word list count would index past the list.
		/// </summary>
		private void UpdateMemoryBoxes(string asciiString)
		{
			var chars = asciiString.ToCharArray();
			ushort j = 0;
			ushort k = 0;

			foreach (var c in chars)
			{
				// j is the char's slot in word k (0 is high byte, 1 is low byte); the old word
				// text sits after the inserted hex and is cut off below.
				var stringToConvert = new StringBuilder(WordList[k].WordData);
				// Convert the char to its integer value.
				var asciiVal = Convert.ToInt32(c);

				// X2 gives two digits only for values up to 0xFF; a wider char yields more digits
				// and shifts the word contents.
				var hexValue = asciiVal.ToString("X2");

				//Insert the hex character into the correct position
				stringToConvert.Insert(j * HEX_CHARS_PER_ASCII_CHAR, hexValue);

				//Convert inserted string to hex
				WordList[k].WordData = j == 1 ? stringToConvert.ToString(0, HEX_WORD_LENGTH) : stringToConvert.ToString(0, HEX_CHARS_PER_ASCII_CHAR);
				
				if (j == 0)
				{
					j++;
				}
				else
				{
					k++;
					j = 0;
				}
			}

			// Fill in last missing hex char
			if (j == 1)
			{
				var stringToConvert = new StringBuilder(WordList[k].WordData);

				//Insert the hex character into the correct position
				stringToConvert.Insert(j * HEX_CHARS_PER_ASCII_CHAR, NULL_ASCII_IN_HEX);

				//Convert inserted string to hex
				WordList[k].WordData = stringToConvert.ToString(0, HEX_WORD_LENGTH);
				k++;
			}

			//set remaining enabled memory boxes to 0
			for (int l = k; l < WordList.Count; l++)
			{
				if (WordList[l].IsEnabled)
				{
					WordList[l].WordData = "0000";
				}
			}
		}

		private void ClearStatusMessage()
		{
			StatusCode = TagOperationStatusCode.Success;
			StatusMessage = "";
		}

		public string StatusMessage
		{
			get => _statusMessage;
			set => SetProperty(ref _statusMessage, value);
		}

		public TagOperationStatusCode StatusCode
		{
			get => _statusCode;
			set => SetProperty(ref _statusCode, value);
		}

		/// <summary>
		///     Command is used to execute read operation
		/// </summary>
		public DelegateCommand ExecuteReadOperationCommand { get; }

		/// <summary>
		///     Command is used to execute write operation
		/// </summary>
		public DelegateCommand ExecuteWriteOperationCommand { get; }

		/// <summary>
		/// Command is used to copy returned tag read data to clipboard for easy pasting
		/// </summary>
		public DelegateCommand CopyToClipboardCommand { get; }
		#endregion UI Bound Controls
		
		private void ExecuteReadOperation()
		{
			// Marks every word as unread before the request so stale values are not shown while
			// the read runs.
			SetWordList(UNREAD_MEMORY_STRING);
			ClearStatusMessage();
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.MemoryBank = SelectedMemoryBank;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.Epc = Epc;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.WordCount = SelectedWordCount;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.WordOffset = SelectedWordOffset;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.AccessPassword = AccessPassword;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.OperationType = TagOperationType.Read;
			_eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Publish();
		}

		private void ExecuteWriteOperation()
		{
			ClearStatusMessage();
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.MemoryBank = SelectedMemoryBank;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.Epc = Epc;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.WordCount = SelectedWordCount;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.WordOffset = SelectedWordOffset;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.AccessPassword = AccessPassword;
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.OperationType = TagOperationType.Write;
			// Only enabled words are sent, joined in order; their count matches SelectedWordCount
			// as set by EnableWordList.
			DataSourceManager.EnabledDataSource.TagMemoryAccessConfiguration.WriteData = string.Join(string.Empty, WordList.Where(wl => wl.IsEnabled).Select(wl => wl.WordData));
			_eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Publish();
		}


		private void CopyToClipboard()
		{
			// Copies the same enabled-words hex string that a write would send.
			Clipboard.SetText(string.Join(string.Empty, WordList.Where(wl => wl.IsEnabled).Select(wl => wl.WordData)));
			StatusCode = TagOperationStatusCode.Success;
			StatusMessage = "SUCCESS: Memory contents copied to clipboard!";
		}

		private void OnEnabledReadersChanged()
		{
			ExecuteReadOperationCommand.RaiseCanExecuteChanged();
			ExecuteWriteOperationCommand.RaiseCanExecuteChanged();
		}

		private bool CanExecuteReadOperation()
		{
			return DataSourceManager.EnabledDataSource != null;
		}

		private bool CanExecuteWriteOperation()
		{
			return DataSourceManager.EnabledDataSource != null;
		}

		/// <inheritdoc />
		/// <summary>
		///     Allows navigation between Showcases.
		/// </summary>
		/// <param name="navigationContext"></param>
		public override bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		/// <inheritdoc />
		/// <summary>
		///     Called when the view is navigated to.
		/// </summary>
		/// <param name="navigationContext"></param>
		public override void OnNavigatedTo(NavigationContext navigationContext)
		{
			base.OnNavigatedTo(navigationContext);
			// TagInformation is optional; without it the EPC is cleared and every memory bank is
			// offered.
			_tagInfo = navigationContext.Parameters["TagInformation"] as TagInformation;
			Epc = _tagInfo != null ? _tagInfo.Epc.ToString() : string.Empty;
			TagModel = TagUtilities.IdentifyTag(_tagInfo);
			SetupMemoryBankComboBox(_tagInfo);
		}

		#region Tag and Reader Event Handling

		/// <inheritdoc />
		/// <summary>
		///     When overridden in derived classes process the ReaderEvent.
		/// </summary>
		/// <param name="readerEvent">The reader event to process.</param>
		protected override void ReaderEventReceived(BrasaZa.DataSources.ReaderEvent readerEvent)
		{
		}

		/// <summary>
		/// When overridden in derived classes process the TagOperationResult.
		/// </summary>
		/// <param name="tagOperationResult">The TagOperationResult to process.</param>
		protected override void TagReceivedReport(TagOperationResult tagOperationResult)
		{
			StatusCode = tagOperationResult.StatusCode;
			StatusMessage = tagOperationResult.StatusMessage;
			// Cleared first so the text and words from an earlier result do not stay when this one
			// fails.
			AsciiData = string.Empty;

			if (StatusCode.Equals(TagOperationStatusCode.Error))
			{
				SetWordList(ERROR_STRING);
			}
			else
			{
				// Splits the data into 4-char words; a leftover shorter than 4 chars is dropped,
				// and more words than the list holds would index past it.
				List<string> splitTagData = Enumerable.Range(0, tagOperationResult.Data.Length / HEX_WORD_LENGTH)
					.Select(i => tagOperationResult.Data.Substring(i * HEX_WORD_LENGTH, HEX_WORD_LENGTH)).ToList();
				for (int i = 0; i < splitTagData.Count; i++)
				{
					WordList[i].WordData = splitTagData[i];
				}
				// Set after the words are filled; AsciiData runs UpdateMemoryBoxes only when
				// IsRunning is false.
				AsciiData = TranslateHexStringToAscii(tagOperationResult.Data);
			}
			_eventAggregator.GetEvent<ShowcaseStopRequestedEvent>().Publish();
		}

		private static string TranslateHexStringToAscii(string hexString)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Odd-length hex gives an empty string rather than a partial decode. 00 bytes are
			// skipped, so padding does not show up in the text.
			if (hexString.Length % 2 == 0)
			{
				for (int i = 0; i < hexString.Length; i += 2)
				{
					string hexChar = hexString.Substring(i, 2);
					if (!hexChar.Equals(NULL_ASCII_IN_HEX))
					{
						stringBuilder.Append(Convert.ToChar(Convert.ToUInt32(hexChar, 16)));
					}
				}
			}

			return stringBuilder.ToString();
		}
		#endregion Tag and Reader Event Handling

		#region INotifyDataErrorInfo

		/// <summary>
		///     Occurs when the validation errors have changed for a property or for the entire entity.
		/// </summary>
		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

		/// <summary>
		///     Gets a value that indicates whether the entity has validation errors.
		/// </summary>
		public bool HasErrors => _errorsByPropertyName.Any();

		/// <summary>
		///     Gets the validation errors for a specified property or for the entire entity.
		/// </summary>
		/// <param name="propertyName">
		///     The name of the property to retrieve validation errors for; or null or
		///     System.String.Empty, to retrieve entity-level errors.
		/// </param>
		public IEnumerable GetErrors(string propertyName = nameof(Epc))
		{
			if (!_errorsByPropertyName.ContainsKey(propertyName)) return null;
			return _errorsByPropertyName[propertyName];
		}

		/// <summary>
		/// Errors are cleared first so each change of EPC is judged only on its new value; the
		/// command states are refreshed after.
		/// </summary>
		private void ValidateEpcAll()
		{
			ClearErrors(nameof(Epc));
			ValidateEPCIsSet();
			ValidateEpcIsAllHex();
			ValidateEpcMaxLength();
			RaiseCommandEvents();
		}

		private void RaiseCommandEvents()
		{
			ExecuteReadOperationCommand.RaiseCanExecuteChanged();
			ExecuteWriteOperationCommand.RaiseCanExecuteChanged();
		}

		private void ValidateEPCIsSet()
		{
			if (string.IsNullOrEmpty(_epc))
			{
				AddError(nameof(Epc), Resources.TagMemory_ErrorEmptyEPC);
			}
		}

		private void AddError(string propertyName, string errString)
		{
			if (!_errorsByPropertyName.ContainsKey(propertyName))
				_errorsByPropertyName[propertyName] = new List<string>();

			// Keeps each message once even when validation runs again without clearing.
			if (!_errorsByPropertyName[propertyName].Contains(errString))
				_errorsByPropertyName[propertyName].Add(errString);
		}

		private void ValidateEpcMaxLength()
		{
			if (Epc != null && Epc.Length > 124)
			{
				AddError(nameof(Epc), Resources.TagMemory_ErrorInvalidLengthEPC);
			}
		}

		private void ValidateEpcIsAllHex()
		{
			// Needs one or more hex digits with nothing else; an empty string fails this as well
			// as the IsSet check.
			if (Epc != null && !Regex.IsMatch(_epc, @"\A\b[0-9a-fA-F]+\b\Z"))
			{
				AddError(nameof(Epc), Resources.TagMemory_ErrorInvalidHexEPC);
			}
		}

		private void OnErrorsChanged(string propertyName)
		{
			ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
		}

		private void ClearErrors(string propertyName)
		{
			if (_errorsByPropertyName.ContainsKey(propertyName))
			{
				_errorsByPropertyName.Remove(propertyName);
				OnErrorsChanged(propertyName);
			}
		}

		#endregion INotifyDataErrorInfo
	}
}
