/*
 * Code-behind for the memory access view that only loads its XAML content.
 */
using System.Windows.Controls;

namespace BrasaZa.TagMemory.Wpf.Views
{
	public partial class TagMemoryAccessView : UserControl
	{
		public TagMemoryAccessView()
		{
			InitializeComponent();
		}
	}
}
