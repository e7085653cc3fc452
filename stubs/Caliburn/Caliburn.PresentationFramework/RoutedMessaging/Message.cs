// Stand-in for Caliburn 1.x Caliburn.PresentationFramework.RoutedMessaging.Message (Message.Attach).
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Caliburn.Core.Logging;
using Caliburn.PresentationFramework.Actions;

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
        private static readonly Regex Trigger = new Regex(
            @"^\s*(?:\[\s*Event\s+(?<event>\w+)\s*\]\s*=\s*)?\[\s*Action\s+(?<action>\w+)\s*(?:\((?<parameters>[^)]*)\))?\s*\]\s*$",
            RegexOptions.IgnoreCase);

        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        public static string GetAttach(DependencyObject d)
        {
            return (string)d.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject d, string value)
        {
            d.SetValue(AttachProperty, value);
        }

        /// <summary>Hooks each trigger's event (Click when none is named) of the element, routed or CLR.</summary>
        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (var text in ((string)e.NewValue ?? string.Empty).Split(';').Where(t => t.Trim().Length > 0))
            {
                var match = Trigger.Match(text);
                if (!match.Success) throw new ArgumentException("Message.Attach cannot read: " + text);
                var name = match.Groups["event"].Success ? match.Groups["event"].Value : "Click";
                var eventInfo = d.GetType().GetEvent(name);
                if (eventInfo == null) throw new ArgumentException(d.GetType().Name + " has no event " + name);
                var parameters = match.Groups["parameters"].Success
                    ? match.Groups["parameters"].Value.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray() : null;
                var message = new ActionMessage(d, match.Groups["action"].Value, parameters);
                eventInfo.AddEventHandler(d, Delegate.CreateDelegate(eventInfo.EventHandlerType, message, typeof(ActionMessage).GetMethod("Raise")));
            }
        }
    }

    /// <summary>
    /// One trigger's action. The target is the first DataContext up the tree (the item's, then the
    /// list's model) with a public method of the action's name. Parameters are the message's list,
    /// each $eventArgs, $this, $dataContext, a 'literal' or number, or an element by name (any case),
    /// each optionally followed by .Property; with no list, each parameter is the element named like
    /// it, else the event args, the source or the source's value where its type fits.
    /// </summary>
    internal class ActionMessage
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(ActionMessage));

        private readonly DependencyObject m_source;
        private readonly string m_action;
        private readonly string[] m_parameters;

        public ActionMessage(DependencyObject source, string action, string[] parameters)
        {
            m_source = source;
            m_action = action;
            m_parameters = parameters;
        }

        public void Raise(object sender, EventArgs e)
        {
            for (var d = m_source; d != null; d = Parent(d))
            {
                var target = DataContext(d);
                var method = target == null ? null
                    : target.GetType().GetMethods().FirstOrDefault(m => m.Name == m_action && !m.IsSpecialName);
                if (method == null) continue;
                ActionInvoker.Invoke(target, method, m_source, e as RoutedEventArgs, m => Arguments(m, e));
                return;
            }
            Log.Info("No model with the action " + m_action + " above " + m_source);
        }

        private object[] Arguments(MethodInfo method, EventArgs e)
        {
            return method.GetParameters().Select((p, i) => Coerce(m_parameters == null ? ByName(p, e)
                : i < m_parameters.Length ? Value(m_parameters[i], e) : null, p.ParameterType)).ToArray();
        }

        private object ByName(ParameterInfo parameter, EventArgs e)
        {
            var element = Find(parameter.Name);
            var type = parameter.ParameterType;
            return element != null ? ValueOf(element)
                : type.IsInstanceOfType(e) ? e : type.IsInstanceOfType(m_source) ? (object)m_source
                : type.IsInstanceOfType(ValueOf(m_source)) ? ValueOf(m_source) : null;
        }

        private object Value(string text, EventArgs e)
        {
            double number;
            if (text.StartsWith("'")) return text.Trim('\'');
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return text;
            var path = text.Split('.');
            object value;
            switch (path[0].ToLowerInvariant())
            {
                case "$eventargs": value = e; break;
                case "$this": value = m_source; break;
                case "$datacontext": value = DataContext(m_source); break;
                default:
                    var element = Find(path[0]);
                    value = path.Length == 1 && element != null ? ValueOf(element) : element;
                    break;
            }
            foreach (var name in path.Skip(1))
            {
                var property = value == null ? null : value.GetType().GetProperty(name);
                value = property == null ? null : property.GetValue(value, null);
            }
            return value;
        }

        /// <summary>IsChecked of a toggle button, Text of a text box, SelectedItem of a selector, Content of a content control, else the DataContext.</summary>
        private static object ValueOf(DependencyObject element)
        {
            return element is ToggleButton ? ((ToggleButton)element).IsChecked
                : element is TextBox ? ((TextBox)element).Text
                : element is Selector ? ((Selector)element).SelectedItem
                : element is ContentControl ? ((ContentControl)element).Content
                : DataContext(element);
        }

        private static object Coerce(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return value.ToString();
            var converter = TypeDescriptor.GetConverter(type);
            return converter.CanConvertFrom(value.GetType()) ? converter.ConvertFrom(null, CultureInfo.InvariantCulture, value) : value;
        }

        /// <summary>The nearest element of that name: in the source, then in each of its ancestors.</summary>
        private DependencyObject Find(string name)
        {
            for (var d = m_source; d != null; d = Parent(d))
            {
                var found = FindBelow(d, name);
                if (found != null) return found;
            }
            return null;
        }

        private static DependencyObject FindBelow(DependencyObject d, string name)
        {
            var element = d as FrameworkElement;
            var contentElement = d as FrameworkContentElement;
            var own = element != null ? element.Name : contentElement != null ? contentElement.Name : null;
            if (string.Equals(own, name, StringComparison.OrdinalIgnoreCase)) return d;
            return LogicalTreeHelper.GetChildren(d).OfType<DependencyObject>().Select(c => FindBelow(c, name)).FirstOrDefault(f => f != null);
        }

        private static DependencyObject Parent(DependencyObject d)
        {
            return LogicalTreeHelper.GetParent(d) ?? (d is Visual ? VisualTreeHelper.GetParent(d) : null);
        }

        private static object DataContext(DependencyObject d)
        {
            return d is FrameworkElement ? ((FrameworkElement)d).DataContext
                : d is FrameworkContentElement ? ((FrameworkContentElement)d).DataContext : null;
        }
    }
}
