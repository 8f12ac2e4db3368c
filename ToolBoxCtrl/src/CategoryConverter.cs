/*
 * Supplies the drop-down of category names that a property grid offers for a ToolBoxItem, taken
 * from the tab that owns the item. Values are not exclusive, so a user can still type a category
 * that is not yet in the list.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
    public class CategoryConverter : StringConverter
    {
        public override Boolean GetStandardValuesSupported(ITypeDescriptorContext context)
        { return true; }

        /// <summary>
        /// Returning false lets the grid accept free text as well as the listed categories.
        /// </summary>
        public override Boolean GetStandardValuesExclusive(ITypeDescriptorContext context)
        { return false; }

        /// <summary>
        /// Starts with an empty collection and only replaces it when the edited object is a
        /// ToolBoxItem with an owning tab, so a grid editing anything else gets an empty list.
        /// </summary>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            System.ComponentModel.TypeConverter.StandardValuesCollection values = new System.ComponentModel.TypeConverter.StandardValuesCollection(new List<String>());
            ToolBoxItem itemToolbox = null;
            ToolBoxTab tabToolbox = null;

            try
            {
                itemToolbox = context.Instance as ToolBoxItem;
                if (itemToolbox != null)
                    tabToolbox = itemToolbox.Owner;
                if (tabToolbox != null)
                    values = new System.ComponentModel.TypeConverter.StandardValuesCollection((ICollection)tabToolbox.GetCategoryList());
            }
            catch (Exception ex)
            {
                // Any failure is reported to the user and the empty list is still returned.
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
            return values;
        }
    }
}
