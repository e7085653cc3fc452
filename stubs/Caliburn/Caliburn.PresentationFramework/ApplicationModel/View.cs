// Stand-in for Caliburn 1.x View.Model: shows the view of a model (ViewLocator) and binds it.
using System.Windows;

namespace Caliburn.PresentationFramework.ApplicationModel
{
    public static class View
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(View), new PropertyMetadata(null));

        public static object GetModel(DependencyObject d)
        {
            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            d.SetValue(ModelProperty, value);
        }
    }
}
