/*
 * Shows a dialog that hosts an icon selection control and hands back that control's package when
 * its OK event fires. Outside design mode, the constructor prepares the control and subscribes to
 * the event; the handler copies the package and then closes the form.
 */
using System;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
    public class FrmIconSelection : Form
    {
        /// <summary>
        /// Stays null until OK is clicked with a package set; callers read it through IconPackage
        /// after the dialog closes.
        /// </summary>
        protected IconPropertyGridPackage m_package;
        private System.ComponentModel.IContainer components;
        private IconSelectionControl m_iconSelectionPanel;

        public IconPropertyGridPackage IconPackage
        {
            get { return m_package; }
        }

        public FrmIconSelection()
        {
            InitializeComponent();

            // Skipped in the designer so the control's runtime setup and the event subscription
            // run only at runtime.
            if (!DesignMode)
            {
                m_iconSelectionPanel.InitialInternalSitingInForm();
                m_iconSelectionPanel.OKClickedInternalEvent += new IconSelectionControl.OKClickedInternalEventHandler(m_iconSelectionPanel_OKClickedInternalEvent);
            }
        }

        protected void m_iconSelectionPanel_OKClickedInternalEvent(object sender, IconSelectionControl.OKClickedInternalEventArgs e)
        {
            try
            {
                m_package = m_iconSelectionPanel.Package;
                // A null package still closes the form but without an OK result, so callers should
                // check for OK before using IconPackage.
                if (m_package != null)
                {
                    DialogResult = DialogResult.OK;
                }
                Close();
            }
            catch (Exception error)
            {
                // Exceptions from reading the package or closing are shown to the user and not
                // rethrown.
                MessageBox.Show(error.Message);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_iconSelectionPanel = new ToolBoxCtrl.IconSelectionControl();
            this.SuspendLayout();
            this.m_iconSelectionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_iconSelectionPanel.Location = new System.Drawing.Point(0, 0);
            this.m_iconSelectionPanel.MinimumSize = new System.Drawing.Size(300, 140);
            this.m_iconSelectionPanel.Name = "m_iconSelectionPanel";
            this.m_iconSelectionPanel.Size = new System.Drawing.Size(549, 330);
            this.m_iconSelectionPanel.TabIndex = 1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(549, 330);
            this.Controls.Add(this.m_iconSelectionPanel);
            this.Name = "FrmIconSelection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Icon";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
