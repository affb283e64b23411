/*
 * A fixed dialog that resets a phone password through an SMS code. OnLoad creates the messaging
 * terminal and identity and sends a bound-phone request. The code button sends a code request;
 * replies arrive in Message_MessageReceived and are posted to the UI thread's MsgResponse. A
 * successful code reply enables Done and starts a 60-second countdown before another code can be
 * requested. Done validates the inputs and sends the change request, and a successful reply closes
 * the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using ToolsLibrary;
using PMESMessage;

namespace SysFrame
{
    public partial class telPassWordMod : Form
    {
        #region 私有成员

        /// <summary>
        /// Sender identity for every outgoing message; it stays empty until OnLoad builds it.
        /// </summary>
        private string m_szIdentity = string.Empty;
        /// <summary>
        /// Seconds left before another code can be requested; SmsTimer counts it down.
        /// </summary>
        private int count;
        private Terminal m_oTerminal;

        #endregion

        public telPassWordMod()
        {
            InitializeComponent();

            count = 0;
        }

        /// <summary>
        /// True only for a non-empty string made entirely of digits; \d in .NET regex also matches
        /// non-ASCII Unicode digits.
        /// </summary>
        private bool IsDigital(string s)
        {
            Match match = Regex.Match(s, @"^\d+$");
            if (match.Success)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The spinner stays visible until MsgResponse handles the code reply.
        /// </summary>
        private void bnSmsCheck_Click(object sender, EventArgs e)
        {
            loadingCircle.Visible = true;
            GetSmsCheck();
        }

        /// <summary>
        /// Runs once a second (Interval 1000). After a successful request sets count to 60, ticks
        /// show 59 down to 00 with D2 padding. The next tick, at 0, stops the timer, resets count
        /// and re-enables the button.
        /// </summary>
        private void SmsTimer_Tick(object sender, EventArgs e)
        {
            if(count == 0)
            {
                SmsTimer.Stop();

                count = 60;
                bnSmsCheck.Enabled = true;
                bnSmsCheck.Text = "获取手机校验码";
            }
            else
            {
                count--;
                bnSmsCheck.Text = string.Format("重获校验码({0:D2}秒)", count);
            }
        }

        /// <summary>
        /// Must run before any request, because it creates the terminal and identity that
        /// GetSmsCheck and PassWordMod use. Reading Handle creates the window handle, so the
        /// identity includes this window's handle. The handler is attached before Connect and the
        /// first request.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            //传输组件初始化
            m_szIdentity = this.ToString() + "_" + this.Handle.ToString();
            m_oTerminal = new Terminal();
            m_oTerminal.Identity = m_szIdentity;
            m_oTerminal.ServiceSite = TransferStation.ServerSite;
            m_oTerminal.MessageReceived += Message_MessageReceived;
            m_oTerminal.Connect(TransferStation.ServerSite);

            //获取客户绑定的手机号码信息
            GetBindTel();
        }

        /// <summary>
        /// Checks run in order, and the first failure shows its message and focuses its box.
        /// Passwords are compared untrimmed but length-checked trimmed (6 to 16 characters). The
        /// code's length is checked trimmed but its digits untrimmed, so " 123456" fails. The
        /// designer leaves this button disabled until a code request succeeds.
        /// </summary>
        private void bnDone_Click(object sender, EventArgs e)
        {
            bool flag = true;
            if (textPassWord.Text.Trim().Equals(""))
            {
                MessageBox.Show(@"请输入密码！", @"错误提示", 
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textPassWord.Focus();
                flag = false;
            }
            else if (textRePassWord.Text.Trim().Equals(""))
            {
                MessageBox.Show(@"请确认密码！", @"错误提示", 
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textRePassWord.Focus();
                flag = false;
            }
            else if (textPassWord.Text != textRePassWord.Text)
            {
                MessageBox.Show(@"密码输入不一致！", @"错误提示",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textRePassWord.Focus();
                flag = false;
            }
            else if (textRePassWord.Text.Trim().Length < 6 || textRePassWord.Text.Trim().Length > 16)
            {
                MessageBox.Show(@"密码修改失败：请修改密码为6位至16位！", @"修改结果",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textRePassWord.Focus();
                flag = false;
            }
            else if(textSmsCheck.Text.Trim().Length != 6 || !IsDigital(textSmsCheck.Text))
            {
                MessageBox.Show(@"手机校验码错误！", @"错误提示", 
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textSmsCheck.Focus();
                flag = false;
            }

            if (!flag)
                return;

            //检验手机验证码
            loadingCircle.Visible = true;
            PassWordMod();
        }

        #region 传输组件

        /// <summary>
        /// Casts the payload and posts MsgResponse to the UI thread with BeginInvoke, which does
        /// not wait for it. A message that arrives before the handle exists is dropped, and a
        /// failed cast is logged.
        /// </summary>
        private void Message_MessageReceived(object sender, MessageEventArgs e)
        {
            try
            {
                MessageStruct msg = (MessageStruct)e.Message.Annex;
                GlobalInfo.Del_MessageResponse del = MsgResponse;
                if (this.IsHandleCreated)
                {
                    this.BeginInvoke(del, new object[] { msg });
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Each of the two handled replies first hides the spinner; other message ids do nothing. A
        /// successful code reply enables Done, disables the code button and starts the countdown.
        /// Setting count right after Start is fine because the Forms timer ticks on this same
        /// thread.
        /// </summary>
        private void MsgResponse(MessageStruct msg)
        {
            try
            {
                switch (msg.MsgId)
                {
                    case enMessageType.MsgReportSmsCheck:
                        {
                            loadingCircle.Visible = false;

                            if (msg.MsgType == enClientMessageType.CT_RESPONSE)
                            {
                                bnDone.Enabled = true;
                                bnSmsCheck.Enabled = false;
                                SmsTimer.Start();
                                count = 60;
                            }
                            else
                            {
                                string ErrorInfo = "操作失败";
                                // Failure text prefers the service header's message and code.
                                // Otherwise it uses Content.ToString(); a null Content throws, and
                                // the catch logs it.
                                ServiceMsgHead pServiceMsg = msg.Content as ServiceMsgHead;
                                if (pServiceMsg != null)
                                {
                                    ErrorInfo = string.Format("操作失败: {0} [{1}]", pServiceMsg.RetMessage, pServiceMsg.RetCode);
                                }
                                else
                                {
                                    ErrorInfo = string.Format("操作失败: {0}", msg.Content.ToString());
                                }

                                MessageBox.Show(ErrorInfo, "提示",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        break;
                    case enMessageType.MsgReportPasswordMod:
                        {
                            loadingCircle.Visible = false;

                            if (msg.MsgType == enClientMessageType.CT_RESPONSE)
                            {
                                MessageBox.Show("电话密码修改成功", "提示",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);

                                Close();
                            }
                            else
                            {
                                string ErrorInfo = "操作失败";
                                ServiceMsgHead pServiceMsg = msg.Content as ServiceMsgHead;
                                if (pServiceMsg != null)
                                {
                                    ErrorInfo = string.Format("操作失败: {0} [{1}]", pServiceMsg.RetMessage, pServiceMsg.RetCode);
                                }
                                else
                                {
                                    ErrorInfo = string.Format("操作失败: {0}", msg.Content.ToString());
                                }

                                MessageBox.Show(ErrorInfo, "提示",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.wirte(MsgType.Error, e.Message);
            }
        }

        #endregion

        private void bnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 获取客户绑定的手机号码信息
        /// </summary>
        private void GetBindTel()
        {
            // Sends the logged-on trader id and session id to the business service with Notify;
            // any reply comes back through Message_MessageReceived.
            Dictionary<string, object> service_msg = new Dictionary<string, object>();
            service_msg.Add(ToolsLibrary.SystemKey.Key_GetBindTel_UserId, Global.Plugins.SysLogonInfo.TraderID);
            service_msg.Add(ToolsLibrary.SystemKey.Key_GetBindTel_Session, ToolsLibrary.GlobalInfo.g_szSessionID);

            MessageStruct SendMsg = new MessageStruct();
            SendMsg.Sign = string.Format(ToolsLibrary.GlobalInfo.g_MsgFormat, 45007, 0, DateTime.Now.Ticks);
            SendMsg.Sender = m_szIdentity;
            SendMsg.Receiver = GlobalInfo.g_szBizServiceIdentity;
            SendMsg.Content = service_msg;

            m_oTerminal.Notify(SendMsg.Receiver, SendMsg.oMessageDocument);
        }

        /// <summary>
        /// 获取手机校验码
        /// </summary>
        private void GetSmsCheck()
        {
            // Phone and papers code are sent as empty strings, so only the user id and the type
            // carry values. The Sign uses the same enum value that MsgResponse matches on.
            Dictionary<string, object> service_msg = new Dictionary<string, object>();
            service_msg.Add(ToolsLibrary.SystemKey.Key_SmsCheck_Phone, "");
            service_msg.Add(ToolsLibrary.SystemKey.Key_SmsCheck_UserId, Global.Plugins.SysLogonInfo.TraderID);
            service_msg.Add(ToolsLibrary.SystemKey.Key_SmsCheck_PapersCode, "");
            service_msg.Add(ToolsLibrary.SystemKey.Key_SmsCheck_Type, "4");

            MessageStruct SendMsg = new MessageStruct();
            SendMsg.Sign = string.Format(ToolsLibrary.GlobalInfo.g_MsgFormat, enMessageType.MsgReportSmsCheck, 0, DateTime.Now.Ticks);
            SendMsg.Sender = m_szIdentity;
            SendMsg.Receiver = GlobalInfo.g_szBizServiceIdentity;
            SendMsg.Content = service_msg;

            m_oTerminal.Notify(SendMsg.Receiver, SendMsg.oMessageDocument);
        }

        /// <summary>
        /// 电话密码修改
        /// </summary>
        private void PassWordMod()
        {
            // Sends the trimmed code and the trimmed new password together with the trader id.
            Dictionary<string, object> service_msg = new Dictionary<string, object>();
            service_msg.Add(ToolsLibrary.SystemKey.Key_PasswordMod_UserId, Global.Plugins.SysLogonInfo.TraderID);
            service_msg.Add(ToolsLibrary.SystemKey.Key_PasswordMod_ValidCode, textSmsCheck.Text.Trim());
            service_msg.Add(ToolsLibrary.SystemKey.Key_PasswordMod_NewPwd, textPassWord.Text.Trim());

            MessageStruct SendMsg = new MessageStruct();
            SendMsg.Sign = string.Format(ToolsLibrary.GlobalInfo.g_MsgFormat, enMessageType.MsgReportPasswordMod, 0, DateTime.Now.Ticks);
            SendMsg.Sender = m_szIdentity;
            SendMsg.Receiver = GlobalInfo.g_szBizServiceIdentity;
            SendMsg.Content = service_msg;

            m_oTerminal.Notify(SendMsg.Receiver, SendMsg.oMessageDocument);
        }

        /// <summary>
        /// 约束输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPwdKeyPress(object sender, KeyPressEventArgs e)
        {
            // Allows only 0 to 9 and backspace (0x08). Any other key shows a warning and is
            // suppressed, so typed passwords are digits only.
            if (e.KeyChar < 0x30 || e.KeyChar > 0x39)
            {
                if (e.KeyChar != 0x08)
                {
                    MessageBox.Show("只能输入数字!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Handled = true;
                }
            }
        }
    }
}
