namespace FlowGrid.View
{
   public partial class FlowProductWFChartUC
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose( bool disposing )
      {
         if ( disposing && (components != null) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Component Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
         System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
         System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
         this.m_panelScrollArea = new System.Windows.Forms.Panel();
         this.m_lblPotential = new System.Windows.Forms.Label();
         this.m_chart = new System.Windows.Forms.DataVisualization.Charting.Chart();
         this.m_panelScrollArea.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.m_chart)).BeginInit();
         this.SuspendLayout();
         // 
         // m_panelScrollArea
         // 
         this.m_panelScrollArea.BackColor = System.Drawing.Color.White;
         this.m_panelScrollArea.Controls.Add(this.m_lblPotential);
         this.m_panelScrollArea.Controls.Add(this.m_chart);
         this.m_panelScrollArea.Dock = System.Windows.Forms.DockStyle.Fill;
         this.m_panelScrollArea.Location = new System.Drawing.Point(0, 0);
         this.m_panelScrollArea.Name = "m_panelScrollArea";
         this.m_panelScrollArea.Size = new System.Drawing.Size(661, 390);
         this.m_panelScrollArea.TabIndex = 2;
         // 
         // m_lblPotential
         // 
         this.m_lblPotential.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.m_lblPotential.BackColor = System.Drawing.Color.Transparent;
         this.m_lblPotential.Location = new System.Drawing.Point(10, 372);
         this.m_lblPotential.Name = "m_lblPotential";
         this.m_lblPotential.Size = new System.Drawing.Size(418, 18);
         this.m_lblPotential.TabIndex = 4;
         this.m_lblPotential.Text = "runtime";
         // 
         // m_chart
         // 
         this.m_chart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         chartArea1.Name = "ChartArea1";
         this.m_chart.ChartAreas.Add(chartArea1);
         legend1.Name = "Legend1";
         this.m_chart.Legends.Add(legend1);
         this.m_chart.Location = new System.Drawing.Point(0, 0);
         this.m_chart.Name = "m_chart";
         series1.ChartArea = "ChartArea1";
         series1.Legend = "Legend1";
         series1.Name = "Series1";
         this.m_chart.Series.Add(series1);
         this.m_chart.Size = new System.Drawing.Size(661, 390);
         this.m_chart.TabIndex = 3;
         this.m_chart.Text = "chart1";
         // 
         // FlowProductWFChartUC
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.AutoSize = true;
         this.Controls.Add(this.m_panelScrollArea);
         this.Name = "FlowProductWFChartUC";
         this.Size = new System.Drawing.Size(661, 390);
         this.Resize += new System.EventHandler(this.FlowProductWFChartUC_Resize);
         this.m_panelScrollArea.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.m_chart)).EndInit();
         this.ResumeLayout(false);

      }

      #endregion

      private System.Windows.Forms.Panel m_panelScrollArea;
      private System.Windows.Forms.DataVisualization.Charting.Chart m_chart;
      private System.Windows.Forms.Label m_lblPotential;
   }
}
