/*
 * Declares a TextBox subclass that adds no members, so it behaves exactly as TextBox.
 */
using System.Windows.Controls;

namespace UIUtility.Controls
{
    public class TouchEnabledTextBox : TextBox
    {
    }
}
