/*
 * Declares the handler signature for locale-change events, taking a sender and
 * LocaleChangedEventArgs.
 */
using IXVEVO.CommonTools.CSI;
using IXVEVO.UserInterface.CSI.ViewModel;
using System;
using System.Windows.Threading;

namespace IXVEVO.UserInterface.CSI.Localization
{
    public delegate void LocaleChangedEventHander(Object sender, LocaleChangedEventArgs e);
}
