using System;
using System.Windows.Input;

namespace OBBEBEX.Shared.MVVMHelper
{
    /// <summary>
    /// Defines a command that routes its CanExecute and Execute logic to two Delegates that the user
    /// supplies.  Mostly used for commands that do not require any parameters and will be used for many
    /// different instances of a view-model, such as Save, Close, Cancel, etc.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        #region Declarations
        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged = delegate { };
        private Action<object> execute;     // 抽象函数原型
        private Func<object, bool> canExecute;
        #endregion // Declarations

        #region Constructors

        /// <summary>
        /// Constructor for DelegateCommand.
        /// </summary>
        /// <param name="execute">A delegate that points to the method to execute when Command.Execute is called.</param>
        /// <param name="canExecute">A delegate that points to the method to execute when Command.CanExecute is called.</param>
        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            // Execute must always have a target, so a null action is rejected at construction
            // rather than at click time.
            if (execute == null)
                throw new ArgumentNullException("execute", "You must provide a delegate to be called when the command is executed.");

            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Constructor for DelegateCommand.
        /// </summary>
        /// <param name="execute">A delegate that points to the method to execute when Command.Execute is called.</param>
        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

		#endregion // Constructors

        #region ICommand Members

        /// <summary>
        /// Determines whether the associated action can execute.
        /// </summary>
        /// <returns>True if it can.</returns>
        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled.
            bool result = true;
            if (canExecute != null)
                result = canExecute(parameter);

            return result;
        }

        /// <summary>
        /// Notifies UI that the commands ability to execute has changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // CanExecute is not re-queried automatically by this class; owners must call this when
            // the enabling state changes.
            CanExecuteChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Performs the associated action.
        /// </summary>
        /// <param name="parameter">Parameter passed to the execute delegate.</param>
        public void Execute(object parameter)
        {
            execute(parameter);
        }

        #endregion // ICommand Members
    }
}
