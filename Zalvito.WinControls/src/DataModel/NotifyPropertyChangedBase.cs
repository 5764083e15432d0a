using System.ComponentModel;

namespace Zalvito.WinControls.DataModel
{
    /// <summary>
    /// Utility class which implements PropertyChanges. 
    /// </summary>
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        #region Methods

        /// <summary>
        /// Raise a PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the call does nothing.
            if (PropertyChanged != null)

                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Methods

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
