// Adapted from ParallelBlockGrid/src/Model/BusinessEntity.cs: 002 needs it in its own namespace, with
// INotifyPropertyChanged on the entity itself and the notification named OnPropertyChanged.
using System.ComponentModel;

namespace DeliveryScheduleCtrl
{
    /// <summary>
    /// Base for grid rows that report validation text through IDataErrorInfo; an empty string means
    /// no error. Property changes are reported so a BindingList passes each edit on as ItemChanged.
    /// </summary>
    public class BusinessEntity : INotifyPropertyChanged, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public BusinessEntity()
        {
        }

        protected void OnPropertyChanged(string strPropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }

        #region Data Error Handling

        /// <summary>
        /// Derived entities override this; the default reports every column as valid.
        /// </summary>
        public virtual string GetColumnErrorString(string strColumnName)
        {
            return "";
        }

        public virtual string GetRowErrorString()
        {
            return "";
        }

        #endregion

        #region IDataErrorInfo Functions

        /// <summary>
        /// Explicit interface members forward to the virtual methods, so subclasses only need to
        /// override those.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                return GetRowErrorString();
            }
        }

        string IDataErrorInfo.this[string strColumnName]
        {
            get
            {
                return GetColumnErrorString(strColumnName);
            }
        }

        #endregion
    }
}
