namespace IXVOTEC.MSRP.WFPCommon
{
    partial class BoreSketchUIControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.scMap = new System.Windows.Forms.SplitContainer();
            this.picCrossMap = new System.Windows.Forms.PictureBox();
            this.picPlanarMap = new System.Windows.Forms.PictureBox();
            this.scMap.Panel1.SuspendLayout();
            this.scMap.Panel2.SuspendLayout();
            this.scMap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCrossMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPlanarMap)).BeginInit();
            this.SuspendLayout();
            // scMap
            this.scMap.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.scMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMap.IsSplitterFixed = true;
            this.scMap.Location = new System.Drawing.Point(0, 0);
            this.scMap.Name = "scMap";
            this.scMap.Panel1.Controls.Add(this.picCrossMap);
            this.scMap.Panel1MinSize = 0;
            this.scMap.Panel2.Controls.Add(this.picPlanarMap);
            this.scMap.Panel2MinSize = 0;
            this.scMap.Size = new System.Drawing.Size(655, 277);
            this.scMap.SplitterDistance = 207;
            this.scMap.SplitterWidth = 5;
            this.scMap.TabIndex = 0;
            // picCrossMap
            this.picCrossMap.BackColor = System.Drawing.Color.White;
            this.picCrossMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picCrossMap.Location = new System.Drawing.Point(0, 0);
            this.picCrossMap.Name = "picCrossMap";
            this.picCrossMap.Size = new System.Drawing.Size(207, 277);
            this.picCrossMap.TabIndex = 2;
            this.picCrossMap.TabStop = false;
            // picPlanarMap
            this.picPlanarMap.BackColor = System.Drawing.Color.White;
            this.picPlanarMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picPlanarMap.Location = new System.Drawing.Point(0, 0);
            this.picPlanarMap.Name = "picPlanarMap";
            this.picPlanarMap.Size = new System.Drawing.Size(443, 277);
            this.picPlanarMap.TabIndex = 3;
            this.picPlanarMap.TabStop = false;
            // BoreSketchUIControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.scMap);
            this.Name = "BoreSketchUIControl";
            this.Size = new System.Drawing.Size(655, 277);
            this.scMap.Panel1.ResumeLayout(false);
            this.scMap.Panel2.ResumeLayout(false);
            this.scMap.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picCrossMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPlanarMap)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer scMap;
        private System.Windows.Forms.PictureBox picCrossMap;
        private System.Windows.Forms.PictureBox picPlanarMap;
    }
}
