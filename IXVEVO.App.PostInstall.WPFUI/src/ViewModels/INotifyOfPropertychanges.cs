/*
 * Extends INotifyPropertyChanged with two methods, each signalling a change to a property named by
 * string.
 */
using System.ComponentModel;


namespace IXVEVO.App.PostInstall.WPFUI.ViewModels
{
    public interface INotifyOfPropertyChanges: INotifyPropertyChanged
    {
        void NotifyOfPropertyChange(string propertyName);
        void RaisePropertyChangedEventImmediately(string propertyName);
    }
}
