using System.ComponentModel;
using System.Windows;

namespace UIUtility.Controls
{
    /// <summary>
    /// A window that tells its bindings when one of its properties changes.
    /// </summary>
    public class WindowBase : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
