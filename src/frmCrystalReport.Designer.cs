namespace IXVOTEC.MSRP.WFPCommon
{
    partial class frmCrystalReport
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CrystalDecisions.Windows.Forms.CrystalReportViewer rptView;
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.rptView = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.SuspendLayout();
            // 
            // rptView
            // 
            this.rptView.ActiveViewIndex = -1;
            this.rptView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rptView.DisplayGroupTree = false;
            this.rptView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rptView.EnableDrillDown = false;
            this.rptView.Location = new System.Drawing.Point(0, 0);
            this.rptView.Name = "rptView";
            this.rptView.SelectionFormula = "";
            this.rptView.ShowRefreshButton = false;
            this.rptView.ShowTextSearchButton = false;
            this.rptView.Size = new System.Drawing.Size(588, 503);
            this.rptView.TabIndex = 0;
            this.rptView.ViewTimeSelectionFormula = "";
            // 
            // frmCrystalReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(588, 503);
            this.Controls.Add(this.rptView);
            this.Name = "frmCrystalReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "工作面预警结果报表";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
