/*
 * Holds the fixed set of failure mode codes both as an observable list and as a read-only index
 * keyed by upper-cased code. The constructor fills the list first and then builds the index from
 * it. GetModeDescription reads only the index. Because the index is a snapshot taken at
 * construction, items later added or removed through the collection's own methods change the list
 * but not the lookups.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Syvenor.DocumentModel.Interfaces;

namespace Syvenor.DocumentModel
{
    public class FailureModeCodeCollection : ObservableCollection<FailureModeCode>, IFailureModeCodeCollection
    {
        private readonly ReadOnlyDictionary<string, FailureModeCode> _dictionary;

        public FailureModeCodeCollection()
        {
            Add(new FailureModeCode() {Code = "CRT"});
            Add(new FailureModeCode() {Code = "DEG"});
            Add(new FailureModeCode() {Code = "DOP"});
            Add(new FailureModeCode() { Code = "ERO" });
            Add(new FailureModeCode() { Code = "EXL" });
            Add(new FailureModeCode() { Code = "FID" });
            Add(new FailureModeCode() { Code = "FIV" });
            Add(new FailureModeCode() { Code = "FOR" });
            Add(new FailureModeCode() { Code = "FTC" });
            Add(new FailureModeCode() { Code = "FTO" });

            Add(new FailureModeCode() { Code = "FTS" });
            Add(new FailureModeCode() { Code = "FTT" });
            Add(new FailureModeCode() { Code = "FWR" });
            Add(new FailureModeCode() { Code = "INC" });
            Add(new FailureModeCode() { Code = "INL" });
            Add(new FailureModeCode() { Code = "LKG" });
            Add(new FailureModeCode() { Code = "OTH" });
            Add(new FailureModeCode() { Code = "OVH" });
            Add(new FailureModeCode() { Code = "PLC" });
            Add(new FailureModeCode() { Code = "PLU" });

            Add(new FailureModeCode() { Code = "SCH" });
            Add(new FailureModeCode() {Code = "SEL"});
            Add(new FailureModeCode() { Code = "SEP" });
            Add(new FailureModeCode() { Code = "SIL" });
            Add(new FailureModeCode() { Code = "SPO" });
            Add(new FailureModeCode() { Code = "SPT" });
            Add(new FailureModeCode() { Code = "UNK" });

            // Must run after every Add above; ToDictionary throws ArgumentException on a repeated
            // key, so the codes have to be unique ignoring case.
            var dictionary = this.ToDictionary(code => code.Code.ToUpper());
            _dictionary = new ReadOnlyDictionary<string, FailureModeCode>(dictionary);
        }

        /// <summary>
        /// Example: "spt" is upper-cased to "SPT", found in the index, and that entry's Description
        /// gives "Spurious Trip"; an unknown code returns "" and a null one throws at ToUpper.
        /// </summary>
        public string GetModeDescription(string strCode)
        {
            string strDescription = "";

            string strCodeUpper = strCode.ToUpper();
            if (_dictionary.ContainsKey(strCodeUpper))
            {
                strDescription = _dictionary[strCodeUpper].Description;
            }
            return strDescription;
        }
    }
}
