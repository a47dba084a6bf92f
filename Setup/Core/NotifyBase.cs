/*
 * Gives classes change notification: a property setter calls SetProperty, which stores the value
 * and raises PropertyChanged with the calling property's name, but only when the value differs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Bootstrapper.Core
{
    /// <summary>
    /// A base that raises PropertyChanged when a property's value changes.
    /// </summary>
    public abstract class NotifyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // An equal value returns false without raising the event, so setting a property to its
            // current value sends no redundant update.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
