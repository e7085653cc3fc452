/*
 * Defines the handler signature for locale-change events: a sender plus LocaleChangedEventArgs.
 */
namespace IXVEVO.App.PostInstall.WPFUI.Localization
{
    public delegate void LocaleChangedEventHander(object sender, LocaleChangedEventArgs e);
}
