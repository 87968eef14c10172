/*
 * Base for view models: NotifyPropertyChanged raises PropertyChanged so bound WPF views refresh,
 * and setters call it with the property name.
 */
using System.ComponentModel;

namespace launcher.Core
{
    internal class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
