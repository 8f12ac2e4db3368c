/*
 * Wraps a ToolBoxTab for display. A PropertyGrid shows an editable catalogue name, written
 * straight to the tab, plus the read-only path and flag; Tab is hidden from the grid, and list
 * boxes show TabName through ToString.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace ToolBoxCtrl
{
	public class ToolBoxTabProperties 
	{
		protected ToolBoxTab m_tab;

		[DisplayName("Catalogue Name")]
		public string TabName
		{
			get
			{
				return m_tab.TabName;
			}
			set
			{
				m_tab.TabName = value;
			}
		}

		[DisplayName("Database Path")]
		public string DatabasePath
		{
			get
			{
				return m_tab.DatabasePath;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return m_tab.ReadOnly;
			}
		}

		[Browsable(false)]
		public ToolBoxTab Tab
		{
			get
			{
				return m_tab;
			}
		}

		public ToolBoxTabProperties( ToolBoxTab tab )
		{
			m_tab = tab;
		}

		public override string ToString()
		{
			return this.TabName;
		}
	}
}
