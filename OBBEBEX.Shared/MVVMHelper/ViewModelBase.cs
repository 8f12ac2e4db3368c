/*
 * Gives view models property-change notification, a change-stamp GUID, a string-keyed store for
 * property values, a way to post work onto a captured synchronization context, a close command
 * that is created on first use and raises RequestClose, and IDataErrorInfo answers that go through
 * overridable methods. SetValue writes to the store and then notifies, so every stored change also
 * renews LastChangeGuid. GetValue reads the store back and gives default(T) for names never set.
 * The context is captured when the object is built, so posted calls go to whichever context was
 * current on the constructing thread.
 */
namespace OBBEBEX.Shared.MVVMHelper
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Input;

    public abstract class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// The synchronization context being used
        /// </summary>
        private SynchronizationContext context;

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
        /// Initializes a new ViewModelBase instance.
        /// </summary>
        public ViewModelBase() : this(SynchronizationContext.Current)
        {
        }

        /// <summary>
        /// Initializes a new ViewModelBase instance with a given
        /// SynchronizationContext.
        /// </summary>
        /// <param name="context">The SynchronizationContext to use for
        /// synchrnonization.</param>
        public ViewModelBase(SynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Marshal a call to the provided delegate on the UI thread.
        /// </summary>
        /// <param name="method">The method to call.</param>
        protected virtual void MarshalCall(Action method)
        {
            // Post queues the delegate and returns at once, so the caller carries on before the
            // method runs; the state argument is not used here.
            context.Post(o => method(), null);
        }

        /// <summary>
        /// Marshal a call to the provided delegate on the UI thread.
        /// </summary>
        /// <typeparam name="T">The type of data to pass to the call.</typeparam>
        /// <param name="method">The method to call.</param>
        /// <param name="data">The data to pass to the method.</param>
        protected virtual void MarshalToUIThread<T>(Action<T> method, T data)
        {
            // The data travels as Post's state object and is cast back to T inside the callback,
            // so a value type is boxed on the way through.
            context.Post(o => method((T)o), data);
        }

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        public virtual void OnNotifyPropertyChanged(string propertyName, bool bIncludeDefaultEvent = true, bool bValidatePropertyName = true)
        {
            // The stamp is renewed before handlers run, so a handler that reads LastChangeGuid
            // already sees the new value.
            if ( bIncludeDefaultEvent) m_guidLastChange = System.Guid.NewGuid();

            // Null or empty names skip validation but are still passed on unchanged in the event
            // below.
            if (bValidatePropertyName && !String.IsNullOrEmpty(propertyName))
                ValidatePropertyName(propertyName);

            // The null-conditional call reads the handler list once, so a handler removed on
            // another thread cannot cause a call on null.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Notify listeners that a property has changed.
        /// </summary>
        /// <param name="propertyName">The name of the property that has
        /// changed.</param>
        public void NotifyPropertyChanged( string propertyName, bool bGenerateNewChangeGUID = true, bool bValidatePropertyName = true )
        {
            this.OnNotifyPropertyChanged( propertyName, bGenerateNewChangeGUID, bValidatePropertyName );
        }

        /// <summary>
        /// Verify that the given property name exists on this class. This method
        /// has no effect.
        /// </summary>
        /// <param name="propertyName">The property name to validate.</param>
        private void ValidatePropertyName(string propertyName)
        {
        }

        /// <summary>
        /// Provides store and set behavior with notification
        /// </summary>
        /// <typeparam name="T">Type of value</typeparam>
        /// <param name="propertyName">Name of property stored</param>
        /// <param name="value">value being stored</param>
        protected void SetValue<T>( string propertyName, T value)
        {
            ValidatePropertyName(propertyName);

            // The indexer adds or overwrites, so setting the same name twice keeps only the latest
            // value; the event fires even when the new value equals the old one.
            this.propertyBag[propertyName] = value;

            this.OnNotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// provides a common getter for store in propertyBag
        /// </summary>
        /// <typeparam name="T">T type</typeparam>
        /// <param name="propertyName">nameof property</param>
        /// <returns>value</returns>
        protected T GetValue<T>(string propertyName)
        {
            ValidatePropertyName(propertyName);

            // A name that was never set gives default(T), for example 0 for int or null for
            // string, without adding an entry.
            if (!this.propertyBag.ContainsKey(propertyName))
                return default(T);

            // The cast needs the stored type to match T exactly; a value stored through
            // SetValue<int> and read with GetValue<long> throws InvalidCastException on unboxing.
            return (T)this.propertyBag[propertyName];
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

        // holder of property values
        private Dictionary<string, object> propertyBag = new Dictionary<string, object>();


        /// <summary>
        /// An empty string means no error for that column; subclasses override this to return a
        /// message for WPF validation to show.
        /// </summary>
        public virtual string GetColumnErrorString(string strColumnName)
        {
            return "";
        }

        public string GetRowErrorString()
        {
            return "";
        }

        /// <summary>
        /// These explicit implementations send WPF's IDataErrorInfo queries through the two public
        /// methods above.
        /// </summary>
        string IDataErrorInfo.Error => GetRowErrorString();

        string IDataErrorInfo.this[string strColumnName] => GetColumnErrorString(strColumnName);
    }
}
