// Stand-in for Caliburn 1.x Caliburn.PresentationFramework.PropertyChangedBase.
using System;
using System.ComponentModel;
using System.Windows;

namespace Caliburn.PresentationFramework
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises PropertyChanged on the application's UI thread.</summary>
        public virtual void NotifyOfPropertyChange(string propertyName)
        {
            var dispatcher = Application.Current == null ? null : Application.Current.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                RaisePropertyChangedEventImmediately(propertyName);
            else
                dispatcher.BeginInvoke(new Action(() => RaisePropertyChangedEventImmediately(propertyName)));
        }

        public virtual void RaisePropertyChangedEventImmediately(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
