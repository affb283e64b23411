namespace SysFrame
{
    partial class telPassWordMod
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labPassWord = new System.Windows.Forms.Label();
            this.labRePassWord = new System.Windows.Forms.Label();
            this.labSmsCheck = new System.Windows.Forms.Label();
            this.textPassWord = new System.Windows.Forms.TextBox();
            this.textRePassWord = new System.Windows.Forms.TextBox();
            this.textSmsCheck = new System.Windows.Forms.TextBox();
            this.bnSmsCheck = new System.Windows.Forms.Button();
            this.bnDone = new System.Windows.Forms.Button();
            this.bnCancel = new System.Windows.Forms.Button();
            this.SmsTimer = new System.Windows.Forms.Timer(this.components);
            this.loadingCircle = new ToolsLibrary.LoadingCircle();
            this.SuspendLayout();
            // 
            // labPassWord
            // 
            this.labPassWord.AutoSize = true;
            this.labPassWord.Location = new System.Drawing.Point(21, 29);
            this.labPassWord.Name = "labPassWord";
            this.labPassWord.Size = new System.Drawing.Size(65, 12);
            this.labPassWord.TabIndex = 0;
            this.labPassWord.Text = "新电话密码";
            // 
            // labRePassWord
            // 
            this.labRePassWord.AutoSize = true;
            this.labRePassWord.Location = new System.Drawing.Point(21, 66);
            this.labRePassWord.Name = "labRePassWord";
            this.labRePassWord.Size = new System.Drawing.Size(65, 12);
            this.labRePassWord.TabIndex = 1;
            this.labRePassWord.Text = "重复新密码";
            // 
            // labSmsCheck
            // 
            this.labSmsCheck.AutoSize = true;
            this.labSmsCheck.Location = new System.Drawing.Point(21, 104);
            this.labSmsCheck.Name = "labSmsCheck";
            this.labSmsCheck.Size = new System.Drawing.Size(65, 12);
            this.labSmsCheck.TabIndex = 2;
            this.labSmsCheck.Text = "手机校验码";
            // 
            // textPassWord
            // 
            this.textPassWord.Location = new System.Drawing.Point(92, 26);
            this.textPassWord.Name = "textPassWord";
            this.textPassWord.PasswordChar = '*';
            this.textPassWord.Size = new System.Drawing.Size(100, 21);
            this.textPassWord.TabIndex = 3;
            this.textPassWord.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnPwdKeyPress);
            // 
            // textRePassWord
            // 
            this.textRePassWord.Location = new System.Drawing.Point(92, 63);
            this.textRePassWord.Name = "textRePassWord";
            this.textRePassWord.PasswordChar = '*';
            this.textRePassWord.Size = new System.Drawing.Size(100, 21);
            this.textRePassWord.TabIndex = 4;
            this.textRePassWord.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnPwdKeyPress);
            // 
            // textSmsCheck
            // 
            this.textSmsCheck.Location = new System.Drawing.Point(92, 101);
            this.textSmsCheck.MaxLength = 6;
            this.textSmsCheck.Name = "textSmsCheck";
            this.textSmsCheck.Size = new System.Drawing.Size(100, 21);
            this.textSmsCheck.TabIndex = 5;
            // 
            // bnSmsCheck
            // 
            this.bnSmsCheck.Location = new System.Drawing.Point(200, 99);
            this.bnSmsCheck.Name = "bnSmsCheck";
            this.bnSmsCheck.Size = new System.Drawing.Size(112, 23);
            this.bnSmsCheck.TabIndex = 6;
            this.bnSmsCheck.Text = "获取手机校验码";
            this.bnSmsCheck.UseVisualStyleBackColor = true;
            this.bnSmsCheck.Click += new System.EventHandler(this.bnSmsCheck_Click);
            // 
            // bnDone
            // 
            this.bnDone.Enabled = false;
            this.bnDone.Location = new System.Drawing.Point(47, 141);
            this.bnDone.Name = "bnDone";
            this.bnDone.Size = new System.Drawing.Size(75, 23);
            this.bnDone.TabIndex = 7;
            this.bnDone.Text = "确定";
            this.bnDone.UseVisualStyleBackColor = true;
            this.bnDone.Click += new System.EventHandler(this.bnDone_Click);
            // 
            // bnCancel
            // 
            this.bnCancel.Location = new System.Drawing.Point(128, 141);
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.Size = new System.Drawing.Size(75, 23);
            this.bnCancel.TabIndex = 8;
            this.bnCancel.Text = "取消";
            this.bnCancel.UseVisualStyleBackColor = true;
            this.bnCancel.Click += new System.EventHandler(this.bnCancel_Click);
            // 
            // SmsTimer
            // 
            this.SmsTimer.Interval = 1000;
            this.SmsTimer.Tick += new System.EventHandler(this.SmsTimer_Tick);
            // 
            // loadingCircle
            // 
            this.loadingCircle.Active = true;
            this.loadingCircle.Color = System.Drawing.Color.DarkGray;
            this.loadingCircle.InnerCircleRadius = 5;
            this.loadingCircle.Location = new System.Drawing.Point(12, 12);
            this.loadingCircle.Name = "loadingCircle";
            this.loadingCircle.NumberSpoke = 12;
            this.loadingCircle.OuterCircleRadius = 11;
            this.loadingCircle.RotationSpeed = 100;
            this.loadingCircle.Size = new System.Drawing.Size(300, 171);
            this.loadingCircle.SpokeThickness = 2;
            this.loadingCircle.StylePreset = ToolsLibrary.LoadingCircle.StylePresets.MacOSX;
            this.loadingCircle.TabIndex = 9;
            this.loadingCircle.Visible = false;
            // 
            // telPassWordMod
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(321, 195);
            this.Controls.Add(this.loadingCircle);
            this.Controls.Add(this.bnCancel);
            this.Controls.Add(this.bnDone);
            this.Controls.Add(this.bnSmsCheck);
            this.Controls.Add(this.textSmsCheck);
            this.Controls.Add(this.textRePassWord);
            this.Controls.Add(this.textPassWord);
            this.Controls.Add(this.labSmsCheck);
            this.Controls.Add(this.labRePassWord);
            this.Controls.Add(this.labPassWord);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "telPassWordMod";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "重置电话密码";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labPassWord;
        private System.Windows.Forms.Label labRePassWord;
        private System.Windows.Forms.Label labSmsCheck;
        private System.Windows.Forms.TextBox textPassWord;
        private System.Windows.Forms.TextBox textRePassWord;
        private System.Windows.Forms.TextBox textSmsCheck;
        private System.Windows.Forms.Button bnSmsCheck;
        private System.Windows.Forms.Button bnDone;
        private System.Windows.Forms.Button bnCancel;
        private System.Windows.Forms.Timer SmsTimer;
        private ToolsLibrary.LoadingCircle loadingCircle;
    }
}
