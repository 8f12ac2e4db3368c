/*
 * Checks and converts clipboard text pasted into an Infragistics XamDataGrid before the grid
 * applies it, and offers helpers for reading clipboard lines and finding where a paste starts.
 * HandleClipboardPaste walks every pasted cell twice. The first pass only validates, and the
 * second converts the text into the target field's type. The double, string and date helpers share
 * the pass flag and a single error string that they append to by reference. If any errors pile up
 * in a pass, the user sees them and the paste is cancelled.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ParallelBlockGrid.View
{
    /// <summary>
    /// Base UserControl whose protected members are the paste helpers for grid views built on it.
    /// </summary>
    public class GridBaseView : System.Windows.Controls.UserControl
    {
        #region Clipboard paste

        /// <summary>
        /// Meant to run from the grid's clipboard-pasting event, where setting Cancel stops the
        /// paste, so every cell must be checked before any is changed.
        /// </summary>
        protected void HandleClipboardPaste(ClipboardPastingEventArgs eventArgs)
        {
            // Loop through all of the column values to see if any of the types
            // do not match the data type in the field
            for (int pass = 1; pass <= 2; pass++)
            {
                // The first pass only collects errors. The second pass rewrites cell values, so
                // nothing is converted unless the whole paste is valid.
                bool validatingPastePhase = (1 == pass);
                // Reset for each pass, so errors from the first pass never carry into the second.
                string errorsFound = "";
                for (int RowIndex = 0; RowIndex < eventArgs.RecordCount; RowIndex++)
                {
                    for (int FieldIndex = 0; FieldIndex < eventArgs.FieldCount; FieldIndex++)
                    {
                        // Try to match the data type
                        CellValueHolder cvh = eventArgs.Values[RowIndex, FieldIndex];
                        // Do not use types from the actual data, that will just keep the same type as the paste
                        // The edit is, at least for now, going to cause a restructure of the data using dynamics
                        // So we really want the types from the data itself and validate that this matches
                        if (cvh != null && cvh.IsDisplayText)
                        {
                            // Unused here, because each helper reads the text again from the
                            // holder itself.
                            String valueAsString = cvh.Value.ToString();

                            // Get the Field that is being pasted into
                            Field tagetField = eventArgs.GetTargetField(FieldIndex);
                            if (null != tagetField)
                            {
                                // Read-only, disabled or non-editable fields are skipped, and
                                // their pasted cells are left as they are.
                                if (!tagetField.IsReadOnly == true && tagetField.IsEnabled && tagetField.Settings.AllowEdit == true)
                                {
                                    // Identify the type in the listview column from the field definition.
                                    // "DataType" is what we want, that is what the edit template is using.
                                    bool bRequiredField;
                                    // Falls back to string when the field declares neither
                                    // DataType nor EditAsType, so such cells get the string check.
                                    Type targetFieldType = typeof(string);
                                    if (null != tagetField.DataType)
                                    {
                                        targetFieldType = tagetField.DataType;
                                    }
                                    else if (null != tagetField.EditAsType)
                                    {
                                        targetFieldType = tagetField.EditAsType;
                                    }
                                    // A value is required unless the type is Nullable<>. For
                                    // example, double is required and double? is not. String is
                                    // not generic, so string fields are always required.
                                    bRequiredField = !(targetFieldType.IsGenericType && targetFieldType.GetGenericTypeDefinition() == typeof(Nullable<>));

                                    // Validate for the defined data type
                                    if (typeof(double) == targetFieldType || typeof(Nullable<double>) == targetFieldType)
                                    {
                                        DoublePasteValidate(cvh, validatingPastePhase, bRequiredField, ref errorsFound);
                                    }
                                    else if (typeof(string) == targetFieldType)
                                    {
                                        StringPasteValidate(cvh, validatingPastePhase, bRequiredField, ref errorsFound);
                                    }
                                    else if (typeof(DateTime) == targetFieldType || typeof(Nullable<DateTime>) == targetFieldType)
                                    {
                                        // Any other type, such as int or bool, matches no branch
                                        // and keeps its pasted display text unchecked.
                                        DatePasteValidate(cvh, validatingPastePhase, bRequiredField, ref errorsFound);
                                    }
                                }
                            }
                        }
                    }
                }
                // Errors from the first pass end the method here, so the conversion pass never
                // runs.
                if (!string.IsNullOrEmpty(errorsFound))
                {
                    System.Windows.Forms.MessageBox.Show(errorsFound);
                    eventArgs.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Applies the required check, parses the text with UtilsGrid.ParseDoubleValue, and
        /// replaces the text with the parsed double only in the conversion pass.
        /// </summary>
        protected void DoublePasteValidate(CellValueHolder cvh, bool validatingPastePhase, bool requiredValue, ref string errorsFound)
        {
            // Uses the user's default locale from Win32 rather than the thread culture, so decimal
            // and group separators follow the user's settings.
            CultureInfo currentCulture = new CultureInfo(Win32.GetUserDefaultLCID());

            // Do the validation / extraction
            String valueAsString = cvh.Value.ToString();
            if (requiredValue && string.IsNullOrWhiteSpace(valueAsString))
            {
                // The message carries no cell position, so every blank required cell adds the same
                // line.
                errorsFound += "Number is required.\r\n";
            }
            else
            {
                double? newValue = null;
                if (UtilsGrid.ParseDoubleValue(valueAsString, currentCulture, out newValue))
                {
                    if (!validatingPastePhase)
                    {
                        // Clears the display-text flag so the holder carries the converted value
                        // instead of raw text.
                        cvh.IsDisplayText = false;
                        cvh.Value = newValue;
                    }
                }
                else
                {
                    // Each failed cell adds its own line, so the final message lists every bad
                    // value once per pass.
                    errorsFound += string.Format("Invalid number - {0}\r\n", valueAsString);
                }
            }
        }

        /// <summary>
        /// Strings need no parsing. Only the required check can fail, and in the conversion pass
        /// the text is written back as a typed value.
        /// </summary>
        protected void StringPasteValidate(CellValueHolder cvh, bool validatingPastePhase, bool requiredValue, ref string errorsFound)
        {
            CultureInfo currentCulture = new CultureInfo(Win32.GetUserDefaultLCID());

            // Do the validation / extraction
            String valueAsString = cvh.Value.ToString();
            if (requiredValue && string.IsNullOrWhiteSpace(valueAsString))
            {
                errorsFound += "String is required.\r\n";
            }
            else
            {
                // Reached for a non-blank value, or a blank one when the field is not required.
                if (!validatingPastePhase)
                {
                    cvh.IsDisplayText = false;
                    cvh.Value = valueAsString;
                }
            }
        }

        /// <summary>
        /// Tries up to three parses in turn, and only a failure of all three is reported as an
        /// invalid date.
        /// </summary>
        protected void DatePasteValidate(CellValueHolder cvh, bool validatingPastePhase, bool requiredValue, ref string errorsFound)
        {
            CultureInfo currentCulture = new CultureInfo(Win32.GetUserDefaultLCID());

            // Do the validation / extraction
            String valueAsString = cvh.Value.ToString();
            if (requiredValue && string.IsNullOrWhiteSpace(valueAsString))
            {
                errorsFound += "Date is required.\r\n";
            }
            else
            {
                // The first try uses the user's locale and the second uses the thread culture; see
                // the calls that follow.
                Boolean parsedDate = false;
                DateTime newValue;

                // Try to parse a valid date
                // Culture specific 
                parsedDate = DateTime.TryParse(valueAsString, currentCulture, DateTimeStyles.None, out newValue);
                if (!parsedDate)
                {
                    // None culture specific 
                    parsedDate = DateTime.TryParse(valueAsString, out newValue);
                }
                // The last try accepts only a four-digit year, month, day, a 24-hour hour and
                // minutes, separated by slashes, a space and a colon.
                if (!parsedDate)
                {
                    // Try a specific format, that may be readable (although not on a specific culture date/time setting)
                    parsedDate = DateTime.TryParseExact(valueAsString, "yyyy/MM/dd HH:mm", currentCulture, DateTimeStyles.None, out newValue);
                }

                if (parsedDate)
                {
                    if (!validatingPastePhase)
                    {
                        cvh.IsDisplayText = false;
                        cvh.Value = newValue;
                    }
                }
                else
                {
                    // Reached only when all three parse attempts fail.
                    errorsFound += string.Format("Invalid date - {0}\r\n", valueAsString);
                }
            }
        }

        /// <summary>
        /// Splits clipboard text into rows. Carriage returns are removed, the text is split on line
        /// feeds, and one trailing blank line is dropped. For example, "a\tb\r\nc\r\n" becomes
        /// "a\tb", "c", "", and then just the first two.
        /// </summary>
        protected List<string> GetClipboardDataLines()
        {
            // Non-text or empty clipboard data becomes "", which splits into a single empty entry.
            List<string> clipboardDataLines = ((Clipboard.GetData(DataFormats.Text) as String) ?? "").Replace("\r", "").Split('\n').ToList();
            // Removes only the last entry, so blank lines in the middle stay and an empty
            // clipboard yields an empty list.
            if (clipboardDataLines.Count > 0 && string.IsNullOrWhiteSpace(clipboardDataLines[clipboardDataLines.Count - 1]))
            {
                clipboardDataLines.RemoveAt(clipboardDataLines.Count - 1);
            }
            return clipboardDataLines;
        }

        /// <summary>
        /// Gives the zero-based row and column where a paste should begin, defaulting to 0,0 when
        /// nothing is selected or active.
        /// </summary>
        protected void DeterminePasteTargetCell(XamDataGrid grid, out int nTargetRowIndex, out int nTargetCellIndex)
        {
            nTargetRowIndex = 0;
            nTargetCellIndex = 0;

            // Only a selection of two or more cells takes this branch. A single selected cell
            // falls through to the active cell.
            if (1 < grid.SelectedItems.Cells.Count)
            {
                // determine the top left corner of the selection
                nTargetRowIndex = int.MaxValue;
                nTargetCellIndex = int.MaxValue;
                int nMaxSelectedRowIndex = int.MinValue;
                int nMaxSelectedCellIndex = int.MinValue;
                foreach (var cell in grid.SelectedItems.Cells)
                {
                    int nSelectedCellIndex = 0;
                    int nSelectedRowIndex = 0;
                    UtilsGrid.GetCellIndex(grid, cell, ref nSelectedRowIndex, ref nSelectedCellIndex);
                    // The smallest row and smallest column are taken separately, so the result is
                    // the top-left corner of the selection's bounding box.
                    nTargetRowIndex = Math.Min(nTargetRowIndex, nSelectedRowIndex);
                    nTargetCellIndex = Math.Min(nTargetCellIndex, nSelectedCellIndex);
                    nMaxSelectedRowIndex = Math.Max(nMaxSelectedRowIndex, nSelectedRowIndex);
                    nMaxSelectedCellIndex = Math.Max(nMaxSelectedCellIndex, nSelectedCellIndex);
                }
            }
            else
            {
                // The active cell wins over the active record. When only a record is active, the
                // paste starts at its first column.
                if (null != grid.ActiveCell)
                {
                    UtilsGrid.GetCellIndex(grid, grid.ActiveCell, ref nTargetRowIndex, ref nTargetCellIndex);
                }
                else if (null != grid.ActiveRecord)
                {
                    nTargetCellIndex = 0;
                    // Uses the record's own Index as the row.
                    nTargetRowIndex = grid.ActiveRecord.Index;
                }
            }
        }

        #endregion Clipboard paste
    }
}
