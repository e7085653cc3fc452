// Stand-in for Caliburn 1.x View.Model: shows the view of a model (ViewLocator) and binds it.
using System.Windows;
using System.Windows.Controls;
using Caliburn.PresentationFramework.Screens;

namespace Caliburn.PresentationFramework.ApplicationModel
{
    public static class View
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        public static object GetModel(DependencyObject d)
        {
            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            d.SetValue(ModelProperty, value);
        }

        /// <summary>
        /// The content control shows a new view of the model, bound by the application's binder,
        /// or the model itself when it has no view.
        /// </summary>
        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var host = d as ContentControl;
            if (host == null) return;
            var view = ViewLocator.LocateView(e.NewValue) as DependencyObject;
            if (view != null)
            {
                var application = Application.Current as CaliburnApplication;
                var binder = application != null ? application.Container.GetInstance<IBinder>() : new DefaultBinder();
                binder.Bind(e.NewValue, view);
            }
            host.Content = view ?? e.NewValue;
        }
    }
}
