namespace SysFrame
{
    partial class TestSpeedForm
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

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.TestSpeedGridView = new System.Windows.Forms.DataGridView();
            this.loadingCircle1 = new ToolsLibrary.LoadingCircle();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.TestSpeedGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // TestSpeedGridView
            // 
            this.TestSpeedGridView.AllowDrop = true;
            this.TestSpeedGridView.AllowUserToAddRows = false;
            this.TestSpeedGridView.AllowUserToDeleteRows = false;
            this.TestSpeedGridView.AllowUserToResizeColumns = false;
            this.TestSpeedGridView.AllowUserToResizeRows = false;
            this.TestSpeedGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.TestSpeedGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.TestSpeedGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.TestSpeedGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.TestSpeedGridView.GridColor = System.Drawing.SystemColors.ControlText;
            this.TestSpeedGridView.Location = new System.Drawing.Point(0, 0);
            this.TestSpeedGridView.MultiSelect = false;
            this.TestSpeedGridView.Name = "TestSpeedGridView";
            this.TestSpeedGridView.ReadOnly = true;
            this.TestSpeedGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.TestSpeedGridView.RowHeadersVisible = false;
            this.TestSpeedGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.TestSpeedGridView.RowTemplate.Height = 23;
            this.TestSpeedGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.TestSpeedGridView.Size = new System.Drawing.Size(394, 184);
            this.TestSpeedGridView.TabIndex = 0;
            this.TestSpeedGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.TestSpeedGridView_CellDoubleClick);
            this.TestSpeedGridView.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.TestSpeedGridView_CellContentDoubleClick);
            this.TestSpeedGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.TestSpeedGridView_CellClick);
            this.TestSpeedGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.TestSpeedGridView_CellContentClick);
            // 
            // loadingCircle1
            // 
            this.loadingCircle1.Active = false;
            this.loadingCircle1.BackColor = System.Drawing.SystemColors.Window;
            this.loadingCircle1.Color = System.Drawing.Color.OrangeRed;
            this.loadingCircle1.InnerCircleRadius = 5;
            this.loadingCircle1.Location = new System.Drawing.Point(185, 78);
            this.loadingCircle1.Name = "loadingCircle1";
            this.loadingCircle1.NumberSpoke = 12;
            this.loadingCircle1.OuterCircleRadius = 11;
            this.loadingCircle1.RotationSpeed = 100;
            this.loadingCircle1.Size = new System.Drawing.Size(20, 21);
            this.loadingCircle1.SpokeThickness = 2;
            this.loadingCircle1.StylePreset = ToolsLibrary.LoadingCircle.StylePresets.MacOSX;
            this.loadingCircle1.TabIndex = 21;
            this.loadingCircle1.Visible = false;
            // 
            // btOK
            // 
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(57, 190);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 22;
            this.btOK.Text = "确定";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(264, 190);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 22;
            this.btCancel.Text = "取消";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // TestSpeedForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(394, 215);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.loadingCircle1);
            this.Controls.Add(this.TestSpeedGridView);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TestSpeedForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TestSpeedForm";
            this.Load += new System.EventHandler(this.TestSpeedForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TestSpeedForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.TestSpeedGridView)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.DataGridView TestSpeedGridView;
        private ToolsLibrary.LoadingCircle loadingCircle1;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
    }
}
