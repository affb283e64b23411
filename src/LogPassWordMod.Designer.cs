namespace SysFrame
{
    partial class LogPassWordMod
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            this.labUsername = new System.Windows.Forms.Label();
            this.labIDCard = new System.Windows.Forms.Label();
            this.labNewPassword = new System.Windows.Forms.Label();
            this.labRePassword = new System.Windows.Forms.Label();
            this.labSmsCheck = new System.Windows.Forms.Label();
            this.Username = new System.Windows.Forms.TextBox();
            this.IDCard = new System.Windows.Forms.TextBox();
            this.NewPassword = new System.Windows.Forms.TextBox();
            this.RePassword = new System.Windows.Forms.TextBox();
            this.SmsCheck = new System.Windows.Forms.TextBox();
            this.buDone = new System.Windows.Forms.Button();
            this.buCancel = new System.Windows.Forms.Button();
            this.bnSmsCheck = new System.Windows.Forms.Button();
            this.SmsTimer = new System.Windows.Forms.Timer(this.components);
            this.loadingCircle = new ToolsLibrary.LoadingCircle();
            this.SuspendLayout();
            // 
            // labUsername
            // 
            this.labUsername.AutoSize = true;
            this.labUsername.Location = new System.Drawing.Point(26, 34);
            this.labUsername.Name = "labUsername";
            this.labUsername.Size = new System.Drawing.Size(53, 12);
            this.labUsername.TabIndex = 0;
            this.labUsername.Text = "交易账号";
            // 
            // labIDCard
            // 
            this.labIDCard.AutoSize = true;
            this.labIDCard.Location = new System.Drawing.Point(26, 69);
            this.labIDCard.Name = "labIDCard";
            this.labIDCard.Size = new System.Drawing.Size(53, 12);
            this.labIDCard.TabIndex = 1;
            this.labIDCard.Text = "身份证号";
            // 
            // labNewPassword
            // 
            this.labNewPassword.AutoSize = true;
            this.labNewPassword.Location = new System.Drawing.Point(26, 110);
            this.labNewPassword.Name = "labNewPassword";
            this.labNewPassword.Size = new System.Drawing.Size(65, 12);
            this.labNewPassword.TabIndex = 2;
            this.labNewPassword.Text = "新登录密码";
            // 
            // labRePassword
            // 
            this.labRePassword.AutoSize = true;
            this.labRePassword.Location = new System.Drawing.Point(26, 151);
            this.labRePassword.Name = "labRePassword";
            this.labRePassword.Size = new System.Drawing.Size(65, 12);
            this.labRePassword.TabIndex = 3;
            this.labRePassword.Text = "重复新密码";
            // 
            // labSmsCheck
            // 
            this.labSmsCheck.AutoSize = true;
            this.labSmsCheck.Location = new System.Drawing.Point(26, 197);
            this.labSmsCheck.Name = "labSmsCheck";
            this.labSmsCheck.Size = new System.Drawing.Size(65, 12);
            this.labSmsCheck.TabIndex = 4;
            this.labSmsCheck.Text = "手机校验码";
            // 
            // Username
            // 
            this.Username.Location = new System.Drawing.Point(99, 31);
            this.Username.MaxLength = 15;
            this.Username.Name = "Username";
            this.Username.Size = new System.Drawing.Size(134, 21);
            this.Username.TabIndex = 5;
            this.Username.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Username_KeyPress);
            // 
            // IDCard
            // 
            this.IDCard.Location = new System.Drawing.Point(99, 69);
            this.IDCard.MaxLength = 18;
            this.IDCard.Name = "IDCard";
            this.IDCard.Size = new System.Drawing.Size(134, 21);
            this.IDCard.TabIndex = 6;
            // 
            // NewPassword
            // 
            this.NewPassword.Location = new System.Drawing.Point(99, 110);
            this.NewPassword.Name = "NewPassword";
            this.NewPassword.PasswordChar = '*';
            this.NewPassword.Size = new System.Drawing.Size(134, 21);
            this.NewPassword.TabIndex = 7;
            this.NewPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnPwdKeyPress);
            // 
            // RePassword
            // 
            this.RePassword.Location = new System.Drawing.Point(99, 151);
            this.RePassword.Name = "RePassword";
            this.RePassword.PasswordChar = '*';
            this.RePassword.Size = new System.Drawing.Size(134, 21);
            this.RePassword.TabIndex = 8;
            this.RePassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnPwdKeyPress);
            // 
            // SmsCheck
            // 
            this.SmsCheck.Location = new System.Drawing.Point(99, 194);
            this.SmsCheck.MaxLength = 6;
            this.SmsCheck.Name = "SmsCheck";
            this.SmsCheck.Size = new System.Drawing.Size(134, 21);
            this.SmsCheck.TabIndex = 9;
            // 
            // buDone
            // 
            this.buDone.Enabled = false;
            this.buDone.Location = new System.Drawing.Point(73, 238);
            this.buDone.Name = "buDone";
            this.buDone.Size = new System.Drawing.Size(69, 23);
            this.buDone.TabIndex = 10;
            this.buDone.Text = "确定";
            this.buDone.UseVisualStyleBackColor = true;
            this.buDone.Click += new System.EventHandler(this.buDone_Click);
            // 
            // buCancel
            // 
            this.buCancel.Location = new System.Drawing.Point(148, 238);
            this.buCancel.Name = "buCancel";
            this.buCancel.Size = new System.Drawing.Size(69, 23);
            this.buCancel.TabIndex = 11;
            this.buCancel.Text = "取消";
            this.buCancel.UseVisualStyleBackColor = true;
            this.buCancel.Click += new System.EventHandler(this.buCancel_Click);
            // 
            // bnSmsCheck
            // 
            this.bnSmsCheck.Location = new System.Drawing.Point(250, 173);
            this.bnSmsCheck.Name = "bnSmsCheck";
            this.bnSmsCheck.Size = new System.Drawing.Size(71, 42);
            this.bnSmsCheck.TabIndex = 12;
            this.bnSmsCheck.Text = "获取手机校验码";
            this.bnSmsCheck.UseVisualStyleBackColor = true;
            this.bnSmsCheck.Click += new System.EventHandler(this.buSmsCheck_Click);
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
            this.loadingCircle.Location = new System.Drawing.Point(17, 12);
            this.loadingCircle.Name = "loadingCircle";
            this.loadingCircle.NumberSpoke = 12;
            this.loadingCircle.OuterCircleRadius = 11;
            this.loadingCircle.RotationSpeed = 100;
            this.loadingCircle.Size = new System.Drawing.Size(304, 253);
            this.loadingCircle.SpokeThickness = 2;
            this.loadingCircle.StylePreset = ToolsLibrary.LoadingCircle.StylePresets.Standard;
            this.loadingCircle.TabIndex = 13;
            this.loadingCircle.Visible = false;
            // 
            // LogPassWordMod
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(333, 277);
            this.Controls.Add(this.loadingCircle);
            this.Controls.Add(this.bnSmsCheck);
            this.Controls.Add(this.buCancel);
            this.Controls.Add(this.buDone);
            this.Controls.Add(this.SmsCheck);
            this.Controls.Add(this.RePassword);
            this.Controls.Add(this.NewPassword);
            this.Controls.Add(this.IDCard);
            this.Controls.Add(this.Username);
            this.Controls.Add(this.labSmsCheck);
            this.Controls.Add(this.labRePassword);
            this.Controls.Add(this.labNewPassword);
            this.Controls.Add(this.labIDCard);
            this.Controls.Add(this.labUsername);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogPassWordMod";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "重置登录密码";
            this.Load += new System.EventHandler(this.LogPassWordMod_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labUsername;
        private System.Windows.Forms.Label labIDCard;
        private System.Windows.Forms.Label labNewPassword;
        private System.Windows.Forms.Label labRePassword;
        private System.Windows.Forms.Label labSmsCheck;
        private System.Windows.Forms.TextBox Username;
        private System.Windows.Forms.TextBox IDCard;
        private System.Windows.Forms.TextBox NewPassword;
        private System.Windows.Forms.TextBox RePassword;
        private System.Windows.Forms.TextBox SmsCheck;
        private System.Windows.Forms.Button buDone;
        private System.Windows.Forms.Button buCancel;
        private System.Windows.Forms.Button bnSmsCheck;
        private System.Windows.Forms.Timer SmsTimer;
        private ToolsLibrary.LoadingCircle loadingCircle;
        private PMESMessage.Terminal m_oTerminal;
        private string m_szIdentity = string.Empty;
        private int count;
    }
}
