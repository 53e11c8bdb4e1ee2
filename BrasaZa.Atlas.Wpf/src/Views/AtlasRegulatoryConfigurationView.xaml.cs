/*
 * Code-behind for the regulatory configuration view, which only loads its XAML content.
 */
using System.Windows.Controls;

namespace BrasaZa.Atlas.Wpf.Views
{
	public partial class AtlasRegulatoryConfigurationView : UserControl
	{
		public AtlasRegulatoryConfigurationView()
		{
			InitializeComponent();
		}
	}
}
