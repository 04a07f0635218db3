/*
 * WPF user control whose visual content is defined in XAML markup.
 */
using System.Windows.Controls;

namespace App.Progress
{
    public sealed partial class ProgressView : UserControl
    {
        public ProgressView()
        {
            // Builds the XAML-declared content; without this call, the control renders empty.
            this.InitializeComponent();
        }
    }
}
