// Stand-in for the MahApps.Metro package (not served here): a plain ProgressRing control under the
// package's XAML namespace, nothing more.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class ProgressRing : Control
    {
    }
}
