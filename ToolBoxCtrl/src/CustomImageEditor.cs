/*
 * Property grid editor of an item's symbol (ToolBoxItem.IconPackageForPropertyGrid): drops down
 * an icon selection control on the item's icon package and returns the package picked there, or
 * the unchanged value when the drop-down is cancelled.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace ToolBoxCtrl
{
	public class CustomImageEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editorService == null)
				return value;

			IconSelectionControl ctlIconSelection = new IconSelectionControl();
			ctlIconSelection.InitializeAsPropertyDropDownEditor(value as IconPropertyGridPackage, editorService);
			editorService.DropDownControl(ctlIconSelection);
			return (ctlIconSelection.Package != null) ? ctlIconSelection.Package : value;
		}
	}
}
