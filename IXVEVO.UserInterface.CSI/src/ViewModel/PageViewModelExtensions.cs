using System;
using System.Linq.Expressions;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    public static class PageViewModelExtensions
    {
        /// <summary>
        /// Raises PropertyChanged on the page for the property the lambda names (m => m.Name raises "Name").
        /// </summary>
        public static void RaisePropertyChanged<TModel, TPropVal>(this TModel model, Expression<Func<TModel, TPropVal>> propExp) where TModel : CSIPageViewModelBase
        {
            model.RaisePropertyChanged(((MemberExpression)propExp.Body).Member.Name);
        }
    }
}
