// Stand-in for MahApps.Metro's MetroWindow, written from the calls this program makes: the shell and
// the splash screen derive from it; it is a plain WPF window.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls.Dialogs")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
