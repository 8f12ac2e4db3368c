// Stand-in for the commercial WinForms grid suite (namespace Infragistics.Win.UltraWinGrid), written from
// its callers only: the settings and actions of the grid.
using System;

namespace Infragistics.Win.UltraWinGrid
{
    public enum UltraGridAction
    {
        AboveCell,
        BelowCell,
        Copy,
        Cut,
        DeleteRows,
        EnterEditMode,
        ExitEditMode,
        NextRegion,
        Paste,
        PrevRegion,
        Redo,
        Undo
    }

    /// <summary>
    /// What the grid is doing at the moment; KeyActionMappings decides from it which actions apply.
    /// </summary>
    [Flags]
    public enum UltraGridState : long
    {
        Cell = 1,
        InEdit = 2,
        CellsSelected = 4,
        RowsSelected = 8,
        CanUndo = 16,
        CanRedo = 32
    }

    public enum ColumnStyle { Default, DateTime, DropDownList }

    [Flags]
    public enum AllowMultiCellOperation
    {
        None = 0,
        Copy = 1,
        CopyWithHeaders = 2,
        Cut = 4,
        Delete = 8,
        Paste = 16,
        Undo = 32,
        Redo = 64,
        All = Copy | CopyWithHeaders | Cut | Delete | Paste | Undo | Redo
    }

    public enum AllowAddNew { Default, Yes, TemplateOnBottom }

    public enum HeaderClickAction { Default, SortMulti }

    public enum SelectType { Default, Extended, ExtendedAutoDrag }

    public enum CellClickAction { Default, EditAndSelectText }

    public enum UpdateMode { Default, OnCellChangeOrLostFocus }

    public enum SupportDataErrorInfo { Default, None, RowsAndCells }

    public enum ViewStyle { Default, SingleBand }

    public enum ViewStyleBand { Default, OutlookGroupBy }

    public enum ScrollStyle { Default, Immediate }

    public enum ScrollBounds { Default, ScrollToFill }

    /// <summary>
    /// How an empty cell is written to its row: Nothing stores null.
    /// </summary>
    public enum Nullable { Automatic, Nothing }

    public enum GridRowType { DataRow }
}
