/*
 * Base for model entities that turns WPF's IDataErrorInfo queries into two virtual calls, so a
 * derived class reports validation by overriding them; an empty string means no error.
 */
using System.ComponentModel;
using ParallelBlockGrid.MVVMHelper;

namespace ParallelBlockGrid.Model
{
    public class BusinessEntity : ViewModelBase, IDataErrorInfo
    {
        public BusinessEntity()
        {
        }

        #region Data Error Handling

        /// <summary>
        /// Reached through the IDataErrorInfo indexer below with the name of the property being
        /// checked; this default finds nothing.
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
