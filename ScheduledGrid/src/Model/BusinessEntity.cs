using System.ComponentModel;
using OBBEBEX.Shared.MVVMHelper;
namespace ScheduledGrid.Model
{
	/// <summary>
	/// Overall framework for BE's
	/// </summary>
	public class BusinessEntity : ViewModelBase, IDataErrorInfo
	{
		public BusinessEntity()
		{
		}
		/// <summary>
		/// Override for column error
		/// </summary>
		public virtual string GetColumnErrorString(string strColumnName)
		{
			// An empty string means the column has no error; derived entities override this to
			// report one.
			return "";
		}
		/// <summary>
		/// Override it for a row error
		/// </summary>
		public virtual string GetRowErrorString()
		{
			return "";
		}
		/// <summary>
		/// The grid reads these explicit IDataErrorInfo members, so overriding the two virtual
		/// methods is enough to show errors.
		/// </summary>
		string IDataErrorInfo.Error { get { return GetRowErrorString(); } }
		string IDataErrorInfo.this[string strColumnName] { get { return GetColumnErrorString(strColumnName); } }
	}
}
