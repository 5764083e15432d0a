namespace Zalvito.WinControls
{
    using System;

    /// <summary>
    /// Dependency property value change event args
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Argument order is new value first, then old.
        /// </summary>
        public ValueChangedEventArgs(object newValue, object oldValue)
        {
            this.NewValue = newValue;
            this.OldValue = oldValue;
        }
        public object NewValue { get; set; }
        public object OldValue { get; set; }
    }

    /// <summary>
    /// filter text changed event args
    /// </summary>
    public class FilterTextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the new filter text; it is null when the changed value was not a string.
        /// </summary>
        public FilterTextChangedEventArgs(string filterText)
        {
            this.FilterText = filterText;
        }
        public string FilterText { get; private set; }

    }
}
