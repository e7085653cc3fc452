// Stand-in for Caliburn 1.x view location by naming convention (Caliburn.PresentationFramework).
using System;

namespace Caliburn.PresentationFramework.Screens
{
    /// <summary>
    /// Finds the view of a model in the model's assembly: namespace part ViewModels becomes Views
    /// (ViewModel becomes View) and the suffix ViewModel becomes View.
    /// </summary>
    public static class ViewLocator
    {
        public static object LocateView(object model)
        {
            if (model == null) return null;
            var type = model.GetType();
            var name = type.FullName.Replace(".ViewModels.", ".Views.").Replace(".ViewModel.", ".View.");
            if (!name.EndsWith("ViewModel")) return null;
            var viewType = type.Assembly.GetType(name.Substring(0, name.Length - "Model".Length));
            return viewType == null ? null : Activator.CreateInstance(viewType);
        }
    }
}
