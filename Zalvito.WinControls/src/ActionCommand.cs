/*
 * Wraps a pair of delegates as a WPF ICommand. Execute passes its parameter to ExecuteAction.
 * CanExecute first checks the AllowExecute switch and then asks CanExecuteAction. Either delegate
 * may be null: Execute then does nothing, and CanExecute answers true while AllowExecute is set.
 * Execute does not consult CanExecute itself, so that check is left to whatever invokes the
 * command.
 */
namespace Zalvito.WinControls
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// implement ICommand interface to easily provide Execute and CanExecute actions
    /// </summary>
    public class ActionCommand : ICommand
    {
        private bool _allowExecute;
        private EventHandler _canExecuteChanged;
        private Action<object> _executeAction;
        private Func<object, bool> _canExecuteAction;

        /// <summary>
        /// Master switch that overrides CanExecuteAction. A real change raises CanExecuteChanged so
        /// bound controls query again, while assigning the same value raises nothing.
        /// </summary>
        public bool AllowExecute
        {
            get { return _allowExecute; }
            set
            {
                if (_allowExecute == value) return;
                _allowExecute = value;
                if (_canExecuteChanged != null)
                {
                    _canExecuteChanged(this, new EventArgs());
                }
            }
        }
    
        public ActionCommand(Action<object> executeaction = null, Func<object, bool> canExecuteAction = null)
        {
            _allowExecute = true;
            this.ExecuteAction = executeaction;
            this.CanExecuteAction = canExecuteAction;
        }
    
        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
            }
            remove
            {
                _canExecuteChanged -= value;
            }
        }
    
        public Action<object> ExecuteAction
        {
            get { return _executeAction; }
            set
            {
                _executeAction = value;
            }
        }
    
        /// <summary>
        /// Replacing this delegate does not raise CanExecuteChanged by itself.
        /// </summary>
        public Func<object, bool> CanExecuteAction
        {
            get { return _canExecuteAction; }
            set {
                _canExecuteAction = value;
            }
        }
        public bool CanExecute(object parameter)
        {
            // When AllowExecute is false the answer is false, and CanExecuteAction is not called
            // at all.
            if (!AllowExecute)
            {
                return AllowExecute;
            }
            if (CanExecuteAction != null)
            {
                return CanExecuteAction(parameter);
            }
            return true;
        }
    
        public void Execute(object parameter)
        {
            if (ExecuteAction != null)
            {
                ExecuteAction(parameter);
            }
        }
    }
}
