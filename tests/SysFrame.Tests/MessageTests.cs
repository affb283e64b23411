/*
 * Drives the login-password reset, phone-number binding, phone-password and signing-agreement
 * forms through their buttons inside Ui.Run. Each test checks the texts the forms show through
 * Ui.Messages and reads verification codes from what the test server prints to
 * TestEnv.ServerOutput. Logon resets the environment and signs in through the Trade plugin, which
 * gives the session-bound forms a session. The reset test resets on its own and confirms the new
 * password through CanLogon, which sends a bare logon request. SmsCode returns null until a form
 * has asked for a code, so tests poll it with Ui.WaitFor.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HttpTrade.Zenvovel.MEBS.Lib;
using PluginInterface;
using Xunit;

namespace SysFrame.Tests
{
    /// <summary>
    /// 经消息中转站的业务：重置登录密码、手机号码管理与电话密码、签约协议
    /// </summary>
    public class MessageTests
    {
        /// <summary>
        /// 服务器替身在控制台上打印的最新短信验证码
        /// </summary>
        private static string SmsCode(string user, string type)
        {
            // Server output builds up across sends, so one account and type can match several
            // times. Capture group 1 holds the six digits.
            MatchCollection mc = Regex.Matches(TestEnv.ServerOutput.ToString(), "账号 " + user + " 类型 " + type + " 验证码 (\\d{6})");
            // The last match is the most recent code: codes 123456 and then 654321 give 654321. No
            // match gives null, and the WaitFor lambdas wait on that.
            return mc.Count == 0 ? null : mc[mc.Count - 1].Groups[1].Value;
        }

        /// <summary>
        /// 在模拟环境登录（交易插件），得到会话
        /// </summary>
        private static void Logon(string user, string password)
        {
            // The environment is reset first and the credentials are written after it. If Logon
            // fails, it puts its reason in szMessage, and that becomes the assertion message.
            TestEnv.Reset("Test");
            Global.Plugins.SysLogonInfo.TraderID = user;
            Global.Plugins.SysLogonInfo.Password = password;
            string szMessage = string.Empty;
            Assert.True(Global.Plugins.AvailablePlugins.Find("Trade").Instance.Logon(ref szMessage), szMessage);
        }

        private static bool CanLogon(string user, string password)
        {
            string szError;
            // A non-null reply counts as an accepted logon. The error text in szError is ignored.
            return TradeLibrary.GetInstance().Request("logon", new Dictionary<string, string> { { "user_id", user }, { "password", password } }, out szError) != null;
        }

        /// <summary>
        /// The reset form needs no logon, so only the environment is reset. A wrong code must fail
        /// and leave the form open; the right code must close the form and change the password.
        /// </summary>
        [Fact]
        public void LoginPasswordIsResetWithTheSmsCode()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset("Test");
                LogPassWordMod fReset = new LogPassWordMod("10000000000000");
                fReset.Show();
                Button btSms = TestEnv.Get<Button>(fReset, "bnSmsCheck");
                Button btDone = TestEnv.Get<Button>(fReset, "buDone");
                // The first click comes before a 15-digit account is entered, and the second stops
                // at the missing ID card. Each click adds exactly one message, in this order.
                btSms.PerformClick();
                TestEnv.Get<TextBox>(fReset, "Username").Text = "100000000000005";
                btSms.PerformClick();
                Assert.Equal(new[] { "交易账户应为15位！", "请输入身份证号码！" }, Ui.Messages.ToArray());

                TestEnv.Get<TextBox>(fReset, "IDCard").Text = "110101198805051234";
                btSms.PerformClick();
                // The code request has succeeded once the done button is enabled and the send
                // button is disabled.
                Assert.True(Ui.WaitFor(() => btDone.Enabled), Ui.Dump());
                Assert.False(btSms.Enabled);
                TestEnv.Get<TextBox>(fReset, "NewPassword").Text = "555666";
                TestEnv.Get<TextBox>(fReset, "RePassword").Text = "555666";
                string szCode = SmsCode("100000000000005", "3");
                // The wrong code can never equal the real one: it is 000000, or 111111 when the
                // real code happens to be 000000.
                TestEnv.Get<TextBox>(fReset, "SmsCheck").Text = szCode == "000000" ? "111111" : "000000";
                btDone.PerformClick();
                // Two validation messages come before it, so the failure text is the third
                // message, at index 2.
                Assert.True(Ui.WaitFor(() => Ui.Messages.Count == 3), Ui.Dump());
                Assert.Equal("操作失败: 短信验证码错误！ [-1]", Ui.Messages[2]);

                TestEnv.Get<TextBox>(fReset, "SmsCheck").Text = szCode;
                btDone.PerformClick();
                // A successful reset disposes the form. After that the new password 555666 must
                // log on and 555555 must not.
                Assert.True(Ui.WaitFor(() => fReset.IsDisposed), Ui.Dump());
                Assert.Equal("登录密码修改成功", Ui.Messages[3]);
                Assert.True(CanLogon("100000000000005", "555666"));
                Assert.False(CanLogon("100000000000005", "555555"));
            });
        }

        [Fact]
        public void PhoneNumberIsBoundAndUnboundWithSmsCodes()
        {
            Ui.Run(delegate
            {
                // The account starts bound to 13800000001. The test unbinds it, binds a new
                // number, and then reopens the form to read what was stored.
                Logon("100000000000001", "111111");
                // 先解绑：已绑定的账号
                TelManage fTel = new TelManage();
                fTel.Show();
                Label lbStatus = TestEnv.Get<Label>(fTel, "bindStatus");
                TextBox tbPhone = TestEnv.Get<TextBox>(fTel, "textTelNum");
                Assert.True(Ui.WaitFor(() => lbStatus.Text == "已绑定"), Ui.Dump());
                Assert.Equal("13800000001", tbPhone.Text);
                TestEnv.Get<Button>(fTel, "bnSmsCheck").PerformClick();
                Assert.True(Ui.WaitFor(() => SmsCode("100000000000001", "1") != null && TestEnv.Get<Button>(fTel, "bnDone").Enabled), Ui.Dump());
                TestEnv.Get<TextBox>(fTel, "textCheckNum").Text = SmsCode("100000000000001", "1");
                // The answer is queued before the click, because the confirmation dialog appears
                // during the click. After Yes the form must end up disposed.
                Ui.Answer(DialogResult.Yes);
                TestEnv.Get<Button>(fTel, "bnDone").PerformClick();
                Assert.True(Ui.WaitFor(() => fTel.IsDisposed), Ui.Dump());
                Assert.Contains("手机号解绑成功,是否退出", Ui.Messages);

                // 再绑定新号码
                fTel = new TelManage();
                fTel.Show();
                lbStatus = TestEnv.Get<Label>(fTel, "bindStatus");
                tbPhone = TestEnv.Get<TextBox>(fTel, "textTelNum");
                Assert.True(Ui.WaitFor(() => lbStatus.Text == "未绑定"), Ui.Dump());
                // Requesting a code with an empty number must only show a message.
                tbPhone.Text = "";
                TestEnv.Get<Button>(fTel, "bnSmsCheck").PerformClick();
                Assert.Equal("请输入手机号码！", Ui.Messages[Ui.Messages.Count - 1]);
                tbPhone.Text = "13900000001";
                TestEnv.Get<Button>(fTel, "bnSmsCheck").PerformClick();
                Assert.True(Ui.WaitFor(() => SmsCode("100000000000001", "2") != null && TestEnv.Get<Button>(fTel, "bnDone").Enabled), Ui.Dump());
                TestEnv.Get<TextBox>(fTel, "textCheckNum").Text = SmsCode("100000000000001", "2");
                Ui.Answer(DialogResult.Yes);
                TestEnv.Get<Button>(fTel, "bnDone").PerformClick();
                Assert.True(Ui.WaitFor(() => fTel.IsDisposed), Ui.Dump());
                Assert.Contains("手机号绑定成功,是否退出", Ui.Messages);

                // A fresh form loads the binding state again and must show the newly bound number.
                fTel = new TelManage();
                fTel.Show();
                Assert.True(Ui.WaitFor(() => TestEnv.Get<Label>(fTel, "bindStatus").Text == "已绑定"), Ui.Dump());
                Assert.Equal("13900000001", TestEnv.Get<TextBox>(fTel, "textTelNum").Text);
            });
        }

        [Fact]
        public void PhonePasswordIsResetWithTheSmsCode()
        {
            Ui.Run(delegate
            {
                Logon("100000000000001", "111111");
                telPassWordMod fPhone = new telPassWordMod();
                fPhone.Show();
                // The form gets 300 ms of message pumping after Show, before the code is
                // requested.
                Ui.Pump(300);
                TestEnv.Get<Button>(fPhone, "bnSmsCheck").PerformClick();
                Assert.True(Ui.WaitFor(() => SmsCode("100000000000001", "4") != null && TestEnv.Get<Button>(fPhone, "bnDone").Enabled), Ui.Dump());
                TestEnv.Get<TextBox>(fPhone, "textPassWord").Text = "654321";
                TestEnv.Get<TextBox>(fPhone, "textRePassWord").Text = "654321";
                TestEnv.Get<TextBox>(fPhone, "textSmsCheck").Text = SmsCode("100000000000001", "4");
                TestEnv.Get<Button>(fPhone, "bnDone").PerformClick();
                Assert.True(Ui.WaitFor(() => fPhone.IsDisposed), Ui.Dump());
                Assert.Contains("电话密码修改成功", Ui.Messages);
            });
        }

        [Fact]
        public void SignAgreementShowsTheServerAgreementAndRecordsTheChoice()
        {
            Ui.Run(delegate
            {
                Logon("100000000000001", "111111");
                SignAgreementForm fSign = new SignAgreementForm();
                fSign.Show();
                Button btOption = TestEnv.Get<Button>(fSign, "btOption1");
                // The option button becomes visible with text only once the agreement has arrived.
                // The title check looks at the content box and the caption together, so either one
                // may hold the text.
                Assert.True(Ui.WaitFor(() => btOption.Visible && btOption.Text.Length > 0), Ui.Dump());
                Assert.Contains("电子签约协议", TestEnv.Get<RichTextBox>(fSign, "rtbContent").Text + fSign.Text);
                btOption.PerformClick();
                // The server must log the button's Tag as the recorded choice.
                Assert.True(Ui.WaitFor(() => TestEnv.ServerOutput.ToString().Contains("签约协议：100000000000001 选择 " + btOption.Tag)), Ui.Dump());
            });
        }
    }
}
