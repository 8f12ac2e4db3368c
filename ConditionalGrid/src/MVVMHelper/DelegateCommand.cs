/*
 * Wraps an action and an optional predicate as an ICommand, so buttons and menu items can bind to
 * view model methods.
 */
using System;
using System.Windows.Input;

namespace ConditionalGrid.MVVMHelper
{
    public class DelegateCommand : ICommand
    {
        private Action<object> execute;
        private Func<object, bool> canExecute;

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event EventHandler CanExecuteChanged = delegate { };

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute", "You must provide a delegate to be called when the command is executed.");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }
        
        /// <summary>
        /// With no predicate, the command can always run.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            bool bCanExecute = true;

            if (canExecute != null)
                bCanExecute = canExecute(parameter);

            return bCanExecute;
        }

        /// <summary>
        /// The view must be told through this call whenever the predicate's result may have
        /// changed; nothing here raises it automatically.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged(this, EventArgs.Empty);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
