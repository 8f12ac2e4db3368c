/*
 * A tree node for a group of triggers combined as All or Any N of. It holds the child HierItem
 * triggers read from XML and a title built from the logic, N and the trigger count. Changes to
 * LogicState, AnyOf or NumTriggers also raise NodeTitle, so a bound title is rebuilt.
 */
namespace ConditionalGrid.Model {
	using System;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.Windows;
	using System.Xml;

    public class TriggerInfo : TriggerTreeBusinessEntity {
		public enum LogicType {
			eAny,
			eAll
		}

		protected LogicType _logicState;
		protected int _nSetIndex;
		protected int _nAnyOf;
		protected int _nNumTriggers;

		public override string NodeTitle {
			get {
				return this.TreeInfoString;
			}
		}

		public int SetIndex {
			get {
				return this._nSetIndex;
			}
		}

		public LogicType LogicState {
			get {
				return this._logicState;
			}
			set {
				if (value != this.LogicState) {
					this._logicState = value;
					this.OnNotifyPropertyChanged("LogicState", true);
					this.OnNotifyPropertyChanged("NodeTitle", true);
				}
			}
		}

		public string LogicStateString {
			get {
				if (this.LogicState == LogicType.eAny) {
					// For eAny with AnyOf 2 this gives "Any 2 of"; for eAll the AnyOf value is
					// ignored.
					return $"Any {this._nAnyOf} of";
				}
				return "All";
			}
		}

		public int AnyOf {
			get {
				return this._nAnyOf;
			}
			set {
				if (value != this.AnyOf) {
					this._nAnyOf = value;
					this.OnNotifyPropertyChanged("AnyOf", true);
					this.OnNotifyPropertyChanged("NodeTitle", true);
				}
			}
		}

		/// <summary>
		/// This is a stored count set by the constructor or this setter, not derived from Triggers,
		/// and LoadFromXML leaves it unchanged, so the title shows this number.
		/// </summary>
		public int NumTriggers {
			get {
				return this._nNumTriggers;
			}
			set {
				if (value != this.NumTriggers) {
					this._nNumTriggers = value;
					this.OnNotifyPropertyChanged("NumTriggers", true);
					this.OnNotifyPropertyChanged("NodeTitle", true);
				}
			}
		}

		public string TreeInfoString {
			get {
				return this.GetTreeInfoString();
			}
		}

		public ObservableCollection<HierItem> Triggers {
			get {
				return this._triggers;
			}
			set {
				if (value != this.Triggers) {
					this._triggers = value;
					this.OnNotifyPropertyChanged("Triggers", true);
				}
			}
		}

		public override Visibility IsTriggerDropVisibility {
			get {
				return Visibility.Visible;
			}
		}

		protected ObservableCollection<HierItem> _triggers = new ObservableCollection<HierItem>();

		public TriggerInfo(ITreeHostingViewModel model, TreeCompatibleBusinessEntity parent, LogicType logicState, int nAnyOf, int nNumTriggers, int nSetIndex) : base(model, parent) {
			this._nSetIndex = nSetIndex;
			this._logicState = logicState;
			this._nAnyOf = nAnyOf;
			this._nNumTriggers = nNumTriggers;
		}

		public string GetTreeInfoString() {
			int numTriggers = this.NumTriggers;
			string logicState = this.LogicStateString;
			// With eAny, AnyOf 2 and NumTriggers 3 the title is "Any 2 of (3 triggers)"; with eAll
			// and 1 it is "All (1 trigger)". The suffix is dropped only at exactly 1, so a count
			// of 0 also gives "triggers".
			string pluralSuffix = numTriggers != 1 ? "s" : "";
			//	We do NOT want color markup in the title...
			return $"{logicState} ({numTriggers.ToString()} trigger{pluralSuffix})";
		}

		//	 Load from XML stream...
		//
		public void LoadFromXML(XmlNode node) {
			try {
				// The new collection replaces the old one through the field, so no Triggers
				// notification is raised. Every child node, whatever its kind, becomes one
				// HierItem whose parent is this node. If a child fails to load, items added before
				// it remain.
				this._triggers = new ObservableCollection<HierItem>();
				foreach (XmlNode childNode in node.ChildNodes) {
					HierItem item = new HierItem(this._model, this);
					item.LoadFromXML(childNode);
					this._triggers.Add(item);
				}
			} catch (Exception e) {
				Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ConditionalGridCtrl.ProductName);
			}
		}

		public override void ExpandAll() {
		    // Expands this node first, then each trigger's subtree.
		    this.IsExpanded = true;
		    foreach (HierItem trigger in this._triggers) {
		        trigger.ExpandAll();
		    }
		}
	}
}
