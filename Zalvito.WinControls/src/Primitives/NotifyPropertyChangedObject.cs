/*
 * Base class that lets derived objects raise PropertyChanged for a named property, which is what
 * bindings listen to.
 */
using System.ComponentModel;

namespace Zalvito.WinControls.Primitives
{
    /// <summary>
    /// 通知属性已更改对象
    /// </summary>
    public class NotifyPropertyChangedObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Does nothing when no handler is attached, and the sender is always this object.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
