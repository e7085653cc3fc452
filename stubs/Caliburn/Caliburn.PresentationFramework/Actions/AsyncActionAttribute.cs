// Stand-in for Caliburn 1.x Caliburn.PresentationFramework.Actions.AsyncActionAttribute.
using System;

namespace Caliburn.PresentationFramework.Actions
{
    /// <summary>
    /// The action runs on a worker thread. BlockInteraction disables the triggering element until it
    /// ends; Callback names a method of the target called afterwards on the UI thread with the result.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AsyncActionAttribute : Attribute
    {
        public bool BlockInteraction { get; set; }

        public string Callback { get; set; }
    }
}
