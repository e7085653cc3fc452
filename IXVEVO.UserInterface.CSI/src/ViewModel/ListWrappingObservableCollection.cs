using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Represents a view model to allow wrapping an existing list
    /// for bindings
    /// </summary>
    public class ListWrappingObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Create a new ObservableCollection<T> object that wraps the specified
        /// List<T> object.
        /// </summary>
        /// <param name="innerList">The list to wrap.</param>
        public ListWrappingObservableCollection(List<T> innerList)
        {
            // With a null list the collection keeps its own empty inner list.
            if (innerList != null)
            {
                // The base class Collection<T> defines a private field 
                // items that is passed as the list to wrap during construction.
                FieldInfo fieldInfo = typeof(Collection<T>).GetField(
                        "items", BindingFlags.Instance | BindingFlags.NonPublic);                    
                if (fieldInfo != null) fieldInfo.SetValue(this, innerList);
            }
        }

        /// <summary>
        /// Provides access to the inner list casted.
        /// </summary>
        public List<T> InnerList
        {
            // Null when the backing store is not a List<T>.
            get { return Items as List<T>; }
        }
    }
}
