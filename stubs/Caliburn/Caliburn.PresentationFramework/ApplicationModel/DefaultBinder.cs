// Stand-in for Caliburn 1.x Caliburn.PresentationFramework.ApplicationModel binder: IBinder, DefaultBinder.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using Caliburn.PresentationFramework.Actions;
using Caliburn.PresentationFramework.Screens;

namespace Caliburn.PresentationFramework.ApplicationModel
{
    public interface IBinder
    {
        void Bind(object model, DependencyObject view);
    }

    /// <summary>
    /// Makes the model the view's DataContext. With binding conventions, a named element whose name
    /// is a model property is bound to it; with message conventions, a named element whose name is a
    /// model method runs it when clicked. Nested views (elements with their own DataContext) are skipped.
    /// </summary>
    public class DefaultBinder : IBinder, IValueConverter
    {
        private bool m_bindingConventions;
        private bool m_messageConventions;

        public void EnableBindingConventions()
        {
            m_bindingConventions = true;
        }

        public void EnableMessageConventions()
        {
            m_messageConventions = true;
        }

        public void Bind(object model, DependencyObject view)
        {
            var element = view as FrameworkElement;
            if (element != null) element.DataContext = model;
            if (m_bindingConventions || m_messageConventions) ApplyToChildren(model, view);
        }

        private void ApplyToChildren(object model, DependencyObject parent)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>().ToList())
            {
                if (child.ReadLocalValue(FrameworkElement.DataContextProperty) != DependencyProperty.UnsetValue) continue;
                var name = child is FrameworkElement ? ((FrameworkElement)child).Name
                    : child is FrameworkContentElement ? ((FrameworkContentElement)child).Name : null;
                if (!string.IsNullOrEmpty(name) && Apply(model, child, name)) continue;
                ApplyToChildren(model, child);
            }
        }

        private bool Apply(object model, DependencyObject element, string name)
        {
            var type = model.GetType();
            if (m_bindingConventions && type.GetProperties().Any(p => p.Name == name))
            {
                var property = element is ToggleButton ? ToggleButton.IsCheckedProperty
                    : element is ContentControl ? ContentControl.ContentProperty
                    : element is ItemsControl ? ItemsControl.ItemsSourceProperty
                    : element is TextBlock ? TextBlock.TextProperty
                    : element is TextBox ? TextBox.TextProperty
                    : element is Image ? Image.SourceProperty : null;
                if (property == null) return false;
                var binding = new Binding(name);
                if (property == ContentControl.ContentProperty) binding.Converter = this;
                BindingOperations.SetBinding(element, property, binding);
                return true;
            }

            var method = m_messageConventions ? type.GetMethods().FirstOrDefault(m => m.Name == name && !m.IsSpecialName) : null;
            if (method == null) return false;
            RoutedEventHandler handler = (sender, e) => ActionInvoker.Invoke(model, method, element, e);
            var routedEvent = element is ButtonBase ? ButtonBase.ClickEvent
                : element is Hyperlink ? Hyperlink.ClickEvent : UIElement.MouseLeftButtonUpEvent;
            if (element is UIElement) ((UIElement)element).AddHandler(routedEvent, handler);
            else if (element is ContentElement) ((ContentElement)element).AddHandler(routedEvent, handler);
            return false;
        }

        /// <summary>Content bound by convention shows the view of a model, bound to it, or else the value itself.</summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is UIElement) return value;
            var view = ViewLocator.LocateView(value) as DependencyObject;
            if (view == null) return value;
            Bind(value, view);
            return view;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is FrameworkElement ? ((FrameworkElement)value).DataContext : value;
        }
    }
}
