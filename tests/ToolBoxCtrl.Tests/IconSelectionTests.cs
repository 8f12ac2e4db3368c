/*
 * Drives the symbol picker, hosted in a form, through DialogDriver the way a user would and checks
 * what its OK, internal OK and Cancel events carried. Each test builds a Panel, passes
 * DialogDriver.Run a dialog answerer and a step closure, and asserts on the event args the Panel
 * captured once the message loop has ended. The step made by PickSymbol keeps state across ticks:
 * it first picks the library entry, then waits for the symbol to be listed, selects it and presses
 * OK. The run ends once the control has been disposed. Returned symbol XML is parsed by
 * LoadIconXML, and DecodeIcon rebuilds its image bytes into a Bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace ToolBoxCtrl.Tests
{
	/// <summary>
	/// The symbol picker sited externally in a panel, as the native host does, driven as a user.
	/// </summary>
	public class IconSelectionTests
	{
		/// <summary>
		/// Symbols folder beside the test assembly, given to every Panel as its library base
		/// directory.
		/// </summary>
		private static readonly string s_strSymbolsDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Symbols");

		/// <summary>
		/// Keeps the last args of each event in fields, so tests can read them after
		/// Application.Run returns; OK stays null if the OK event is never raised.
		/// </summary>
		private sealed class Panel : Form
		{
			public readonly IconSelectionControl Ctrl = new IconSelectionControl();
			public IconSelectionControl.OKClickedEventArgs OK;
			public IconSelectionControl.OKClickedInternalEventArgs OKInternal;
			public bool Cancelled;

			public Panel()
			{
				Ctrl.Dock = DockStyle.Fill;
				Ctrl.InitalizeExternalSiting("", (int)ToolBox.AppFamilyIDCodes.eTrail, "TRAIL");
				Ctrl.SetSymbolsLibraryBaseDirectory(s_strSymbolsDir);
				Ctrl.OKClickedEvent += (s, e) => OK = e;
				Ctrl.OKClickedInternalEvent += (s, e) => OKInternal = e;
				Ctrl.CancelClickedEvent += (s, e) => Cancelled = true;
				Controls.Add(Ctrl);
			}

			/// <summary>
			/// Assumes the library combo is the first ComboBox among the control's children; First
			/// throws if there is none.
			/// </summary>
			public ComboBox Libraries
			{
				get { return Ctrl.Controls.OfType<ComboBox>().First(); }
			}

			public ListView Symbols
			{
				get { return Ctrl.Controls.OfType<ListView>().First(); }
			}
		}

		/// <summary>
		/// Chooses the library entry, then selects the symbol and presses OK once it is listed;
		/// done when the control has gone.
		/// </summary>
		private static Func<bool> PickSymbol(Panel panel, IconSelLibraryComboItem.LibraryType libType, string strSymbol)
		{
			// Captured by the closure so that it persists across ticks, which makes sure the
			// library entry is set only once.
			bool bLibraryChosen = false;
			return () =>
			{
				if (panel.Ctrl.IsDisposed)
					return true;
				// Ticks that come before the combo has any items do nothing and return false.
				if (!bLibraryChosen && panel.Libraries.Items.Count > 0)
				{
					bLibraryChosen = true;
					panel.Libraries.SelectedItem = panel.Libraries.Items.Cast<IconSelLibraryComboItem>().First(i => i.LibType == libType);
				}
				else if (bLibraryChosen)
				{
					// On the ticks just after the library is chosen the symbol may not be listed
					// yet; FirstOrDefault then gives null and the step waits for a later tick.
					ListViewItem item = panel.Symbols.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == strSymbol);
					if (item != null)
					{
						item.Selected = true;
						// If the control is never disposed after OK, the step keeps returning
						// false and the run fails at DialogDriver's deadline.
						DialogDriver.Click(panel.Ctrl, "OK");
					}
				}
				return false;
			};
		}

		private static XmlElement LoadIconXML(string strXML)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strXML);
			return doc.DocumentElement;
		}

		/// <summary>
		/// The bytes held in the symbol XML, decoded as an image.
		/// </summary>
		private static Bitmap DecodeIcon(XmlElement iconNode)
		{
			XmlNode arrayNode = iconNode.SelectSingleNode("_SimpleArrayFolder/PresentationIconImage");
			XmlNodeList elements = arrayNode.SelectNodes("_ArrayElement");
			// The _ArrayCount attribute must agree with the number of _ArrayElement children.
			Assert.Equal(arrayNode.Attributes["_ArrayCount"].Value, elements.Count.ToString());
			// Each element holds one byte as decimal text, so "137" becomes 0x89; byte.Parse
			// throws on any value above 255.
			byte[] abImage = elements.Cast<XmlNode>().Select(n => byte.Parse(n.Attributes["_Value"].Value)).ToArray();
			return new Bitmap(new MemoryStream(abImage));
		}

		[Fact]
		public void SymbolFromLibraryZipIsReturnedAsPresentationIconXml()
		{
			Panel panel = new Panel();
			// Answering false to every dialog makes any dialog that appears fail the run.
			DialogDriver.Run(panel, dlg => false, PickSymbol(panel, IconSelLibraryComboItem.LibraryType.eIconLibrary, "Valve"));

			Assert.Equal(IconSelectionControl.OKClickedEventArgs.IconState.eSetIcon, panel.OK.State);
			Assert.Equal("Valve", panel.OKInternal.IconName);
			XmlElement icon = LoadIconXML(panel.OK.IconXML);
			Assert.Equal("CPresentationIcon", icon.Name);
			Assert.Equal("Valve", icon.GetAttribute("PresentationIconDesc"));
			Assert.Equal("1", icon.GetAttribute("PresentationIconImageType"));
			using (Bitmap bmp = DecodeIcon(icon))
			{
				Assert.Equal(new Size(32, 24), bmp.Size);
				Assert.Equal(Color.FromArgb(200, 220, 240).ToArgb(), bmp.GetPixel(10, 10).ToArgb());
			}
		}

		[Fact]
		public void SymbolFromBrowsedFolderIsReturned()
		{
			string strFolder = Path.Combine(Path.GetTempPath(), "ToolBoxCtrlTests_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			using (Bitmap bmp = new Bitmap(20, 30))
			{
				bmp.SetPixel(0, 0, Color.Red);
				bmp.Save(Path.Combine(strFolder, "Compressor.png"));
			}
			Panel panel = new Panel();
			// The folder browser opens on the last folder browsed, which the user accepts
			ToolBox.LocalUserRegistry.SetValue("LastBrowseUserLibraryFolder", strFolder);
			// Only the folder browser is answered, matched by its title; any other dialog returns
			// false and is closed and recorded as unexpected.
			Func<Form, bool> acceptFolder = dlg =>
			{
				if (dlg.Text != "Browse For Folder")
					return false;
				DialogDriver.Click(dlg, "OK");
				return true;
			};
			DialogDriver.Run(panel, acceptFolder, PickSymbol(panel, IconSelLibraryComboItem.LibraryType.eBrowseFolder, "Compressor"));

			Assert.Equal("Compressor", LoadIconXML(panel.OK.IconXML).GetAttribute("PresentationIconDesc"));
			// 20 by 30 is the size of the bitmap saved into the browsed folder above.
			Assert.Equal(new Size(20, 30), DecodeIcon(LoadIconXML(panel.OK.IconXML)).Size);
		}

		[Fact]
		public void BrowsedSymbolFileIsReturnedUnderTheNameGiven()
		{
			string strFile = Path.Combine(Path.GetTempPath(), "ToolBoxCtrlTests_" + Guid.NewGuid().ToString("N") + ".png");
			using (Bitmap bmp = new Bitmap(12, 12))
				bmp.Save(strFile);
			Panel panel = new Panel();
			// The Open dialog receives the file path; FrmIconName then asks for a name, and the
			// returned description must be that name, not the file name.
			Func<Form, bool> answer = dlg =>
			{
				if (dlg.Text == "Open")
				{
					DialogDriver.SetFileName(dlg, strFile);
					DialogDriver.Click(dlg, "Open");
				}
				else if (dlg is FrmIconName)
				{
					((FrmIconName)dlg).IconName = "Heat Exchanger";
					DialogDriver.Click(dlg, "OK");
				}
				else
				{
					return false;
				}
				return true;
			};
			// The step only picks the Browse File entry, since the dialogs do the rest; it
			// finishes once the control is disposed.
			bool bChosen = false;
			DialogDriver.Run(panel, answer, () =>
			{
				if (!bChosen && panel.Libraries.Items.Count > 0)
				{
					bChosen = true;
					panel.Libraries.SelectedItem = panel.Libraries.Items.Cast<IconSelLibraryComboItem>().First(i => i.LibType == IconSelLibraryComboItem.LibraryType.eBrowseFile);
				}
				return panel.Ctrl.IsDisposed;
			});

			Assert.Equal("Heat Exchanger", LoadIconXML(panel.OK.IconXML).GetAttribute("PresentationIconDesc"));
		}

		[Fact]
		public void SymbolOfTheGuiModelIsPassedBackUnchanged()
		{
			XmlDocument doc = new XmlDocument();
			XmlNode node = ToolBoxItem.CreatePresentationIconNode(doc, null, 4242);
			using (Bitmap bmp = new Bitmap(8, 8))
				ToolBoxItem.SetPresentationIconNodeAttributes(doc, node, bmp, "Model Pump", Guid.NewGuid());
			string strModelSymbol = doc.OuterXml;

			Panel panel = new Panel();
			// Hands the control the model's symbol list whenever it asks for GUI model icons.
			panel.Ctrl.GUIDocIconRequestEvent += (object sender, ref IconSelectionControl.GUIDocIconRequestEventArgs e) => e.Icons = new List<string> { strModelSymbol };
			DialogDriver.Run(panel, dlg => false, PickSymbol(panel, IconSelLibraryComboItem.LibraryType.eGUIModel, "Model Pump"));

			// Exact string equality shows that the model's XML comes back unchanged.
			Assert.Equal(strModelSymbol, panel.OK.IconXML);
		}

		[Fact]
		public void CancelRaisesOnlyTheCancelEvent()
		{
			Panel panel = new Panel();
			DialogDriver.Run(panel, dlg => false, () =>
			{
				// Cancel is pressed on each tick until the control is disposed.
				if (panel.Libraries.Items.Count > 0 && !panel.Ctrl.IsDisposed)
					DialogDriver.Click(panel.Ctrl, "Cancel");
				return panel.Ctrl.IsDisposed;
			});

			Assert.True(panel.Cancelled);
			// A null OK shows that the OK event was never raised.
			Assert.Null(panel.OK);
		}
	}
}
