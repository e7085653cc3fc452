/*
 * Provides a cached design-mode check for localization code, plus a locale descriptor holding a
 * name and a right-to-left flag, and the event arguments that carry a newly selected locale.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace IXVEVO.UserInterface.CSI.Localization
{
    public static class DesignHelpers
    {
        /// <summary>
        /// Null until the first read of IsInDesignModeStatic; the result is then reused for the
        /// rest of the process.
        /// </summary>
        private static bool? _isInDesignMode;

        public static bool IsInDesignModeStatic
        {
            get
            {
                if (!_isInDesignMode.HasValue)
                {
                    var prop = DesignerProperties.IsInDesignModeProperty;
                    // A designer host overrides the default of the design-mode property to true;
                    // at run time it stays false.
                    if (DependencyPropertyDescriptor.FromProperty(prop, typeof (FrameworkElement)).Metadata.DefaultValue != null)
                    {
                        _isInDesignMode = (bool) DependencyPropertyDescriptor.FromProperty(prop, typeof (FrameworkElement)).Metadata.DefaultValue;

                        if (_isInDesignMode.HasValue && !_isInDesignMode.Value)
                            if (Process.GetCurrentProcess().ProcessName.StartsWith("devenv"))
                                _isInDesignMode = true;
                    }
                }

                return _isInDesignMode.Value;
            }
        }
    }

    public class Locale
    {
        public string Name { get; set; }
        public bool RTL { get; set; }
    }

    public class LocaleChangedEventArgs : EventArgs
    {
        public Locale NewLocale { get; set; }

        public LocaleChangedEventArgs(Locale newLocale)
        {
            NewLocale = newLocale;
        }
    }
}
