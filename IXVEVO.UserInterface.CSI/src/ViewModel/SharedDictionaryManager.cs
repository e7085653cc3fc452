/*
 * Loads a shared WPF resource dictionary from XAML on first access and keeps it in a static field,
 * so every later read returns that same instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    static class SharedDictionaryManager
    {
        internal static ResourceDictionary SharedDictionary
        {
            get
            {

                if (_sharedDictionary == null)
                {
                    Uri mSharedDictionaryUri = new Uri("/zenroTor;component/Resources/Styles/Shared.xaml", UriKind.Relative);
                    // The cast throws InvalidCastException if the XAML's root element is not a
                    // ResourceDictionary.
                    _sharedDictionary = (ResourceDictionary)
                           Application.LoadComponent(mSharedDictionaryUri);
                }
                return _sharedDictionary;
            }
        }


        private static ResourceDictionary _sharedDictionary;
    }
}
