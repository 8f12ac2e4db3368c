/*
 * Builds the product view-models from a package XML string and keeps a tab with a FlowProductView
 * for each of them, adding combined phase total tables when a phase has several products. Loading
 * runs from the constructor into LoadFromXML, which reads package attributes, either rebuilds
 * Products or reloads one table, then calls UpdateProductTabs and restores the selection.
 * Assigning Products also rebuilds the tabs. Selection is held as a tab, and the selected product
 * is found by matching the tab header against product names. Each view created is registered for
 * disposal, and Dispose releases their chart hosts and the products.
 */
using OBBEBEX.Shared;
using FlowGrid.View;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using FlowGrid.MVVMHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Xml;

namespace FlowGrid.ViewModel
{
	public class MainViewVM : ViewModelBase, IMainViewVM, IDisposable
	{
		// used in customizing fields
		#region Constatnts

		public const string DESCDATA_FLOWGRIDPACKAGE = "FlowGridPackage";
		/// <summary>
		/// Attribute names on the package element, read by LoadFromXML.
		/// </summary>
		public const string DESCDATA_SYSTEMSTARTYEAR = "SystemStartYear";
		public const string DESCDATA_SYSTEMLIFE = "SystemLife";
		public const string DESCDATA_APPFAMILY = "AppFamily";
		public const string DESCDATA_SHOWBRANCHNUMS = "ShowBranchNums";
		public const string DESCDATA_SHOWBRANCHNAMES = "ShowBranchNames";
		public const string DESCDATA_TABLES = "Tables";
		public const string DESCDATA_TABLE = "Table";
		public const string DESCDATA_SINGLETABLEUPDATE = "SingleTableUpdate";
		public const string DESCDATA_PERCENTAGEMODE = "PercentageMode";
		public const string DESCDATA_ISMAROS8 = "IsSyvenor8";
		public const string DESCDATA_ISMAROS9 = "IsSyvenor9";
		public const string DESCDATA_ISTARO = "IsTaro";
		public const string DESCDATA_PRIMARYPHASE = "PrimaryPhase";
		public const string DESCDATA_SECONDARYPHASE = "SecondaryPhase";
		public const string DESCDATA_NUMPHASES = "NumPhases";
		public const string DESCDATA_DESCAPUNITS = "DesCapUnits";
		public const string DESCDATA_DESCAPTIMEUNITS = "DesCapTimeUnits";
		public const string DESCDATA_EXPORTNODE = "ExportNodeTag";
		public const string DESCDATA_EXPORTBRANCH = "ExportBranchTag";
		public const string DESCDATA_EXPORTNODEPHASETABLEID = "ExportNodePhaseTableID";
		#endregion Constatnts
		#region Text Data

		protected FlowGridCtrl _ownerCtrl = null;

		protected TabItemEx _tabSelected = null;
		protected ObservableCollection<TabItemEx> _productsTabsCollection = new ObservableCollection<TabItemEx>();
		protected ObservableCollection<FlowProductView> _productsViewsCollection = new ObservableCollection<FlowProductView>();
		protected FlowProductVMCollection _productsCollection = null;
		protected OBBEBEX.Shared.GUI32.AppFamily _appFamily;
		protected string _strDesCapUnits = "";
		protected string _strDesCapTimeUnits = "";
		#endregion Text Data
		#region Numbers

		protected int _nSystemStartYear;
		protected float _fSystemLife;
		protected int _nNumPhases = 1;

		#endregion Numbers
		#region Doubles

		#endregion Doubles
		#region Integers

		#endregion Integers
		#region Booleans

		protected bool _bIsSyvenor8 = false;
		/// <summary>
		/// Filled from the IsSyvenor9 attribute.
		/// </summary>
		protected bool _bIsSyvenor = false;
		protected bool _bIsTaro = false;
		protected bool _bPercentageMode = false;
		/// <summary>
		/// Both are read from XML with a default of true.
		/// </summary>
		protected bool _bShowBranchNums;
		protected bool _bShowBranchNames;

		#endregion Booleans
		#region Phases

		protected FlowProductVM.PhaseType _primaryPhase;
		protected FlowProductVM.PhaseType _secondaryPhase;

		#endregion Phases
		#region Export Nodes

		protected int _tagExportNode;
		protected int _tagExportBranch;
		protected int _nExportNodePhaseTableID;

		#endregion Export Nodes
		#region View Disposal

		// we allocate the fancy new GDI-based chart off the LOH and must delete it explicitly
		protected List<FlowProductView> _listViewsRequiringDisposal = new List<FlowProductView>();

		/// <summary>
		/// Set by the first Dispose call so later calls do nothing; until then views created by
		/// UpdateProductTabs wait in _listViewsRequiringDisposal.
		/// </summary>
		private bool disposed;

		#endregion View Disposal
		#region Tab changing

		/// <summary>
		/// True only while LoadFromXML runs, so selecting tabs during loading skips
		/// TriggerGUIValidation on the product; the finally block resets it.
		/// </summary>
		protected bool _bSuspendValidateOnTabChange = false; // kludge

		#endregion Tab changing
		#region Construction

		public MainViewVM(FlowGridCtrl ownerCtrl, string strXML, Dictionary<int, string> dictUserCustomizationsXML)
		{
			_ownerCtrl = ownerCtrl;

			// _ownerCtrl must be set before loading because new products and the combined totals
			// are created with it.
			LoadFromXML(strXML, dictUserCustomizationsXML);
		}


		#region IDisposable

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// dispose FastChart object
					foreach (var view in _listViewsRequiringDisposal)
					{
						// Only views whose chart and WinForms host exist are disposed; the list is
						// then cleared so nothing is released twice.
						if (view._viewChart != null && view._viewChart.m_winFormsHost != null)
						{
							view._viewChart.m_winFormsHost.Dispose();
						}
					}
					_listViewsRequiringDisposal.Clear();

					// Products are disposed after the views that display them.
					DisposeProductsCollection();
				}

				// Set even when disposing is false, so a later Dispose(true) releases nothing.
				this.disposed = true;
			}
		}

		public void Dispose()
		{
			// Dispose of unmanaged resources.
			Dispose(true);
		}

		/// <summary>
		/// Disposes the products and clears the field without the setter, so no fresh collection
		/// is built.
		/// </summary>
		private void DisposeProductsCollection()
		{
			if (this.Products != null)
			{
				this.Products.Dispose();
				_productsCollection = null;

				// based on http://stackoverflow.com/questions/10471389/how-to-force-garbage-collector-to-run#10480825
				GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
				// Runs only when a collection existed: requests a one-time compaction of the large
				// object heap on the next blocking collection and forces that collection at once,
				// so memory held by the disposed products can be reclaimed.
				System.GC.Collect();
			}
		}

		private void CreateProductsCollection()
		{
			// Assigning through the Products setter runs UpdateProductTabs against the new
			// collection, so tabs whose product table is not in it are removed and their chart
			// hosts disposed.
			DisposeProductsCollection();
			this.Products = FlowProductVMCollection.Create();
		}

		#endregion IDisposable

		public string GetFamilyString()
		{
			// eRefinery maps to "TARO"; any family not listed gives "Unknown".
			string strFamily = "Unknown";
			switch (_appFamily)
			{
				case OBBEBEX.Shared.GUI32.AppFamily.eSyvenor: strFamily = "SYVENOR"; break;
				case OBBEBEX.Shared.GUI32.AppFamily.eRefinery: strFamily = "TARO"; break;
				case OBBEBEX.Shared.GUI32.AppFamily.eTrail: strFamily = "TRAIL"; break;
			}

			return strFamily;
		}

		#endregion Construction
		#region ININ Constants



		#endregion ININ Constants
		#region ININ Externals

		public OBBEBEX.Shared.GUI32.AppFamily Family { get { return _appFamily; } }
		public String FamilyString { get { return GetFamilyString(); } }
		public bool IsSyvenor8 { get { return _bIsSyvenor8; } set { _bIsSyvenor8 = value; } }
		public bool IsSyvenor { get { return _bIsSyvenor; } set { _bIsSyvenor = value; } }
		public bool IsTaro { get { return _bIsTaro; } set { _bIsTaro = value; } }
		public string DesCapUnits { get { return _strDesCapUnits; } set { _strDesCapUnits = value; } }
		public string DesCapTimeUnits { get { return _strDesCapTimeUnits; } set { _strDesCapTimeUnits = value; } }
		public IntPtr Win32Hwnd
		{
			// IntPtr.Zero when there is no owner control.
			get { return _ownerCtrl == null ? IntPtr.Zero : _ownerCtrl.Win32Hwnd; }
		}

		#endregion ININ Externals
		#region ININ Interface

		public int SystemStartYear { get { return _nSystemStartYear; } }
		public float SystemLife { get { return _fSystemLife; } }
		public bool PercentageMode { get { return _bPercentageMode; } set { _bPercentageMode = value; } }
		public FlowProductVM.PhaseType PrimaryPhase { get { return _primaryPhase; } }
		public FlowProductVM.PhaseType SecondaryPhase { get { return _secondaryPhase; } }
		public int NumPhases { get { return _nNumPhases; } }
		public int ExportNodeTag { get { return _tagExportNode; } }
		public int ExportBranchTag { get { return _tagExportBranch; } }
		public int ExportNodePhaseTableID { get { return _nExportNodePhaseTableID; } }

		/// <summary>
		/// COLLECTION OF PRODUCTS
		/// </summary>
		public FlowProductVMCollection Products
		{
			get { return _productsCollection; }
			set
			{
				// Assigning a collection rebuilds the tabs at once but raises no change
				// notification for Products.
				_productsCollection = value;
				UpdateProductTabs();
			}
		}


		public ObservableCollection<TabItemEx> ProductTabs 
		{ 
			get { return _productsTabsCollection; }
			set
			{
				_productsTabsCollection = value;
				OnNotifyPropertyChanged("ProductTabs");
			}
		}

		public ObservableCollection<FlowProductView> ProductViews 
		{ 
			get { return _productsViewsCollection; } 
		}

		/// <summary>
		/// SELECTED PRODUCT
		/// </summary>
		public FlowProductVM SelectedProduct 
		{
			get { return GetSelectedProduct(); }
			set
			{
				// select the tab
				TabItemEx tabItem = _productsTabsCollection.FirstOrDefault(t => ((t.Header as string) == value.ProductName));
				// value must not be null, since its ProductName is read to find the tab; this
				// header match is exact, unlike GetSelectedProduct, which trims both sides.
				if (tabItem != null)
				{
					var prodSelected = _productsCollection.FirstOrDefault(p => p.ProductName == value.ProductName);
					if (prodSelected != null)
					{
						// Combined phase totals are recalculated each time they are selected, so
						// they reflect the current state of their source products.
						if (FlowProductVM.CapTableID.eNormalCapPhaseOne == prodSelected.TableID
							|| FlowProductVM.CapTableID.eNormalCapPhaseTwo == prodSelected.TableID)
						{
							prodSelected.CalculateCombinedProductTable();
						}
					}

					// SelectedTab's setter runs validation and the tab-change notification; the
					// SelectedProduct notification below fires even when no tab matched.
					SelectedTab = tabItem;
				}

				// notify change
				OnNotifyPropertyChanged("SelectedProduct");
			}
		}

		private FlowProductVM GetSelectedProduct()
		{
			if (SelectedTab == null)
			{
				return null;
			}

			// A header that is not a string yields no selected product.
			string selectedTabHeader = SelectedTab.Header as string;
			if (selectedTabHeader == null)
			{
				return null;
			}
			selectedTabHeader = selectedTabHeader.Trim();

			// Names are compared after trimming, so a header "A " selects the product named "A".
			return _productsCollection.FirstOrDefault(p => p.ProductName.Trim() == selectedTabHeader);
		}

		/// <summary>
		/// SELECTED TAB
		/// </summary>
		public TabItemEx SelectedTab
		{ 
			get { return _tabSelected; } 
			set { 
                // The tab is stored and announced before SelectedProduct is read, because the
                // selected product is derived from this tab.
                _tabSelected = value;

				OnNotifyPropertyChanged("SelectedTab");

				FlowProductVM prod = SelectedProduct;
				if (prod != null)
				{
					if (!_bSuspendValidateOnTabChange)
					{
						prod.TriggerGUIValidation(); // to make sure potential changed didn't get missed due to timer
					}

					// The product is told about the tab change even while loading suspends
					// validation.
					prod.TriggerGUINotificationOfChangedSelectedProductTab();
				}
			}
		}

		public FlowProductView SelectedProductView
		{
			get { return GetSelectedProductView(); }
		}

		#endregion ININ Interface

		#region Collection Change Handling

		/// <summary>
		/// Brings ProductTabs in line with Products: first updates or creates a tab per product,
		/// then marks tabs with no matching product, then adds or removes the combined phase total
		/// tabs, and removes the marked tabs last. Products are matched to tabs by TableIdentifier,
		/// not by name. When productSingleUpdate is given, only that product's tab is refreshed in
		/// the first pass; the removal and combined-total passes still cover all tabs.
		/// </summary>
		public void UpdateProductTabs(FlowProductVM productSingleUpdate = null)
		{
			if (this.ProductTabs == null)
			{
				this.ProductTabs = new ObservableCollection<TabItemEx>();
			}

			if (this.Products == null)
			{
				// Re-enters this method through the Products setter before continuing with the new
				// collection.
				CreateProductsCollection();
			}

			// update existing tabs
			foreach (FlowProductVM vmProd in Products)
			{
				// With no productSingleUpdate every product is matched against the tabs.
				if(productSingleUpdate == null || productSingleUpdate == vmProd)
				{
					bool bFound = false;
					foreach (TabItemEx tabItem in ProductTabs)
					{
						FlowProductView viewProd = null;
						FlowProductVM prod = null;
						if (GetProductVMFromTab(tabItem, ref prod, ref viewProd))
						{
							if (prod.TableIdentifier == vmProd.TableIdentifier)
							{
								bFound = true;

								// making sure we explicitly reset this thing
								viewProd.DataContext = null;
								// Clearing the DataContext first makes the view rebind even when
								// the same product object is set again.
								viewProd.SetDataContext(vmProd);

								// The header is refreshed because selection is matched against the
								// tab header.
								tabItem.Header = vmProd.ProductName;

								break;
							}
						}
					}

					if (!bFound)
					{
						var prodView = new FlowProductView();
						_productsViewsCollection.Add(prodView);
						// Each new view is registered so its chart host is disposed when its tab
						// is removed or this view-model is disposed.
						_listViewsRequiringDisposal.Add(prodView);

						prodView.SetDataContext(vmProd);

						TabItemEx tabItem = new TabItemEx();
						tabItem.Header = vmProd.ProductName;
						tabItem.Content = prodView;

						ProductTabs.Add(tabItem);
					}
				}
			}

			// remove tabs without a corresponding product
			var toRemove = new List<TabItemEx>();
			// Tabs whose content has no FlowProductVM, as well as tabs whose TableIdentifier is
			// missing from Products, are marked for removal.
			foreach (TabItemEx tabItem in ProductTabs)
			{
				bool bFound = false;
				FlowProductView viewProd = null;
				FlowProductVM prod = null;
				if (GetProductVMFromTab(tabItem, ref prod, ref viewProd))
				{				
					foreach (FlowProductVM vmProd in Products)
					{
						if (prod.TableIdentifier == vmProd.TableIdentifier)
						{
							bFound = true;
							break;
						}
					}
				}

				if(!bFound) toRemove.Add(tabItem);
			}

			//////////////////////////////////////////////////////////////////////////////
			// Create combined tables for Syvenor/Trail networks of multiple product phases.
			//
			// Getting into such a system-of-phases requires that SALES has been split,
			// since otherwise there would be only a sing single product for the network.

			// on 2014-06-10, 
			// To have a single-phase-product, while having the chart behave like a multi-phase product,
			// we need a hack: DO NOT KEEP the total-phase at the model, but hide it in the GUI, but display it in the chart!!

			List<FlowProductVM> productsWithPrimaryPhases =   GetProductsWithPhase(this._primaryPhase);
			// GetProductsWithPhase leaves out the net and combined tables, so an existing total
			// never counts toward itself.
			List<FlowProductVM> productsWithSecondairyPhases = GetProductsWithPhase(this._secondaryPhase);

			string strPrimaryUnits = "";
			string strSecondaryUnits = "";

			bool bRemovePrimaryCombinedCaps = false;
			bool bAddPrimaryCombinedCaps = false;
			// A primary total is needed for two or more primary-phase products; for example three
			// such products with NumPhases 1 add the primary total and mark any secondary total
			// for removal. The total takes the units of the first matching product.
			if (productsWithPrimaryPhases.Count <= 1)
			{
				bRemovePrimaryCombinedCaps = true;
			}
			else
			{
				bAddPrimaryCombinedCaps = true;
				strPrimaryUnits = productsWithPrimaryPhases[0].FlowStreamUnits;
			}

			bool bRemoveSecondairyCombinedCaps = false;
			bool bAddSecondairyCombinedCaps = false;
			// A secondary total also needs NumPhases of at least 2.
			if (this._nNumPhases < 2 || productsWithSecondairyPhases.Count <= 1)
			{
				bRemoveSecondairyCombinedCaps = true;
			}
			else
			{
				bAddSecondairyCombinedCaps = true;
				strSecondaryUnits = productsWithSecondairyPhases[0].FlowStreamUnits;
			}

			// This pass runs only when some total is to be removed; an existing total tab that is
			// still needed clears its add flag, so below it is neither recreated nor recalculated.
			if (bRemovePrimaryCombinedCaps || bRemoveSecondairyCombinedCaps)
			{
				foreach (TabItemEx tabItem in ProductTabs)
				{
					FlowProductView viewProd = null;
					FlowProductVM prod = null;
					if (GetProductVMFromTab(tabItem, ref prod, ref viewProd))
					{
						if (FlowProductVM.CapTableID.eNormalCapPhaseOne == prod.TableID)
						{
							if (bRemovePrimaryCombinedCaps)
							{
								// Only the tab and its view are dropped later; the combined
								// product itself stays in Products.
								toRemove.Add(tabItem);
							}
							else
							{
								bAddPrimaryCombinedCaps = false;
							}
						}
						if (FlowProductVM.CapTableID.eNormalCapPhaseTwo == prod.TableID)
						{
							if (bRemoveSecondairyCombinedCaps)
							{
								toRemove.Add(tabItem);
							}
							else
							{
								bAddSecondairyCombinedCaps = false;
							}
						}
					}
				}
			}

			if (bAddPrimaryCombinedCaps || bAddSecondairyCombinedCaps)
			{
				// Phase 1 builds the primary total as table eNormalCapPhaseOne, phase 2 the
				// secondary total as eNormalCapPhaseTwo, each named from the phase name plus "
				// Total".
				for (int phase = 1; phase <= 2; phase++)
				{
					if (phase == 1 && !bAddPrimaryCombinedCaps) continue;

					if (phase == 2 && !bAddSecondairyCombinedCaps) continue;

					FlowProductVM.CapTableID nProductID = FlowProductVM.CapTableID.eNormalCapPhaseOne;

					FlowProductVM.PhaseType nPhase = this._primaryPhase;
					string strProdName = "";
					string strUnits = "";

					if (phase == 1)
					{
						strProdName = String.Format("{0} Total", FlowProductVM.GetPhaseName(this._primaryPhase));
						strUnits = strPrimaryUnits;
					}
					else if (phase == 2)
					{
						nProductID = FlowProductVM.CapTableID.eNormalCapPhaseTwo;

						strProdName = String.Format("{0} Total", FlowProductVM.GetPhaseName(this._secondaryPhase));
						nPhase = this._secondaryPhase;
						strUnits = strSecondaryUnits;
					}

					// An existing total, found by table id, is only recalculated; a missing one is
					// created with the owner control and this view-model, computed, and given a
					// new view and tab.
					FlowProductVM prod = Products.FirstOrDefault(p => p.TableID == nProductID);
					if (prod == null)
					{
						bool bCaseSensitive = true;
						prod = FlowProductVM.Create(_ownerCtrl, this, null, "", nProductID, strProdName, nPhase, strUnits, bCaseSensitive);
						Products.Add(prod);

						prod.CalculateCombinedProductTable();

						var prodView = new FlowProductView();
						_productsViewsCollection.Add(prodView);
						_listViewsRequiringDisposal.Add(prodView);

						prodView.SetDataContext(prod);

						TabItemEx tabItem = new TabItemEx();
						tabItem.Header = prod.ProductName;
						tabItem.Content = prodView;

						ProductTabs.Add(tabItem);
					}
					else
					{
						prod.CalculateCombinedProductTable();
					}
				}
			}

			// remove tabs
			for(int idx = 0; idx < toRemove.Count; ++idx)
			{
				// The view also leaves ProductViews, and its chart host is disposed only if it was
				// still registered, so Dispose will not dispose it again.
				this.ProductTabs.Remove(toRemove[idx]);
				this.ProductViews.Remove(toRemove[idx].Content as FlowProductView);
				var removedView = toRemove[idx].Content as FlowProductView;
				if (removedView != null && _listViewsRequiringDisposal.Remove(removedView)
					&& removedView._viewChart != null && removedView._viewChart.m_winFormsHost != null)
				{
					removedView._viewChart.m_winFormsHost.Dispose();
				}
			}
		}

		// information loss relative to the XML:
		// - TableFiles names
		// - selected color scheme
		// - column visibility
		// - column order
		public void LoadFromXML(string strXML, Dictionary<int, string> dictUserCustomizationsXML)
		{
			// Reads the package XML into this view-model and rebuilds or updates Products; any
			// exception is written to the trace and shown in a message box, leaving whatever was
			// loaded up to that point.
			XmlNamespaceManager nmsp = null;
			XmlNode nodeFlowGridPackage = null;
			string strSelectedProductName = "";
			bool bSingleTableUpdate = false;

			try
			{
				// avoid validation on the old tab-in-focus
				_bSuspendValidateOnTabChange = true;

				// remember currently selected tab
				FlowProductVM prodSelected = SelectedProduct;
				// The selection is remembered by product name so it can be restored after the tabs
				// are rebuilt; a lone SALES product, compared case-insensitively, is not
				// remembered, so no attempt is made to restore it.
				if(prodSelected != null)
				{
					strSelectedProductName = prodSelected.ProductName;

					if(String.Compare(strSelectedProductName, "SALES", true) == 0
						&& this.Products.Count == 1)
					{
						strSelectedProductName = "";
					}
				}

				#region Load All
				XmlDocument docConfig = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the XML are not
				// fetched.
				docConfig.XmlResolver = null;
				docConfig.Load(new StringReader(strXML));

				nmsp = new XmlNamespaceManager(docConfig.NameTable);

				// The package element may sit anywhere in the document; without it all these
				// fields keep their current values.
				nodeFlowGridPackage = docConfig.SelectSingleNode("//" + DESCDATA_FLOWGRIDPACKAGE);
				if (nodeFlowGridPackage != null)
				{
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_SYSTEMSTARTYEAR, ref _nSystemStartYear, 0);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_APPFAMILY, ref _appFamily, OBBEBEX.Shared.GUI32.AppFamily.eUnknown);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_SYSTEMLIFE, ref _fSystemLife, 0.0f);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_SHOWBRANCHNUMS, ref _bShowBranchNums, true);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_SHOWBRANCHNAMES, ref _bShowBranchNames, true);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_SINGLETABLEUPDATE, ref bSingleTableUpdate, false);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_PERCENTAGEMODE, ref _bPercentageMode, false);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_ISMAROS8, ref _bIsSyvenor8, false);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_ISMAROS9, ref _bIsSyvenor, false);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_ISTARO, ref _bIsTaro, false);

					int nPhase = 0;
					// The phase numbers are cast to PhaseType; both phases are read through the
					// same local.
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_PRIMARYPHASE, ref nPhase, 0);
					_primaryPhase = (FlowProductVM.PhaseType)nPhase;

					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_SECONDARYPHASE, ref nPhase, 0);
					_secondaryPhase = (FlowProductVM.PhaseType)nPhase;

					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_NUMPHASES, ref _nNumPhases, 1);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_EXPORTNODE, ref _tagExportNode, 0);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_EXPORTBRANCH, ref _tagExportBranch, 0);
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_EXPORTNODEPHASETABLEID, ref _nExportNodePhaseTableID, 0);

					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_DESCAPUNITS, ref _strDesCapUnits, "");
					XMLUtils.GetAttributeValue(nodeFlowGridPackage, DESCDATA_DESCAPTIMEUNITS, ref _strDesCapTimeUnits, "");
				}

				// Tables are taken from under any FlowGridPackage element in the document, not
				// only the one read above.
				XmlNodeList nodeTables = docConfig.SelectNodes("//FlowGridPackage/Tables/Table", nmsp);
				// create the tabs
				if (!bSingleTableUpdate)
				{
					// A full load disposes the old products and starts a new collection; a
					// single-table update keeps the existing ones.
					CreateProductsCollection();
				}

				FlowProductVM prodSingleUpdate = null;
				foreach (XmlNode nodeTable in nodeTables)
				{
					// After either branch, the product gets PercentageMode only when the package
					// is in percentage mode and the table is neither eSecondaryCap nor
					// eTertiaryCap.
					FlowProductVM prod = null;

					int nTableID = 0;
					XMLUtils.GetAttributeValue(nodeTable, "TableID", ref nTableID, 0);

					if (bSingleTableUpdate)
					{
						// In a single-table update each table must match an existing product by
						// TableIdentifier, or the load stops with the exception below; with
						// several tables only the last one is passed to UpdateProductTabs.
						prod = Products.FirstOrDefault(p => p.TableIdentifier == nTableID);
						if (prod == null)
						{
							throw new Exception("Cannot locate product table id = " + nTableID.ToString());
						}

						prod.LoadFromXML(nodeTable, bSingleTableUpdate);

						prodSingleUpdate = prod;
					}
					else
					{
						// color map
						string strXMLCustomOptions = "";
						// Stored user customizations are looked up by TableID; tables without an
						// entry get an empty string.
						if(dictUserCustomizationsXML != null && dictUserCustomizationsXML.ContainsKey(nTableID))
						{
							strXMLCustomOptions = dictUserCustomizationsXML[nTableID];
						}

						// create app using XML defintion and stored customizations
						prod = FlowProductVM.Create(_ownerCtrl, this, nodeTable, strXMLCustomOptions, false);

						Products.Add(prod);
					}

					// apply percentage mode
					prod.PercentageMode = this._bPercentageMode 
						&& ((int)FlowProductVM.CapTableID.eSecondaryCap != prod.TableIdentifier) && !((int)FlowProductVM.CapTableID.eTertiaryCap == prod.TableIdentifier);

				}

				// Runs for both kinds of load; a null prodSingleUpdate refreshes every tab.
				UpdateProductTabs(prodSingleUpdate);

				// restore selected tab
				if (!String.IsNullOrWhiteSpace(strSelectedProductName))
				{
					// The remembered product is found by exact name; if it is gone, or nothing was
					// remembered, the first product is selected when no product is selected.
					var prodToSelect = Products.FirstOrDefault(p => p.ProductName == strSelectedProductName);
					if (prodToSelect != null)
					{
						this.SelectedProduct = prodToSelect;
					}
				}

				if (this.SelectedProduct == null && Products.Count > 0)
				{
					this.SelectedProduct = Products[0];
				}
				#endregion Load All
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
				System.Windows.MessageBox.Show(e.Message, FlowGridCtrl.ProductName);
			}
			finally
			{
				_bSuspendValidateOnTabChange = false;	// fixed product selection issue at model load
			}

		}

		#endregion Collection Change Handling
		#region GUI Operation externals

		protected bool GetProductVMFromTab(TabItemEx tab, ref FlowProductVM vmProduct, ref FlowProductView view)
		{
			vmProduct = null;

			// Both outputs are set: view is the tab's FlowProductView or null, and the result is
			// true only when that view's DataContext is a FlowProductVM.
			view = tab.Content as FlowProductView;
			if (view != null)
			{
				vmProduct = view.DataContext as FlowProductVM;
			}

			return vmProduct != null;
		}

		protected FlowProductView GetSelectedProductView()
		{
			FlowProductView tabView = null;
			if (_tabSelected != null)
			{
				// Null when no tab is selected or its content is not a FlowProductView.
				tabView = _tabSelected.Content as FlowProductView;
			}

			return tabView;
		}

		public List<FlowProductVM> GetProductsWithPhase(FlowProductVM.PhaseType phase)
		{
			// Net actual, net max and the two combined total tables are left out, so the list
			// holds only the ordinary products of that phase.
			return this.Products.Where(p => p.Phase == phase
				&& p.TableID != FlowProductVM.CapTableID.eNetActualCap
				&& p.TableID != FlowProductVM.CapTableID.eNetMaxCap
				&& p.TableID != FlowProductVM.CapTableID.eNormalCapPhaseOne
				&& p.TableID != FlowProductVM.CapTableID.eNormalCapPhaseTwo
				).ToList();
		}
		#endregion GUI Operation externals
	}
}
