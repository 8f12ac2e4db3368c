using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Diagnostics;

namespace ParallelBlockGrid.Model
{
    /// <summary>
    /// The rows of the block grid, loaded from the host's XML, and the grid's link to its control:
    /// selection, deletions, layout and requests go to the host through OwnerCtrl. Edits reach the
    /// control as ListChanged (ItemChanged) from the blocks' PropertyChanged.
    /// </summary>
    public class ParallelBlockGridViewModel : BindingList<ParallelBlock>, IParallelBlockGridViewModel
    {
        #region Events

        public class ParallelBlockEventArgs : EventArgs
        {
            public ParallelBlock ParallelBlockTarget { get; }

            public ParallelBlockEventArgs(ParallelBlock parallelBlockTarget)
            {
                ParallelBlockTarget = parallelBlockTarget;
            }
        }

        public delegate void ParallelBlockDeletedEventHandler(object sender, ParallelBlockEventArgs e);
        public event ParallelBlockDeletedEventHandler ParallelBlockDeleted;

        #endregion

        #region XML Description Keys

        private const string DESCDATA_PARALLELBLOCKS = "//ParallelBlocks";
        private const string DESCDATA_SYSTEMSTARTYEAR = "SystemStartYear";
        private const string DESCDATA_SYSTEMSTARTMONTH = "SystemStartMonth";
        private const string DESCDATA_SYSTEMSTARTDAY = "SystemStartDay";
        private const string DESCDATA_SYSTEMENDYEAR = "SystemEndYear";
        private const string DESCDATA_SYSTEMENDMONTH = "SystemEndMonth";
        private const string DESCDATA_SYSTEMENDDAY = "SystemEndDay";

        #endregion

        #region Ctor and Member Data

        protected ParallelBlockGridCtrl _ownerCtrl;
        protected string _strUserCustomizationsXML = "";
        protected bool _bSuppressGUIUpdates;
        protected ParallelBlock _activeRecord;
        protected Action<object, ParallelBlockEventArgs> _actionParallelBlockSelected;
        protected int _nSystemStartYear, _nSystemStartMonth = 1, _nSystemStartDay = 1;
        protected int _nSystemEndYear, _nSystemEndMonth = 1, _nSystemEndDay = 1;

        /// <summary>
        /// Building the collection fills the shared mode name map and list, before any unit loads its
        /// mode through them.
        /// </summary>
        protected UnitModeCollection _unitModeCollection = new UnitModeCollection();

        public ParallelBlockGridViewModel(ParallelBlockGridCtrl ownerCtrl, string strXML, string strUserCustomizationsXML)
        {
            _ownerCtrl = ownerCtrl;
            _strUserCustomizationsXML = strUserCustomizationsXML ?? "";
            LoadFromXML(strXML);
        }

        #endregion

        #region Properties

        public ParallelBlockGridCtrl OwnerCtrl { get { return _ownerCtrl; } }
        public bool SuppressGUIUpdates { get { return _bSuppressGUIUpdates; } set { _bSuppressGUIUpdates = value; } }
        public IntPtr Win32Hwnd { get { return _ownerCtrl.Win32Hwnd; } }

        /// <summary>
        /// The selected block; selecting one rebuilds the transient table for it.
        /// </summary>
        public ParallelBlock ActiveRecord
        {
            get { return _activeRecord; }
            set
            {
                if (value != _activeRecord)
                {
                    _activeRecord = value;
                    _actionParallelBlockSelected?.Invoke(this, new ParallelBlockEventArgs(value));
                }
            }
        }

        /// <summary>
        /// The grid layout; a new layout is handed to the host to keep in the user's profile.
        /// </summary>
        public string UserCustomizationsXML
        {
            get { return _strUserCustomizationsXML; }
            set
            {
                _strUserCustomizationsXML = value;
                _ownerCtrl.SaveUserCustomizationRequest(value);
            }
        }

        public int NumUnitColsRequired { get { return this.Select(pb => pb.ParallelUnits.Count).DefaultIfEmpty(0).Max(); } }
        public List<string> UnitModes { get { return UnitModeCollection.GetUnitModes(); } }
        public List<string> RateFormats
        {
            get
            {
                return new List<string> { ParallelUnit.GetRateFormatTypeText(ParallelUnit.RateFormatType.eVolume), ParallelUnit.GetRateFormatTypeText(ParallelUnit.RateFormatType.ePercentage) };
            }
        }

        public int SystemStartYear { get { return _nSystemStartYear; } }
        public int SystemStartMonth { get { return _nSystemStartMonth; } }
        public int SystemStartDay { get { return _nSystemStartDay; } }
        public int SystemEndYear { get { return _nSystemEndYear; } }
        public int SystemEndMonth { get { return _nSystemEndMonth; } }
        public int SystemEndDay { get { return _nSystemEndDay; } }

        /// <summary>
        /// Null when the host gives no system end.
        /// </summary>
        public DateTime? SystemEndTime
        {
            get { return (_nSystemEndYear > 0) ? new DateTime(_nSystemEndYear, _nSystemEndMonth, _nSystemEndDay) : (DateTime?)null; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The transient table's model is the one listener to block selection.
        /// </summary>
        public void HookUpTheSingletonParallelBlockSelectedHandler(Action<object, ParallelBlockEventArgs> actionParallelBlockSelected)
        {
            _actionParallelBlockSelected = actionParallelBlockSelected;
        }

        /// <summary>
        /// Selects the block with the given tag; an unknown tag leaves the selection as it is.
        /// </summary>
        public void SelectParallelBlockInGrid(int tagParallelBlock)
        {
            ParallelBlock pb = this.FirstOrDefault(p => p.Tag == tagParallelBlock);
            if (pb != null)
                ActiveRecord = pb;
        }

        public ParallelUnit FindParallelUnit(int tagUnit)
        {
            return this.SelectMany(pb => pb.ParallelUnits).FirstOrDefault(u => u.Tag == tagUnit);
        }

        /// <summary>
        /// Tells the host which blocks are selected; the first of them becomes the active block.
        /// </summary>
        public void SetSelection(List<int> listTags)
        {
            _ownerCtrl.SetSelection(listTags);
            if (listTags.Count > 0)
                SelectParallelBlockInGrid(listTags[0]);
        }

        public void DeleteParallelBlock(ParallelBlock parallelBlock)
        {
            Remove(parallelBlock);
            ParallelBlockDeleted?.Invoke(this, new ParallelBlockEventArgs(parallelBlock));
        }

        public void ShowProperties(ParallelBlock parallelBlock, string strTab)
        {
            _ownerCtrl.ShowProperties(parallelBlock, strTab);
        }

        public void DisplaySelectParallelBlock(ParallelBlock parallelBlock)
        {
            _ownerCtrl.DisplaySelectParallelBlock(parallelBlock);
        }

        public void PostCommandToCommandSource(uint cmdID)
        {
            _ownerCtrl.PostCommandToCommandSource(cmdID);
        }

        #endregion

        #region XML Data Functions

        /// <summary>
        /// Reads the system dates from the ParallelBlocks node and one block per ParallelBlock child.
        /// </summary>
        protected void LoadFromXML(string strXML)
        {
            XmlDocument docXML = new XmlDocument();
            // With no resolver, external DTDs and entities in the host's XML are not fetched.
            docXML.XmlResolver = null;
            docXML.LoadXml(strXML);
            XmlNamespaceManager nmXML = new XmlNamespaceManager(docXML.NameTable);

            XmlNode nodeBlocks = docXML.SelectSingleNode(DESCDATA_PARALLELBLOCKS, nmXML);
            if (nodeBlocks == null)
                return;

            XMLUtils.GetAttributeValue(nodeBlocks, DESCDATA_SYSTEMSTARTYEAR, ref _nSystemStartYear, 0);
            XMLUtils.GetAttributeValue(nodeBlocks, DESCDATA_SYSTEMSTARTMONTH, ref _nSystemStartMonth, 1);
            XMLUtils.GetAttributeValue(nodeBlocks, DESCDATA_SYSTEMSTARTDAY, ref _nSystemStartDay, 1);
            XMLUtils.GetAttributeValue(nodeBlocks, DESCDATA_SYSTEMENDYEAR, ref _nSystemEndYear, 0);
            XMLUtils.GetAttributeValue(nodeBlocks, DESCDATA_SYSTEMENDMONTH, ref _nSystemEndMonth, 1);
            XMLUtils.GetAttributeValue(nodeBlocks, DESCDATA_SYSTEMENDDAY, ref _nSystemEndDay, 1);

            foreach (XmlNode nodeBlock in nodeBlocks.SelectNodes(ParallelBlock.DESCDATA_PARALLELBLOCK, nmXML))
            {
                ParallelBlock pb = new ParallelBlock(this, false);
                pb.LoadFromXML(nmXML, nodeBlock);
                Add(pb);
            }
        }

        /// <summary>
        /// The block's XML as the host receives it in GridUpdatedEvent.
        /// </summary>
        public string SaveToXML(ParallelBlock pb)
        {
            XmlDocument docXML = new XmlDocument();
            XmlNode nodeBlock = docXML.AppendChild(docXML.CreateElement(ParallelBlock.DESCDATA_PARALLELBLOCK));
            pb.SaveToXML(docXML, ref nodeBlock);
            return XMLUtils.GetXMLFromDocument(docXML, false, true);
        }

        #endregion
    }
}
