// Stand-in for Caliburn 1.x Caliburn.PresentationFramework.RoutedMessaging.Message (Message.Attach).
using System.Windows;

[assembly: System.Windows.Markup.XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.PresentationFramework.RoutedMessaging")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.PresentationFramework.ApplicationModel")]

namespace Caliburn.PresentationFramework.RoutedMessaging
{
    /// <summary>
    /// Message.Attach="[Event Click] = [Action NextPage]; [Event Loaded] = [Action UpdateProgress]":
    /// each trigger runs an action of the model in the element's DataContext.
    /// </summary>
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null));

        public static string GetAttach(DependencyObject d)
        {
            return (string)d.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject d, string value)
        {
            d.SetValue(AttachProperty, value);
        }
    }
}
