/*
 * Carries the newly chosen locale to handlers of a locale-change event, such as its RTL flag.
 */
using System;

namespace IXVEVO.App.PostInstall.WPFUI.Localization
{
    public class LocaleChangedEventArgs : EventArgs
    {
        public Locale NewLocale { get; set; }

        public LocaleChangedEventArgs(Locale newLocale)
        {
            this.NewLocale = newLocale;
        }
    }
}
