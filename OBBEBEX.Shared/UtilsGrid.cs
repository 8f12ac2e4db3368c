/*
 * Helpers the grid views use on top of the data grid: where a cell sits, the editor of a cell, the
 * cell after a given one in reading order (for Find), and parsing a pasted number.
 */
using System.Globalization;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;

namespace OBBEBEX.Shared
{
    public static class UtilsGrid
    {
        /// <summary>
        /// Row = position of the cell's record in the grid's Records, column = position of the cell
        /// among its record's Cells.
        /// </summary>
        public static void GetCellIndex(XamDataGrid grid, Cell cell, ref int nRowIndex, ref int nCellIndex)
        {
            nRowIndex = grid.Records.IndexOf(cell.Record);
            nCellIndex = cell.Record.Cells.IndexOf(cell);
        }

        /// <summary>
        /// The value editor of the cell's presenter, or null.
        /// </summary>
        public static ValueEditor GetEditorForCell(Cell cell)
        {
            CellValuePresenter cvp = CellValuePresenter.FromCell(cell);
            return cvp != null ? cvp.Editor : null;
        }

        /// <summary>
        /// The cell after cell, across its record and then on through the following data records;
        /// the first cell of the grid when cell is null; null after the last cell (no wrap round,
        /// so a search loop ends).
        /// </summary>
        public static Cell GetNextCell(XamDataGrid grid, Cell cell)
        {
            int nRecord = 0;
            int nCell = 0;
            if (cell != null)
            {
                nRecord = grid.Records.IndexOf(cell.Record);
                nCell = cell.Record.Cells.IndexOf(cell) + 1;
            }
            for (; nRecord >= 0 && nRecord < grid.Records.Count; nRecord++, nCell = 0)
            {
                DataRecord record = grid.Records[nRecord] as DataRecord;
                if (record != null && nCell < record.Cells.Count)
                {
                    return record.Cells[nCell];
                }
            }
            return null;
        }

        /// <summary>
        /// Parses a number typed or pasted by the user in culture. Blank text is a valid empty value
        /// (null); anything else must parse.
        /// </summary>
        public static bool ParseDoubleValue(string strValue, CultureInfo culture, out double? value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return true;
            }
            double fValue;
            if (double.TryParse(strValue.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, culture, out fValue))
            {
                value = fValue;
                return true;
            }
            return false;
        }
    }
}
