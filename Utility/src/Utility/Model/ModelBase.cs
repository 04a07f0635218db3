/*
 * Lets subclasses notify bound listeners by calling OnPropertyChanged with a property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Utility.Model
{
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // A local copy makes the null check and the call see the same delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
