/*
 * Resets a trader's login password through two request/reply round trips with a business service
 * over a message terminal. On load the form opens a Terminal under its own identity and subscribes
 * to incoming messages. The SMS button validates account and ID card, then asks for a verification
 * code; a successful reply enables the confirm button and starts a 60-second countdown before
 * another code can be requested. The confirm button validates every field and sends the new
 * password with the code. Replies arrive on the terminal event, are posted to the UI thread and
 * are dispatched by message id.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PMESMessage;
using ToolsLibrary;

namespace SysFrame
{
    public partial class LogPassWordMod : Form
    {
        public LogPassWordMod(string TraderID)
        {
            InitializeComponent();

            Username.Text = TraderID;
            // count only takes effect once SmsTimer runs, and the success reply resets it to 60
            // before the timer's first tick.
            count = 0;
        }

        private void LogPassWordMod_Load(object sender, EventArgs e)
        {
            // Reading Handle creates the window handle if needed, so the identity combines the
            // form text with a per-window value. This identity is sent as the Sender of every
            // request, so replies can find this form.
            m_szIdentity = string.Format("{0}_{1}", this.ToString(), this.Handle.ToString());

            m_oTerminal = new Terminal();
            m_oTerminal.Identity = m_szIdentity;
            m_oTerminal.ServiceSite = TransferStation.ServerSite;
            m_oTerminal.MessageReceived += new EventHandler<MessageEventArgs>(Message_MessageReceived);
            // The handler is attached before connecting, so the terminal already has a receiver
            // when it goes live.
            m_oTerminal.Connect(TransferStation.ServerSite);
        }

        private void buSmsCheck_Click(object sender, EventArgs e)
        {
            bool Bfilter = true;

            // The else-if chain reports only the first failing check, and a failed check skips the
            // request. The account must be exactly 15 characters after trimming.
            if (Username.Text.Trim().Length != 15)
            {
                MessageBox.Show("交易账户应为15位！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                Username.Focus();
                Bfilter = false;
            }
            else if (IDCard.Text.Trim().Equals(""))
            {
                MessageBox.Show("请输入身份证号码！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                IDCard.Focus();
                Bfilter = false;
            }

            if (!Bfilter) return;

            // The spinner stays visible until MsgResponse hides it on a matching reply.
            loadingCircle.Visible = true;
            GetSmsCheck();
        }

        private void buDone_Click(object sender, EventArgs e)
        {
            bool Bfilter = true;

            if (Username.Text.Trim().Length != 15)
            {
                MessageBox.Show("交易账户应为15位！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                Username.Focus();
                Bfilter = false;
            }
            else if (IDCard.Text.Trim().Equals(""))
            {
                MessageBox.Show("请输入身份证号码！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                IDCard.Focus();
                Bfilter = false;
            }
            else if (NewPassword.Text.Trim().Equals(""))
            {
                MessageBox.Show("请输入密码！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                NewPassword.Focus();
                Bfilter = false;
            }
            else if (RePassword.Text.Trim().Equals(""))
            {
                MessageBox.Show("请确认密码！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                RePassword.Focus();
                Bfilter = false;
            }
            else if (NewPassword.Text != RePassword.Text)
            {
                MessageBox.Show("密码输入不一致！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                RePassword.Focus();
                Bfilter = false;
            }
            else if (NewPassword.Text.Trim().Length < 6 || NewPassword.Text.Trim().Length > 16)
            {
                MessageBox.Show("密码修改失败：请修改密码为6位至16位！", "修改结果", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                NewPassword.Focus();
                Bfilter = false;
            }
            else if (SmsCheck.Text.Trim().Length != 6 || !IsNumeric(SmsCheck.Text))
            {
                MessageBox.Show("手机校验码错误！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                SmsCheck.Focus();
                Bfilter = false;
            }

            if (!Bfilter) return;

            loadingCircle.Visible = true;
            PassWordMod();
        }

        private void buCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Ticks every 1000 ms. Starting from 60, ticks show 59 down to 00 (D2 pads 5 to "05"). The
        /// tick that finds 0 stops the timer and re-enables the button, about 61 seconds after the
        /// start.
        /// </summary>
        private void SmsTimer_Tick(object sender, EventArgs e)
        {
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
                bnSmsCheck.Text = string.Format("重获校验码({0:D2}秒)", count);
            }
        }

        private void Message_MessageReceived(object sender, MessageEventArgs e)
        {
            try
            {
                // A failed cast of Annex lands in the catch and is only logged.
                ToolsLibrary.MessageStruct msg =(ToolsLibrary.MessageStruct) e.Message.Annex;
                ToolsLibrary.GlobalInfo.Del_MessageResponse h = MsgResponse;
                // BeginInvoke needs a window handle, so replies that arrive when there is none are
                // dropped instead of throwing.
                if (IsHandleCreated)
                    BeginInvoke(h, new object[] { msg });
            }
            catch (Exception ex)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

        private void MsgResponse(ToolsLibrary.MessageStruct msg)
        {
            try
            {
                switch (msg.MsgId)
                {
                    // Both cases hide the spinner first, so any reply to a pending request ends
                    // the waiting state.
                    case ToolsLibrary.enMessageType.MsgReportSmsCheck:
                        loadingCircle.Visible = false;
                        if (msg.MsgType == ToolsLibrary.enClientMessageType.Business_Success)
                        {
                            buDone.Enabled = true;
                            bnSmsCheck.Enabled = false;
                            // Start runs before count is set to 60, but Tick also runs on the UI
                            // thread, so no tick can see the old value.
                            SmsTimer.Start();
                            count = 60;
                        }
                        else
                        {
                            string msginfo = "操作失败";
                            // Failure text prefers the service's RetMessage and RetCode and falls
                            // back to Content.ToString().
                            ToolsLibrary.ServiceMsgHead ret = msg.Content as ToolsLibrary.ServiceMsgHead;
                            if (ret != null)
                                msginfo = string.Format("操作失败: {0} [{1}]", ret.RetMessage, ret.RetCode);
                            else
                                msginfo = string.Format("操作失败: {0}", msg.Content.ToString());

                            MessageBox.Show(msginfo, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        break;
                    
                    case ToolsLibrary.enMessageType.MsgReportPasswordMod:
                        loadingCircle.Visible = false;
                        if (msg.MsgType == ToolsLibrary.enClientMessageType.Business_Success)
                        {
                            // On success the form shows a confirmation and closes. Otherwise it
                            // stays open with all inputs kept so the user can retry.
                            bnSmsCheck.Visible = false;
                            MessageBox.Show("登录密码修改成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            Close();
                        }
                        else
                        {
                            string msginfo = "操作失败";
                            ToolsLibrary.ServiceMsgHead ret = msg.Content as ToolsLibrary.ServiceMsgHead;
                            if (ret != null)
                                msginfo = string.Format("操作失败: {0} [{1}]", ret.RetMessage, ret.RetCode);
                            else
                                msginfo = string.Format("操作失败: {0}", msg.Content.ToString());

                            MessageBox.Show(msginfo, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        break;
                    // Other message ids reaching this terminal are ignored.
                    default:
                        break;
                }

            }
            catch (Exception err)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, err.Message);
            }
        }

        private void GetSmsCheck()
        {
            //组造参数
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The phone entry is sent empty, so the request carries only the account and ID card
            // with type "3".
            param.Add(ToolsLibrary.SystemKey.Key_SmsCheck_Phone, "");
            param.Add(ToolsLibrary.SystemKey.Key_SmsCheck_UserId, Username.Text.Trim());
            param.Add(ToolsLibrary.SystemKey.Key_SmsCheck_PapersCode, IDCard.Text.Trim());
            param.Add(ToolsLibrary.SystemKey.Key_SmsCheck_Type, "3");

            ToolsLibrary.MessageStruct message = new ToolsLibrary.MessageStruct();
            // Sign is formatted from the message type, 0 and the current tick count.
            message.Sign = string.Format(ToolsLibrary.GlobalInfo.g_MsgFormat, ToolsLibrary.enMessageType.MsgReportSmsCheck, 0, DateTime.Now.Ticks);
            message.Sender = m_szIdentity;
            message.Receiver = ToolsLibrary.GlobalInfo.g_szBizServiceIdentity;
            message.Content = param;

            // Sends the request without waiting. The reply comes back later through
            // Message_MessageReceived.
            m_oTerminal.Notify(message.Receiver, message.oMessageDocument);
        }

        private void PassWordMod()
        {
            //组造参数
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(ToolsLibrary.SystemKey.Key_PasswordMod_UserId, Username.Text.Trim());
            param.Add(ToolsLibrary.SystemKey.Key_PasswordMod_ValidCode, SmsCheck.Text.Trim());
            // The password is sent trimmed, although the match check compared untrimmed text.
            param.Add(ToolsLibrary.SystemKey.Key_PasswordMod_NewPwd, NewPassword.Text.Trim());

            ToolsLibrary.MessageStruct message = new ToolsLibrary.MessageStruct();
            message.Sign = string.Format(ToolsLibrary.GlobalInfo.g_MsgFormat, ToolsLibrary.enMessageType.MsgReportPasswordMod, 0, DateTime.Now.Ticks);
            message.Sender = m_szIdentity;
            message.Receiver = ToolsLibrary.GlobalInfo.g_szBizServiceIdentity;
            message.Content = param;

            m_oTerminal.Notify(message.Receiver, message.oMessageDocument);
        }
        private bool IsNumeric(string number)
        {
            try
            {
                // An empty string returns true because the loop never runs. The caller's length-6
                // check rules that case out first.
                for (int i = 0; i < number.Length; i++)
                {
                    if (number[i] < '0' || number[i] > '9')
                        return false;
                }
                return true;
            }
            catch
            {
                // Also catches the NullReferenceException from a null argument and returns false.
                return false;
            }
        }

        //只能输入数字和字母
        private void OnPwdKeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts ASCII digits 48–57, lowercase 97–122, uppercase 65–90 and backspace (8).
            // Setting Handled drops the character after the warning.
            if (!((e.KeyChar >= 48 && e.KeyChar <= 57) || (e.KeyChar >= 97 && e.KeyChar <= 122) || (e.KeyChar >= 65 && e.KeyChar <= 90) || e.KeyChar == 8))
            {
                MessageBox.Show("只能输入字母和数字!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Handled = true;
            }
        }

        //只能输入数字
        private void Username_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allows only ASCII digits and backspace (8); any other key shows a warning and is
            // suppressed.
            if (!((e.KeyChar >= 48 && e.KeyChar <= 57) || e.KeyChar == 8))
            {
                MessageBox.Show("只能输入数字!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Handled = true;
            }
        }
    }
}
