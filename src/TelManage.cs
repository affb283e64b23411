/*
 * Lets the logged-in trader bind a mobile number to the account or remove the binding, confirming
 * either with a six-character SMS code. On load the form opens a message terminal and asks the
 * business service for the current binding. Every request is a dictionary sent through
 * m_oTerminal. Each reply comes back through Message_MessageReceived, which hands it to
 * MsgResponse on the UI thread. MsgResponse switches on the message id and updates bBind,
 * bindPhone and the controls, and bBind then decides which request the confirm button sends and
 * which type the SMS request carries. The usual order is binding query, SMS code request, then
 * bind or unbind, with a countdown between SMS requests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ToolsLibrary;

namespace SysFrame
{
    /// <summary>
    /// 手机号码管理
    /// </summary>
    public class TelManage : Form
    {
        public TelManage()
        {
            InitializeComponent();
            // These fields are set after the designer builds the controls. Until the binding reply
            // arrives, the form treats the account as unbound with no phone.
            bBind = false;
            count = 0;
            
            bindPhone = "";
        }

        /// <summary>
        /// Returns true only when the whole string is one or more regex \d digits, so an empty
        /// string fails. Both button handlers call it on the trimmed phone text.
        /// </summary>
        private bool IsDigital(string s)
        {
            // 若匹配成功返回ture，反之返回false
            if (System.Text.RegularExpressions.Regex.Match(s, @"^\d+$").Success)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Seconds left on the SMS resend countdown. It is set to 60 when a code request succeeds
        /// and lowered by SmsTimer_Tick.
        /// </summary>
        private int count;
        /// <summary>
        /// True when the service reports a bound phone. It is set from the query reply and flipped
        /// by the bind and unbind replies. It picks UnBindTel or BindTel in bnOk_Click and the type
        /// field in GetSmsCheck.
        /// </summary>
        private bool bBind;
        /// <summary>
        /// Phone number taken from the query reply and shown by InitialCtrl.
        /// </summary>
        private string bindPhone;
        /// <summary>
        /// Sender identity stamped on every outgoing message, built in OnLoad.
        /// </summary>
        private string m_szIdentity = string.Empty;
        /// <summary>
        /// Created in OnLoad; GetSmsCheck, GetBindTel, BindTel and UnBindTel all send through it,
        /// so none of them may run before OnLoad.
        /// </summary>
        private PMESMessage.Terminal m_oTerminal;
        private Button bnDone;
        private Button bnCancel;
        private GroupBox groupBox1;
        private RadioButton TelBind;
        private RadioButton TelUnbind;
        private Label labTelNum;
        private Label labCheckNum;
        private TextBox textTelNum;
        private TextBox textCheckNum;
        private Label bindStatus;
        private System.Windows.Forms.Timer SmsTimer;
        private Button bnSmsCheck;
        private IContainer components;

        /// <summary>
        /// 初始化画面
        /// </summary>
        private void InitialCtrl()
        {
            //初始化画面信息
            if (bBind == true)
            {
                //初始化画面信息
                TelUnbind.Select();
                // When bound, only unbinding is offered, so the phone box and the bind option are
                // disabled. This method only disables controls; the bind and unbind reply branches
                // set Enabled explicitly instead.
                bindStatus.Text = "已绑定";
                textTelNum.Enabled = false;
                TelBind.Enabled = false;
            }
            else
            {
                //初始化画面信息
                TelBind.Select();
                bindStatus.Text = "未绑定";
                TelUnbind.Enabled = false;
            }
            // The number is shown in both states; with no dictionary in the reply it stays the
            // constructor's empty value.
            textTelNum.Text = bindPhone;
        }

        /// <summary>
        /// 画面加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoad(object sender, EventArgs e)
        {
            // Reading Handle forces the window handle to exist, so open instances of this form get
            // distinct sender identities.
            m_szIdentity = this.ToString() + "_" + this.Handle.ToString();
            m_oTerminal = new PMESMessage.Terminal();
            m_oTerminal.Identity = m_szIdentity;
            m_oTerminal.ServiceSite = PMESMessage.TransferStation.ServerSite;
            // The handler is attached before Connect and before GetBindTel sends the first
            // request, so the reply to that query can be received.
            m_oTerminal.MessageReceived += new EventHandler<PMESMessage.MessageEventArgs>(Message_MessageReceived);
            m_oTerminal.Connect(PMESMessage.TransferStation.ServerSite);
            

            //获取数据
            GetBindTel();
        }

        /// <summary>
        /// 获取验证码按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnSmsCheck_Click(object sender, EventArgs e)
        {
            // The do/while(false) block is a breakable sequence: the first failed check shows its
            // error, clears bPass and skips the later checks.
            bool bPass = true;
            do
            {
                if (textTelNum.Text.Trim().Equals(string.Empty))
                {
                    MessageBox.Show("请输入手机号码！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bPass = false;
                    // Focus returns to the empty phone box; the non-digit case below leaves focus
                    // where it is.
                    textTelNum.Focus();
                    break;
                }
                // Digits are checked here as well as in OnTelKeyPress, since text set without
                // keystrokes does not pass through that filter.
                if (!IsDigital(textTelNum.Text.Trim()))
                {
                    MessageBox.Show("绑定的手机号含非法字符！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bPass = false;
                    break;
                }
            }
            while (false);
            if (!bPass)
                return;
            // The overlay is hidden only when the matching reply is handled in MsgResponse.
            loadingCircle.Visible = true;
            //请求短信验证码
            GetSmsCheck();                        
        }

        /// <summary>
        /// 确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnOk_Click(object sender, EventArgs e)
        {
            bool bPass = true;
            do
            {
                if (textTelNum.Text.Trim().Equals(string.Empty))
                {
                    MessageBox.Show("请输入手机号码！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bPass = false;
                    textTelNum.Focus();
                    break;
                }
                if (!IsDigital(textTelNum.Text.Trim()))
                {
                    MessageBox.Show("绑定的手机号含非法字符！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bPass = false;
                    break;
                }
                // The code must be exactly six characters; because the box has MaxLength 6, this
                // rejects shorter entries.
                if (textCheckNum.Text.Trim().Equals(string.Empty) || textCheckNum.Text.Trim().Length != 6)
                {
                    MessageBox.Show("手机校验码错误！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bPass = false;
                    textCheckNum.Focus();
                    break;
                }
            } while (false);
            if (!bPass)
                return;
            loadingCircle.Visible = true;
            // bBind picks the request: unbind when a phone is already bound, bind otherwise. Only
            // BindTel sends the typed phone.
            if (bBind == true)
            {
                //解绑
                UnBindTel();
            }
            else
            {
                //绑定
                BindTel();
            }
        }

        #region 消息接收
        /// <summary>
        /// Raised by the terminal for each incoming message. The annex must be a MessageStruct;
        /// otherwise the cast throws and the exception is only logged.
        /// </summary>
        private void Message_MessageReceived(object sender, PMESMessage.MessageEventArgs e)
        {
            try
            {
                ToolsLibrary.MessageStruct msg = (ToolsLibrary.MessageStruct)e.Message.Annex;
                GlobalInfo.Del_MessageResponse m_del = new GlobalInfo.Del_MessageResponse(MsgResponse); //声明委托，转发消息
                // BeginInvoke needs a window handle, so replies that arrive while no handle exists
                // are dropped. Otherwise MsgResponse is queued to run on the UI thread without
                // blocking the terminal's caller.
                if (IsHandleCreated)
                {
                    this.BeginInvoke(m_del, new object[] { msg });
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }
        #endregion

        #region 消息发送
        /// <summary>
        /// 响应消息
        /// </summary>
        /// <param name="msg"></param>
        private void MsgResponse(MessageStruct msg)
        {
            try
            {
                // Ids not listed fall through with no action. For each handled id, a reply of type
                // Publish counts as success and anything else as failure. A failure shows
                // ServiceMsgHead's message and code when the content has that type, else the
                // content's ToString.
                switch (msg.MsgId)
                {
                    // Reply to GetBindTel, which sends this same id.
                    case 45007:
                        //获取电话绑定情况
                        if (msg.MsgType == enClientMessageType.Publish)
                        {
                            //解析内容
                            MyDictionary<string, object> dict = msg.Content as MyDictionary<string, object>;
                            if (dict != null)
                            {
                                bindPhone = dict.GetTypeData<string>(SystemKey.Key_GetBindTel_Phone);
                                // Only the string "1" marks the account bound; any other value
                                // leaves bBind false.
                                bBind = (dict.GetTypeData<string>(SystemKey.Key_GetBindTel_IfBind) == "1" ? true : false);
                            }
                            // This runs even when the content is not a dictionary, and then shows
                            // the constructor defaults: unbound, with an empty number.
                            InitialCtrl();
                        }
                        else
                        {
                            string szMsg = "操作失败";
                            ServiceMsgHead svcMsg = msg.Content as ServiceMsgHead;
                            if (svcMsg != null)
                            {
                                szMsg = string.Format("获取手机绑定信息失败: {0} [{1}] 是否重试", svcMsg.RetMessage, svcMsg.RetCode);
                            }
                            else
                            {
                                // A null Content throws here; the catch below logs it and no
                                // dialog appears.
                                szMsg = string.Format("获取手机绑定信息失败: {0} 是否重试", msg.Content.ToString());
                            }                            
                            //提示错误并提示是否重试
                            DialogResult result = MessageBox.Show(szMsg,
                                "提示", MessageBoxButtons.YesNo,  MessageBoxIcon.Information);
                            // Yes resends the query, and its answer comes back through this same
                            // case; No closes the form.
                            if (result == DialogResult.Yes)
                            {
                                //重试
                                GetBindTel();
                            }
                            else
                            {
                                //关闭
                                this.Close();
                            }
                        }
                        break;
                    case enMessageType.MsgReportSmsCheck:
                        //验证码请求返回
                        loadingCircle.Visible = false;
                        if (msg.MsgType == enClientMessageType.Publish)
                        {
                            // Confirm starts disabled in the designer, so a successful code
                            // request is what enables it.
                            bnDone.Enabled = true;
                            bnSmsCheck.Enabled = false;
                            // A Windows Forms timer ticks through the UI message loop, so its
                            // first Tick comes after this handler returns, and assigning count
                            // after Start is still in time.
                            SmsTimer.Start();
                            count = 60;
                        }
                        else
                        {
                            string szMsg = "操作失败";
                            ServiceMsgHead svcMsg = msg.Content as ServiceMsgHead;
                            if (svcMsg != null)
                            {
                                szMsg = string.Format("操作失败: {0} [{1}]", svcMsg.RetMessage, svcMsg.RetCode);
                            }
                            else
                            {
                                szMsg = string.Format("操作失败: {0}", msg.Content.ToString());
                            }
                            MessageBox.Show(szMsg, 
                                "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        break;
                    case 45003:
                        //绑定电话返回
                        loadingCircle.Visible = false;
                        if (msg.MsgType == enClientMessageType.Publish)//绑定返回成功
                        {
                            // Yes closes the form. No keeps it open and switches the controls to
                            // the bound layout by hand, like InitialCtrl's bound branch, but also
                            // enabling the unbind option.
                            DialogResult result = MessageBox.Show("手机号绑定成功,是否退出", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                            if (result == DialogResult.Yes)
                            {
                                this.Close();
                            }
                            else
                            {
                                //初始化画面信息
                                textTelNum.Enabled = false;
                                bindStatus.Text = "已绑定";

                                // With bBind set, the next confirm sends UnBindTel and the next
                                // SMS request uses type "1".
                                bBind = true;
                                textCheckNum.Text = string.Empty;
                                TelUnbind.Select();
                                TelUnbind.Enabled = true;
                                TelBind.Enabled = false;
                            }
                        }
                        else
                        {
                            string szMsg = "操作失败";
                            ServiceMsgHead svcMsg = msg.Content as ServiceMsgHead;
                            if (svcMsg != null)
                            {
                                szMsg = string.Format("操作失败: {0} [{1}]", svcMsg.RetMessage, svcMsg.RetCode);
                            }
                            else
                            {
                                szMsg = string.Format("操作失败: {0}", msg.Content.ToString());
                            }
                            MessageBox.Show(szMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        break;
                    case 45004:
                        //解绑电话返回
                        loadingCircle.Visible = false;
                        if (msg.MsgType == enClientMessageType.Publish)
                        {
                            // This mirrors the bind case: on No, the phone box and bind option
                            // become usable again and the code box is cleared.
                            DialogResult result = MessageBox.Show("手机号解绑成功,是否退出", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                            if (result == DialogResult.Yes)
                            {
                                this.Close();
                            }
                            else
                            {
                                //初始化画面信息
                                textCheckNum.Text = string.Empty;
                                textTelNum.Enabled = true;
                                bindStatus.Text = "未绑定";

                                // With bBind cleared, the next confirm sends BindTel and the next
                                // SMS request uses type "2".
                                bBind = false;                           
                                TelBind.Select();
                                TelBind.Enabled = true;
                                TelUnbind.Enabled = false;
                            }
                        }
                        else
                        {
                            string szMsg = "操作失败";
                            ServiceMsgHead svcMsg = msg.Content as ServiceMsgHead;
                            if (svcMsg != null)
                            {
                                szMsg = string.Format("操作失败: {0} [{1}]", svcMsg.RetMessage, svcMsg.RetCode);
                            }
                            else
                            {
                                szMsg = string.Format("操作失败: {0}", msg.Content.ToString());
                            }
                            MessageBox.Show(szMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Overlay spinner that covers most of the form. It is shown while an SMS, bind or unbind
        /// request is pending; the initial binding query does not show it.
        /// </summary>
        private LoadingCircle loadingCircle;

        /// <summary>
        /// 倒计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SmsTimer_Tick(object sender, EventArgs e)
        {
            // Trace from count = 60: ticks 1 to 60 lower it to 0, showing 59 down to 00. Tick 61
            // finds 0, stops the timer, resets count and restores the button. With the 1000 ms
            // interval, the button returns after about 61 seconds.
            if (count == 0)
            {
                SmsTimer.Stop();
                count = 60;
                bnSmsCheck.Enabled = true;
                bnSmsCheck.Text = "获取手机校验码";
            }
            else
            {
                count--;
                // D2 pads to two digits, so 5 shows as 05.
                bnSmsCheck.Text = string.Format("重获校验码({0:D2}秒)", count);                
            }
        }

        /// <summary>
        /// 获取手机验证码
        /// </summary>
        private void GetSmsCheck()
        { 
            //组装报文
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // The phone goes in trimmed, the same value the click handler validated.
            dict.Add(SystemKey.Key_SmsCheck_Phone, textTelNum.Text.Trim());
            dict.Add(SystemKey.Key_SmsCheck_UserId,Global.Plugins.SysLogonInfo.TraderID);
            dict.Add(SystemKey.Key_SmsCheck_PapersCode, "");
            // The type field follows bBind: "1" when a phone is bound, "2" when not.
            if (bBind)
            {
                dict.Add(SystemKey.Key_SmsCheck_Type, "1");   
            }
            else
            {
                dict.Add(SystemKey.Key_SmsCheck_Type, "2");  
            }

            MessageStruct message = new MessageStruct();
            // The sign is g_MsgFormat filled with the message id, 0 and the current tick count, so
            // requests sent at different ticks carry different signs.
            message.Sign = string.Format(GlobalInfo.g_MsgFormat, enMessageType.MsgReportSmsCheck, 0, System.DateTime.Now.Ticks);
            message.Sender = m_szIdentity;
            // Requests from this form go to the business service identity and carry m_szIdentity
            // as sender.
            message.Receiver = GlobalInfo.g_szBizServiceIdentity;
            message.Content = dict;

            //发送消息
            m_oTerminal.Notify(message.Receiver, message.oMessageDocument);
        }
        /// <summary>
        /// 获取绑定的手机号信息
        /// </summary>
        private void GetBindTel()
        { 
            //组装报文
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // The query carries only the user id and session id; its reply lands in case 45007 of
            // MsgResponse.
            dict.Add(SystemKey.Key_GetBindTel_UserId, Global.Plugins.SysLogonInfo.TraderID);
            dict.Add(SystemKey.Key_GetBindTel_Session, GlobalInfo.g_szSessionID);

            MessageStruct message = new MessageStruct();
            message.Sign = string.Format(GlobalInfo.g_MsgFormat, 45007, 0, System.DateTime.Now.Ticks);
            message.Sender = m_szIdentity;
            message.Receiver = GlobalInfo.g_szBizServiceIdentity;
            message.Content = dict;

            //发送消息
            m_oTerminal.Notify(message.Receiver, message.oMessageDocument);
        }

        /// <summary>
        /// 绑定手机号
        /// </summary>
        private void BindTel()
        { 
            //组装报文
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Bind sends the user id, session, trimmed phone and the six-character code; its reply
            // is handled under id 45003.
            dict.Add(SystemKey.Key_BindPhone_UserId, Global.Plugins.SysLogonInfo.TraderID);
            dict.Add(SystemKey.Key_BindPhone_Session, GlobalInfo.g_szSessionID);
            dict.Add(SystemKey.Key_BindPhone_Phone, textTelNum.Text.Trim());
            dict.Add(SystemKey.Key_BindPhone_Validcode, textCheckNum.Text.Trim());
            
            MessageStruct message = new MessageStruct();
            message.Sign = string.Format(GlobalInfo.g_MsgFormat, 45003, 0, System.DateTime.Now.Ticks);
            message.Sender = m_szIdentity;
            message.Receiver = GlobalInfo.g_szBizServiceIdentity;
            message.Content = dict;
            //发送消息
            m_oTerminal.Notify(message.Receiver, message.oMessageDocument);
        }
        /// <summary>
        /// 解绑手机号
        /// </summary>
        private void UnBindTel()
        { 
            //组装报文
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Unbind sends only the user id and the code, without session or phone; its reply is
            // handled under id 45004.
            dict.Add(SystemKey.Key_UnBindPhone_UserId, Global.Plugins.SysLogonInfo.TraderID);
            dict.Add(SystemKey.Key_UnBindPhone_Validcode, textCheckNum.Text.Trim());
            
            MessageStruct message = new MessageStruct();
            message.Sign = string.Format(GlobalInfo.g_MsgFormat, 45004, 0, System.DateTime.Now.Ticks);
            message.Sender = m_szIdentity;
            message.Receiver = GlobalInfo.g_szBizServiceIdentity;
            message.Content = dict;
            //发送消息
            m_oTerminal.Notify(message.Receiver, message.oMessageDocument);
        }
        #endregion

        /// <summary>
        /// 选择手机绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTelBind(object sender, EventArgs e)
        {
            // Picking bind while a phone is bound moves the selection back to unbind and shows the
            // reason, keeping the radios consistent with bBind.
            if (bBind == true)
            {
                TelUnbind.Select();
                MessageBox.Show("您已绑定过手机号码，如需修改，请先解除原手机号码的绑定！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 选择解除绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTelUnbind(object sender, EventArgs e)
        {
            // Same guard the other way: with no phone bound, the selection returns to bind.
            if (bBind == false)
            {
                TelBind.Select();
                MessageBox.Show("您目前无手机绑定！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnCancel_Click(object sender, EventArgs e)
        {
            //关闭当前窗口
            this.Close();
        }

        /// <summary>
        /// 按键输入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTelKeyPress(object sender, KeyPressEventArgs e)
        {
            // Any character outside '0' to '9' is rejected with a warning, except character 8, the
            // ASCII backspace, so deleting still works. Setting Handled stops the rejected
            // character from reaching the box.
            if (e.KeyChar < '0' || e.KeyChar > '9')
            {
                if (e.KeyChar != 8)
                {
                    MessageBox.Show("只能输入数字!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Handled = true;
                }
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is the container SmsTimer was created with, so disposing it also disposes
            // the timer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base Form disposal then releases the child controls and the window handle.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TelBind = new System.Windows.Forms.RadioButton();
            this.TelUnbind = new System.Windows.Forms.RadioButton();
            this.labTelNum = new System.Windows.Forms.Label();
            this.labCheckNum = new System.Windows.Forms.Label();
            this.textTelNum = new System.Windows.Forms.TextBox();
            this.textCheckNum = new System.Windows.Forms.TextBox();
            this.bindStatus = new System.Windows.Forms.Label();
            this.bnSmsCheck = new System.Windows.Forms.Button();
            this.bnDone = new System.Windows.Forms.Button();
            this.bnCancel = new System.Windows.Forms.Button();
            this.SmsTimer = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.loadingCircle = new ToolsLibrary.LoadingCircle();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // TelBind
            // 
            this.TelBind.AutoSize = true;
            this.TelBind.Location = new System.Drawing.Point(14, 18);
            this.TelBind.Name = "TelBind";
            this.TelBind.Size = new System.Drawing.Size(95, 16);
            this.TelBind.TabIndex = 0;
            this.TelBind.TabStop = true;
            this.TelBind.Text = "手机号码绑定";
            this.TelBind.UseVisualStyleBackColor = true;
            this.TelBind.Click += new System.EventHandler(this.OnTelBind);
            // 
            // TelUnbind
            // 
            this.TelUnbind.AutoSize = true;
            this.TelUnbind.Location = new System.Drawing.Point(144, 18);
            this.TelUnbind.Name = "TelUnbind";
            this.TelUnbind.Size = new System.Drawing.Size(95, 16);
            this.TelUnbind.TabIndex = 1;
            this.TelUnbind.TabStop = true;
            this.TelUnbind.Text = "手机号码解绑";
            this.TelUnbind.UseVisualStyleBackColor = true;
            this.TelUnbind.Click += new System.EventHandler(this.OnTelUnbind);
            // 
            // labTelNum
            // 
            this.labTelNum.AutoSize = true;
            this.labTelNum.Location = new System.Drawing.Point(23, 72);
            this.labTelNum.Name = "labTelNum";
            this.labTelNum.Size = new System.Drawing.Size(53, 12);
            this.labTelNum.TabIndex = 2;
            this.labTelNum.Text = "手机号码";
            // 
            // labCheckNum
            // 
            this.labCheckNum.AutoSize = true;
            this.labCheckNum.Location = new System.Drawing.Point(17, 119);
            this.labCheckNum.Name = "labCheckNum";
            this.labCheckNum.Size = new System.Drawing.Size(65, 12);
            this.labCheckNum.TabIndex = 3;
            this.labCheckNum.Text = "手机校验码";
            // 
            // textTelNum
            // 
            this.textTelNum.Location = new System.Drawing.Point(88, 69);
            this.textTelNum.MaxLength = 11;
            this.textTelNum.Name = "textTelNum";
            this.textTelNum.Size = new System.Drawing.Size(132, 21);
            this.textTelNum.TabIndex = 4;
            this.textTelNum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTelKeyPress);
            // 
            // textCheckNum
            // 
            this.textCheckNum.Location = new System.Drawing.Point(88, 116);
            this.textCheckNum.MaxLength = 6;
            this.textCheckNum.Name = "textCheckNum";
            this.textCheckNum.Size = new System.Drawing.Size(132, 21);
            this.textCheckNum.TabIndex = 5;
            // 
            // bindStatus
            // 
            this.bindStatus.AutoSize = true;
            this.bindStatus.Location = new System.Drawing.Point(230, 72);
            this.bindStatus.Name = "bindStatus";
            this.bindStatus.Size = new System.Drawing.Size(41, 12);
            this.bindStatus.TabIndex = 6;
            this.bindStatus.Text = "未绑定";
            // 
            // bnSmsCheck
            // 
            this.bnSmsCheck.Location = new System.Drawing.Point(226, 116);
            this.bnSmsCheck.Name = "bnSmsCheck";
            this.bnSmsCheck.Size = new System.Drawing.Size(115, 23);
            this.bnSmsCheck.TabIndex = 7;
            this.bnSmsCheck.Text = "获取手机校验码";
            this.bnSmsCheck.UseVisualStyleBackColor = true;
            this.bnSmsCheck.Click += new System.EventHandler(this.bnSmsCheck_Click);
            // 
            // bnDone
            // 
            this.bnDone.Enabled = false;
            this.bnDone.Location = new System.Drawing.Point(88, 164);
            this.bnDone.Name = "bnDone";
            this.bnDone.Size = new System.Drawing.Size(75, 23);
            this.bnDone.TabIndex = 8;
            this.bnDone.Text = "确定";
            this.bnDone.UseVisualStyleBackColor = true;
            this.bnDone.Click += new System.EventHandler(this.bnOk_Click);
            // 
            // bnCancel
            // 
            this.bnCancel.Location = new System.Drawing.Point(169, 164);
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.Size = new System.Drawing.Size(75, 23);
            this.bnCancel.TabIndex = 9;
            this.bnCancel.Text = "取消";
            this.bnCancel.UseVisualStyleBackColor = true;
            this.bnCancel.Click += new System.EventHandler(this.bnCancel_Click);
            // 
            // SmsTimer
            // 
            this.SmsTimer.Interval = 1000;
            this.SmsTimer.Tick += new System.EventHandler(this.SmsTimer_Tick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.TelBind);
            this.groupBox1.Controls.Add(this.TelUnbind);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(275, 44);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            // 
            // loadingCircle
            // 
            this.loadingCircle.Active = true;
            this.loadingCircle.Color = System.Drawing.Color.DarkGray;
            this.loadingCircle.InnerCircleRadius = 5;
            this.loadingCircle.Location = new System.Drawing.Point(12, 3);
            this.loadingCircle.Name = "loadingCircle";
            this.loadingCircle.NumberSpoke = 12;
            this.loadingCircle.OuterCircleRadius = 11;
            this.loadingCircle.RotationSpeed = 100;
            this.loadingCircle.Size = new System.Drawing.Size(329, 188);
            this.loadingCircle.SpokeThickness = 2;
            this.loadingCircle.StylePreset = ToolsLibrary.LoadingCircle.StylePresets.MacOSX;
            this.loadingCircle.TabIndex = 11;
            this.loadingCircle.Visible = false;
            // 
            // TelManage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(353, 203);
            this.Controls.Add(this.loadingCircle);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.bnCancel);
            this.Controls.Add(this.bnDone);
            this.Controls.Add(this.bnSmsCheck);
            this.Controls.Add(this.bindStatus);
            this.Controls.Add(this.textCheckNum);
            this.Controls.Add(this.textTelNum);
            this.Controls.Add(this.labCheckNum);
            this.Controls.Add(this.labTelNum);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TelManage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "手机号码管理";
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
