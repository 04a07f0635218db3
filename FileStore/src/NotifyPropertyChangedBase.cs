using System;
using System.ComponentModel;

/// <summary>
/// Base of the models bound to the view.
/// </summary>
[Serializable]
public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
{
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged for the given property name.
    /// </summary>
    /// <param name="name">string type. The property name.</param>
    protected void OnPropertyChanged(string name)
    {
        PropertyChangedEventHandler handler = PropertyChanged;

        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
