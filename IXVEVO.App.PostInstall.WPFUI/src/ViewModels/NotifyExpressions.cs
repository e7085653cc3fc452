/*
 * Raises a change notification for the member named in a lambda such as () => SelectedLocale.
 */
using System;
using System.Linq.Expressions;
using Caliburn.PresentationFramework.ApplicationModel;

namespace IXVEVO.App.PostInstall.WPFUI.ViewModels
{
    public static class NotifyExpressions
    {
        public static void NotifyOfPropertyChanged<TProp>
            (this INotifyOfPropertyChanges host, Expression<Func<TProp>> expression)
        {
            // Throws InvalidCastException when the body is not a plain member access.
            var node = (MemberExpression)expression.Body;
            host.NotifyOfPropertyChange(node.Member.Name);
        }
    }
}
