namespace IXVOTEC.MSRP.WFPCommon
{
    partial class frmBoreSketch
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBoreSketch));
            this.btnSave = new System.Windows.Forms.Button();
            this.richTxtboxMeasure = new System.Windows.Forms.RichTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.picAngle = new System.Windows.Forms.PictureBox();
            this.picBoreSketch = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoreSketch)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(113, 378);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(64, 25);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Visible = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // richTxtboxMeasure
            // 
            this.richTxtboxMeasure.Location = new System.Drawing.Point(7, 314);
            this.richTxtboxMeasure.Name = "richTxtboxMeasure";
            this.richTxtboxMeasure.Size = new System.Drawing.Size(255, 45);
            this.richTxtboxMeasure.TabIndex = 4;
            this.richTxtboxMeasure.Text = "";
            this.richTxtboxMeasure.Visible = false;
            this.richTxtboxMeasure.TextChanged += new System.EventHandler(this.richTxtboxMeasure_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 290);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(125, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "最新钻孔组防突措施：";
            this.label1.Visible = false;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(186, 283);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(64, 25);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.picAngle);
            this.groupBox1.Controls.Add(this.picBoreSketch);
            this.groupBox1.Location = new System.Drawing.Point(7, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(770, 271);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "钻孔草图";
            // 
            // picAngle
            // 
            this.picAngle.BackColor = System.Drawing.Color.White;
            this.picAngle.Location = new System.Drawing.Point(261, 13);
            this.picAngle.Name = "picAngle";
            this.picAngle.Size = new System.Drawing.Size(500, 250);
            this.picAngle.TabIndex = 2;
            this.picAngle.TabStop = false;
            // 
            // picBoreSketch
            // 
            this.picBoreSketch.BackColor = System.Drawing.Color.White;
            this.picBoreSketch.Location = new System.Drawing.Point(5, 13);
            this.picBoreSketch.Name = "picBoreSketch";
            this.picBoreSketch.Size = new System.Drawing.Size(250, 250);
            this.picBoreSketch.TabIndex = 1;
            this.picBoreSketch.TabStop = false;
            // 
            // frmBoreSketch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(783, 312);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.richTxtboxMeasure);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmBoreSketch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "钻孔草图";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoreSketch)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.RichTextBox richTxtboxMeasure;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox picBoreSketch;
        private System.Windows.Forms.PictureBox picAngle;



    }
}
