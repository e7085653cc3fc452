// Stand-in for Caliburn 1.x Caliburn.PresentationFramework.Filters.PreviewAttribute.
using System;

namespace Caliburn.PresentationFramework.Filters
{
    /// <summary>The action runs only when the bool method (or property) MethodName returns true.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class PreviewAttribute : Attribute
    {
        public PreviewAttribute(string methodName)
        {
            MethodName = methodName;
        }

        public string MethodName { get; private set; }
    }
}
