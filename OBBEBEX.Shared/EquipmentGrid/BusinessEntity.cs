/*
 * Base for grid entities that reports validation errors through IDataErrorInfo. The interface is
 * implemented explicitly and forwards to two virtual methods whose defaults return empty strings,
 * meaning no error; subclasses override them to report row or column errors.
 */
namespace OBBEBEX.Shared.EquipmentGrid
{
    using OBBEBEX.Shared.MVVMHelper;
    using System.ComponentModel;

    public class BusinessEntity : ViewModelBase, IDataErrorInfo
    {
        public BusinessEntity()
        {
        }

        public virtual string GetColumnErrorString(string strColumnName)
        {
            return "";
        }

        public virtual string GetRowErrorString()
        {
            return "";
        }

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
    }
}
