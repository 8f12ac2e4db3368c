using System;

namespace FlowGrid.MVVMHelper
{
    /// <summary>
    /// The view models' command: the suite's one DelegateCommand (OBBEBEX.Shared.MVVMHelper, the copy
    /// of 014's and 001's), under the name FlowGrid's files use.
    /// </summary>
    public class DelegateCommand : OBBEBEX.Shared.MVVMHelper.DelegateCommand
    {
        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
            : base(execute, canExecute)
        {
        }

        public DelegateCommand(Action<object> execute)
            : base(execute)
        {
        }
    }
}
