using System.Collections.Generic;
using Infragistics.Win;

namespace DeliveryScheduleCtrl
{
    /// <summary>
    /// Helpers for the grid's drop-down lists.
    /// </summary>
    public class UtilsGrid
    {
        /// <summary>
        /// One value list entry per string, in the list's order.
        /// </summary>
        public static ValueList ConvertToValueList(List<string> listStrings)
        {
            ValueList valueList = new ValueList();
            foreach (string str in listStrings)
            {
                valueList.ValueListItems.Add(str);
            }
            return valueList;
        }
    }
}
