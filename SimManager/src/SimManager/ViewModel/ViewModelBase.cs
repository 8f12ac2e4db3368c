/*
 * Stores screen values by name, raising PropertyChanged on every write, and runs delegates through
 * a SynchronizationContext captured at construction. The parameterless constructor takes the
 * caller's context, so screens should be built on the interface thread. CloseCommand raises
 * RequestClose for the view to act on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Threading;
using SimManager.MVVM;
using OBBEBEX.Shared.MVVMHelper;

namespace SimManager.ViewModel
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		private SynchronizationContext _context;

		public ViewModelBase()
			: this (SynchronizationContext.Current)
		{
		}

		/// <summary>
		/// Starts with an empty handler, so raising it needs no null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		Dictionary<string, object> _propertyBag = new Dictionary<string, object>();
		
		public ViewModelBase(SynchronizationContext context)
		{
			_context = context;
		}

		protected virtual void MarshalCall(Action method)
		{
			// Post returns at once; Send below waits until the context has run the call.
			_context.Post((o) => { method(); }, null);
		}

		protected virtual void MarshalCallSend(Action method)
		{
			_context.Send((o) => { method(); }, null);
		}

		protected virtual void MarshalToUIThread<T>(Action<T> method, T data)
		{
			_context.Post((o) => { method((T)o); } ,data);
		}
		
		protected virtual void OnNotifyPropertyChanged(string propertyName)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private void ValidatePropertyName(string propertyName)
		{
		}

		protected void SetValue<T>(string propertyName, T value)
		{
			ValidatePropertyName(propertyName);

			// Overwrites any earlier value and notifies even when the value is unchanged.
			_propertyBag[propertyName] = value;

			OnNotifyPropertyChanged(propertyName);
		}

		protected T GetValue<T>(string propertyName)
		{    
			ValidatePropertyName(propertyName);

			// An unset name reads as default(T); a stored value of another type makes the cast
			// throw.
			if (!_propertyBag.ContainsKey(propertyName)) return default(T);
			return (T)_propertyBag[propertyName];
		}

        public event EventHandler RequestClose;

        protected void OnRequestClose()
        {
            // The local copy cannot become null between the check and the call.
            var handler = this.RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        DelegateCommand _closeCommand;

        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new DelegateCommand((param) => this.OnRequestClose());

                return _closeCommand;
            }
        }
	}
}
