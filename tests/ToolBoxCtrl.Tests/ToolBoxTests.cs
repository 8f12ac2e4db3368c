/*
 * Tests toolbox pieces apart from the picker: exporting a tab's symbols to a zip, painting a
 * control into a bitmap, reading a zip entry written with data descriptors, cutting dropped XML
 * out of a clipboard stream, reordering items within a tab, and sentence casing in a text box.
 * Calls that could show a message box run inside DialogDriver.Run, so that a box fails the test
 * instead of blocking it; the export test answers its save dialog and confirmation box by their
 * titles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

// WinForms runs one message loop at a time here.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolBoxCtrl.Tests
{
	public class ToolBoxTests
	{
		/// <summary>
		/// An item as a catalogue load leaves it: its symbol set without touching the payload.
		/// </summary>
		private static ToolBoxItem LoadedItem(Color color, string strIconName)
		{
			// A 16 by 16 bitmap in a single colour, so items made with the same colour carry
			// identical symbols.
			Bitmap bmp = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bmp))
				g.Clear(color);
			// The initializer assigns in the order written, so Loading is already true when Icon
			// and IconName are set.
			ToolBoxItem item = new ToolBoxItem { Loading = true, Icon = bmp, IconName = strIconName };
			item.Loading = false;
			return item;
		}

		[Fact]
		public void ExportSymbolsWritesEachDistinctSymbolOnceUnderAFreeName()
		{
			string strZip = Path.Combine(Path.GetTempPath(), "ToolBoxCtrlTests_" + Guid.NewGuid().ToString("N") + ".zip");
			ToolBoxTab tab = new ToolBoxTab(null, null);
			// Two identical red Pumps and one blue Pump: the zip must hold the red one once as
			// Pump.png and the blue one under the next free name, Pump1.png.
			tab.ItemList.Add(LoadedItem(Color.Red, "Pump"));
			tab.ItemList.Add(LoadedItem(Color.Red, "Pump"));
			tab.ItemList.Add(LoadedItem(Color.Blue, "Pump"));
			Form form = new Form();

			bool bStarted = false;
			Func<Form, bool> answer = dlg =>
			{
				if (dlg.Text.StartsWith("Select the zip file path"))
				{
					DialogDriver.SetFileName(dlg, strZip);
					DialogDriver.Click(dlg, "Save");
				}
				else if (dlg.Text == ToolBox.ProductName)
				{
					DialogDriver.Click(dlg, "OK");
				}
				else
				{
					return false;
				}
				return true;
			};
			DialogDriver.Run(form, answer, () =>
			{
				// bStarted stops a tick that comes while the export is still running from starting
				// it a second time.
				if (!bStarted)
				{
					bStarted = true;
					tab.ExportSymbolsToZip();
				}
				return true;
			});

			ZipLib.ArchiveReader reader = new ZipLib.ArchiveReader();
			reader.Open(strZip);
			List<string> listEntries;
			reader.GetFileList(out listEntries);
			Assert.Equal(new[] { "Pump.png", "Pump1.png" }, listEntries);
			MemoryStream ms = new MemoryStream();
			reader.Extract("Pump1.png", ref ms);
			reader.Close();
			// Copies the extracted bytes into a fresh stream, starting at position zero, for the
			// Bitmap.
			using (Bitmap bmp = new Bitmap(new MemoryStream(ms.ToArray())))
				Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(8, 8).ToArgb());
		}

		[Fact]
		public void DrawControlPaintsTheControlAndItsChildren()
		{
			UserControl ctl = new UserControl { Size = new Size(120, 60), BackColor = Color.White };
			ctl.Controls.Add(new Label { Text = "", Location = new Point(10, 10), Size = new Size(50, 20), BackColor = Color.Yellow });
			using (Bitmap bmp = new Bitmap(ctl.Width, ctl.Height))
			{
				using (Graphics g = Graphics.FromImage(bmp))
					PrintControl.DrawControl(ctl, g);
				// The point (30, 20) is inside the yellow label, which covers 10..60 by 10..30;
				// (90, 40) lies outside it on the white background.
				Assert.Equal(Color.Yellow.ToArgb(), bmp.GetPixel(30, 20).ToArgb());
				Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(0, 30).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(90, 40).ToArgb());
			}
		}

		[Fact]
		public void EntryOfAZipWrittenWithDataDescriptorsIsExtracted()
		{
			byte[] abZip = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Streamed.zip"));
			byte[] abContents = null;

			int nResult = -1;
			// The entry is extracted from the archive bytes in memory rather than from a file
			// path.
			DialogDriver.Run(() => nResult = new ZipLib.ArchiveReader().Extract("Pump.txt", abZip, ref abContents, false));

			Assert.Equal(ZipLib.ArchiveReader.m_cnExtractSuccess, nResult);
			// The expected entry is the same 21-byte line repeated 20 times.
			Assert.Equal(string.Concat(Enumerable.Repeat("streamed pump symbol\n", 20)), Encoding.ASCII.GetString(abContents));
		}

		[Fact]
		public void DroppedXmlIsCutOutOfAUtf16ClipStream()
		{
			string strXML = "<?xml version=\"1.0\" encoding=\"UTF-16\"?><JTLOLETransferPkg OTPDateTime=\"1\"><_ComplexAttribFolder /></JTLOLETransferPkg>";
			DataObject data = new DataObject();
			// UTF-16 LE bytes with a byte order mark in front and two NUL characters behind; the
			// result must be exactly strXML, with both removed.
			data.SetData(GUI32.kstrGUI32ClipboardFormat, new MemoryStream(Encoding.Unicode.GetBytes("\uFEFF" + strXML + "\0\0")));
			string strResult = "";
			bool bFound = false;

			DialogDriver.Run(() => bFound = GUI32.GetDataFromClipboard(data, ref strResult));

			Assert.True(bFound);
			Assert.Equal(strXML, strResult);
		}

		[Fact]
		public void ItemMovedBeforeItselfOrAMissingItemStaysInPlace()
		{
			ToolBoxTab tab = new ToolBoxTab(null, null);
			// Kept loading, so that renumbering the items does not rewrite their (absent) payloads
			ToolBoxItem pump = new ToolBoxItem { Loading = true, ItemOrder = 1 };
			ToolBoxItem valve = new ToolBoxItem { Loading = true, ItemOrder = 2 };
			tab.ItemList.Add(pump);
			tab.ItemList.Add(valve);

			DialogDriver.Run(() =>
			{
				// Moving valve before itself and moving pump before an item that is not in the
				// list must both leave the order pump, valve.
				tab.MoveItemWithinTab(valve, valve, true, false);
				tab.MoveItemWithinTab(pump, new ToolBoxItem(), true, false);
			});

			Assert.Equal(new[] { pump, valve }, tab.ItemList);
		}

		[Fact]
		public void SentenceCaseEndsWithASpaceOnlyWhereOneIsTyped()
		{
			CustomTextBox box = new CustomTextBox { AutoCase = CustomTextBox.CaseHandling.Sentence_Case };
			// The double space after the full stop collapses to one and "then" gets a capital; no
			// trailing space is added.
			box.Text = "ok.  then";
			Assert.Equal("Ok. Then", box.Text);
			// A trailing space is kept here only because it was typed.
			box.Text = "ok. then ";
			Assert.Equal("Ok. Then ", box.Text);
		}
	}
}
