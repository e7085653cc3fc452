/*
 * Reports whether code runs inside a XAML designer, computing the answer once and caching it in
 * _isInDesignMode.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace IXVEVO.App.PostInstall.WPFUI.Localization
{
    public static class DesignHelpers
    {
        private static bool? _isInDesignMode;

        /// <summary>Status query whether design mode is active</summary>
        public static bool IsInDesignModeStatic
        {
            get
            {
                if (!_isInDesignMode.HasValue)
                {
                    DependencyProperty prop = DesignerProperties.IsInDesignModeProperty;
                    // A designer sets this property's default to true, so the default as seen from
                    // FrameworkElement reveals design mode.
                    object defaultValue = DependencyPropertyDescriptor
                        .FromProperty(prop, typeof(FrameworkElement))
                        .Metadata.DefaultValue;

                    if (defaultValue != null)
                    {
                        _isInDesignMode = (bool)defaultValue;

                        // A false default is still overridden when the process name starts with
                        // devenv.
                        if (_isInDesignMode.Value == false)
                            if (Process.GetCurrentProcess().ProcessName.StartsWith("devenv"))
                                _isInDesignMode = true;
                    }
                }

                // If the default was null, the field stays unset and Value throws
                // InvalidOperationException.
                return _isInDesignMode.Value;
            }
        }
    }
}
