/*
 * Carries the value a property holds just before it changes, alongside the usual property name, so
 * change handlers can read the old value. The value is fixed at construction and exposed
 * read-only.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace SiMon_Classes
{
    public class PropertyChangingWithValueEventArgs : PropertyChangingEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object _ValueAboutToBeChanged;

        public object ValueAboutToBeChanged
        {
            get
            {
                return _ValueAboutToBeChanged;
            }
        }

        public PropertyChangingWithValueEventArgs(string propertyName, object valueAboutToBeChanged) : base(propertyName)
        {
            _ValueAboutToBeChanged = valueAboutToBeChanged;
        }
    }
}
