/*
 * Copy of 007_FlowGrid/src/MVVMHelper/ViewModelBase.cs, with the members this part uses. It is a copy
 * rather than a link because 012 needs three changes that 007 cannot take: LastChangeGuid is virtual
 * (ParallelUnit passes its changes on to its block), OnNotifyPropertyChanged is public (rows and cells
 * notify each other from outside; 007's BranchValVM overrides it as protected) and its second parameter
 * is named bIncludeDefaultEvent (FindWindowViewModel passes it by name).
 */
namespace ParallelBlockGrid.MVVMHelper
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Replaced with a fresh GUID on each notification unless the caller opts out, so a
        /// consumer can keep a copy and compare it with LastChangeGuid to tell whether anything has
        /// changed since; the values carry no order, only difference.
        /// </summary>
        protected System.Guid m_guidLastChange = System.Guid.NewGuid();

        public virtual System.Guid LastChangeGuid
        {
            get { return m_guidLastChange; }

            // Assigning here sets the stamp directly and raises no PropertyChanged.
            set { m_guidLastChange = value; }
        }

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        /// <param name="bIncludeDefaultEvent">The change counts as an edit of this object, so
        /// LastChangeGuid is renewed (the default).</param>
        public virtual void OnNotifyPropertyChanged(string propertyName, bool bIncludeDefaultEvent = true, bool bValidatePropertyName = true)
        {
            // The stamp is renewed before handlers run, so a handler that reads LastChangeGuid
            // already sees the new value.
            if (bIncludeDefaultEvent) m_guidLastChange = System.Guid.NewGuid();

            // Null or empty names skip validation but are still passed on unchanged in the event
            // below.
            if (bValidatePropertyName && !String.IsNullOrEmpty(propertyName))
                ValidatePropertyName(propertyName);

            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Verify that the given property name exists on this class. This method
        /// has no effect.
        /// </summary>
        /// <param name="propertyName">The property name to validate.</param>
        private void ValidatePropertyName(string propertyName)
        {
        }

        public event EventHandler RequestClose;

        protected void OnRequestClose()
        {
            // create local copy of handler
            var handler = this.RequestClose;

            // if there are no subscribers return
            if (handler == null)
                return;

            // raise event now calling subscribed handler
            handler(this, EventArgs.Empty);
        }

        DelegateCommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding shares one
                // instance; the command parameter is ignored.
                if (_closeCommand == null)
                    _closeCommand = new DelegateCommand(param => OnRequestClose());
                return _closeCommand;
            }
        }
    }
}
