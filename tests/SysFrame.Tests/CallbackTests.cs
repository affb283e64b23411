/*
 * Drives a logged-in main Frame through events pushed by the test server and through the
 * phone-trading (AgencyTrade) node, and checks how the tree, split panels, tray icon and login
 * flags react. Each test runs inside Ui.Run, logs in with the LoginTests helpers, queues events
 * with Event, then polls with Ui.WaitFor because the frame reacts to them later, not during the
 * call. Message boxes are answered ahead of time with Ui.Answer. Dialogs are scripted with Ui.When
 * before the action that opens them. Every test ends by setting an OK answer and closing the
 * frame, since closing the frame can ask for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using HttpTrade.Zenvovel.MEBS.Lib;
using PluginInterface;
using Xunit;

namespace SysFrame.Tests
{
    /// <summary>
    /// 插件回调主窗体与电话交易
    /// </summary>
    public class CallbackTests
    {
        /// <summary>
        /// Queues a named event for one account on the test server. Asserting the "ok" reply makes
        /// a rejected event fail here at once instead of surfacing later as a Ui.WaitFor timeout.
        /// </summary>
        private static void Event(string user, string type)
        {
            Assert.Equal("ok", TestEnv.Server.QueueEvent(user, type));
        }

        /// <summary>
        /// All steps run in one session, and each starts from the tree and panel state the previous
        /// step left behind, so moving or removing a step changes what the later ones see.
        /// </summary>
        [Fact]
        public void ServerEventsLockFlashShowMessagesDetachTheFormAndLogOut()
        {
            Ui.Run(delegate
            {
                Frame oFrame = LoginTests.StartAndLogin("100000000000001", "111111");
                TreeView tvTree = TestEnv.Get<TreeView>(oFrame, "treeView");
                Event("100000000000001", "lock");
                // Lock disables the tree, and the next assertion shows it also leaves the trade
                // node selected.
                Assert.True(Ui.WaitFor(() => !tvTree.Enabled));
                Assert.Equal("timebargin", tvTree.SelectedNode.Name);
                Event("100000000000001", "unlock");
                Assert.True(Ui.WaitFor(() => tvTree.Enabled));

                Event("100000000000001", "message");
                // The message node is looked up once; its text is changed in place when a message
                // arrives and again when the node is opened.
                TreeNode tnMessage = tvTree.Nodes["message"];
                // A new message changes both the node text and the tray tooltip; opening the node
                // puts the plain text back and returns the tooltip to the frame title.
                Assert.True(Ui.WaitFor(() => tnMessage.Text == "消息(有新消息)"));
                Assert.Equal("有新公告消息", TestEnv.Get<NotifyIcon>(oFrame, "notifyIconSysFrame").Text);
                LoginTests.ClickNode(oFrame, "message");
                Assert.Equal("消息", tnMessage.Text);
                Assert.Equal(oFrame.Text, TestEnv.Get<NotifyIcon>(oFrame, "notifyIconSysFrame").Text);
                // Opening the message node takes the trade main form out of Panel1; clicking the
                // trade node afterwards has to bring it back.
                Assert.True(Ui.WaitFor(() => tvTree.Enabled && LoginTests.MainForm(oFrame) == null), Ui.Dump());
                LoginTests.ClickNode(oFrame, "timebargin");
                Assert.True(Ui.WaitFor(() => tvTree.Enabled && LoginTests.MainForm(oFrame) != null));

                // A system message moves the selection to the message node by itself and shows the
                // form titled 消息 in Panel1, with the tree enabled again.
                Event("100000000000001", "sysmessage");
                SplitContainer scForm = TestEnv.Get<SplitContainer>(oFrame, "splitContainerForm");
                Assert.True(Ui.WaitFor(() => tvTree.SelectedNode.Name == "message" && tvTree.Enabled && scForm.Panel1.Controls.OfType<Form>().Any(f => f.Text == "消息")), Ui.Dump());

                // 交易下单窗体在 Panel2 中时锁定交易界面：Panel2 只剩 10 像素的标签，点标签恢复
                Form fOrder = new Form();
                fOrder.Text = "下单";
                // A Form must have TopLevel set to false before it can be added to a panel's
                // Controls; WinForms rejects a top-level form as a child.
                fOrder.TopLevel = false;
                scForm.Panel2Collapsed = false;
                scForm.Panel2.Controls.Add(fOrder);
                // The splitter distance before locking is saved so the test can check that
                // unlocking restores it exactly.
                int iDistance = scForm.SplitterDistance;
                Event("100000000000001", "lockform");
                Assert.True(Ui.WaitFor(() => scForm.IsSplitterFixed));
                // The splitter moves to the container height minus 10, so a 600-pixel container
                // gets a distance of 590, and the order form is taken out of Panel2.
                Assert.Equal(scForm.Height - 10, scForm.SplitterDistance);
                Assert.Empty(scForm.Panel2.Controls);
                // Panel2 is repainted and the message loop is pumped for 200 ms before the
                // simulated click is sent.
                scForm.Panel2.Refresh();
                Ui.Pump(200);
                // The private click handler is called directly, at the horizontal middle of the
                // 10-pixel strip (y = 5). It must unfix the splitter, restore the saved distance
                // and put back the same order form instance.
                TestEnv.Call(oFrame, "splitContainerForm_Panel2_MouseClick", scForm.Panel2, new MouseEventArgs(MouseButtons.Left, 1, scForm.Panel2.Width / 2, 5, 0));
                Assert.False(scForm.IsSplitterFixed);
                Assert.Equal(iDistance, scForm.SplitterDistance);
                Assert.Same(fOrder, scForm.Panel2.Controls[0]);

                // A server logout clears the login flag and shrinks the tree back to its two
                // pre-login nodes.
                Event("100000000000001", "logout");
                Assert.True(Ui.WaitFor(() => !oFrame.m_bIsLogin && LoginTests.NodeNames(oFrame).Length == 2));
                Ui.Answer(DialogResult.OK);
                oFrame.Close();
            });
        }

        /// <summary>
        /// A trading-day change shows a notice and logs out. Clicking the trade node then opens the
        /// login dialog again. A later relogon event shows the login dialog once more while the
        /// frame stays logged out.
        /// </summary>
        [Fact]
        public void TradingDayChangeNoticesAndLogsOutAndReLogonOpensTheLogin()
        {
            Ui.Run(delegate
            {
                Frame oFrame = LoginTests.StartAndLogin("100000000000001", "111111");
                Event("100000000000001", "daychange");
                Assert.True(Ui.WaitFor(() => !oFrame.m_bIsLogin && LoginTests.NodeNames(oFrame).Length == 2));
                Assert.Contains("交易日变更需重新登录，点击确定后注销！", Ui.Messages);

                // bLogin records that the relogon event really showed a login dialog.
                bool bLogin = false;
                // This handler is registered before the click that opens the dialog, and it uses
                // the same code as StartAndLogin in the Test environment.
                Ui.When<LoginForm>(f => LoginTests.Submit(f, "100000000000001", "111111", "1234"));
                LoginTests.ClickNode(oFrame, "timebargin");
                // The frame's private Logon flag must be back to false once this second login has
                // finished.
                Assert.True(Ui.WaitFor(() => oFrame.m_bIsLogin && LoginTests.MainForm(oFrame) != null && !TestEnv.Get<bool>(oFrame, "Logon")), Ui.Dump());
                // This handler closes the dialog without signing in, which is why the frame is
                // still logged out afterwards.
                Ui.When<LoginForm>(f => { bLogin = true; f.Close(); });
                Event("100000000000001", "relogon");
                Assert.True(Ui.WaitFor(() => bLogin), Ui.Dump());
                Assert.False(oFrame.m_bIsLogin);
                Ui.Answer(DialogResult.OK);
                oFrame.Close();
            });
        }

        /// <summary>
        /// A member account whose tree includes AgencyTrade opens phone trading for a customer,
        /// then tries to leave. Cancel on the confirmation keeps the customer session and the
        /// selection. OK logs the customer off while the member stays logged in.
        /// </summary>
        [Fact]
        public void MemberTradesForACustomerAndLeavingAsksToLogTheCustomerOff()
        {
            Ui.Run(delegate
            {
                Frame oFrame = LoginTests.StartAndLogin("100000000000002", "222222");
                Assert.Contains("AgencyTrade", LoginTests.NodeNames(oFrame));
                TreeView tvTree = TestEnv.Get<TreeView>(oFrame, "treeView");
                SplitContainer scForm = TestEnv.Get<SplitContainer>(oFrame, "splitContainerForm");
                // The network-settings dialog opened from inside the login box is confirmed with
                // its OK button.
                Ui.When<SetNetWorkNew>(f => TestEnv.Get<Button>(f, "b_ok").PerformClick());
                Ui.When<LoginForm>(f =>
                {
                    // 在电话交易的登录框里改网络设置；验证码应答为空时机构照样登录
                    TestEnv.Get<Button>(f, "btSetNetWork").PerformClick();
                    // The field is private, so reflection needs both NonPublic and Instance;
                    // without them GetField returns null and the SetValue call fails with a null
                    // reference.
                    typeof(LoginForm).GetField("m_oVeriRespVO", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, null);
                    LoginTests.Submit(f, "100000000000001", "111111", "");
                });
                LoginTests.ClickNode(oFrame, "AgencyTrade");
                // Success requires the agency flag, an enabled tree, and a phone-trading form in
                // Panel1 whose title label carries the customer name from the server data.
                Assert.True(Ui.WaitFor(() => oFrame.m_bIsAgencyLogin && tvTree.Enabled && scForm.Panel1.Controls.OfType<Form>().Any(f => f.Text == "电话交易" && f.Controls["lbTitle"].Text.Contains("张三"))), Ui.Dump());
                // No message box may appear anywhere on this login path.
                Assert.Empty(Ui.Messages);

                // With Cancel queued, changing the selection in code is enough to raise the leave
                // question; refusing it puts the selection back on AgencyTrade and keeps the
                // customer logged in.
                Ui.Answer(DialogResult.Cancel);
                tvTree.SelectedNode = tvTree.Nodes["message"];
                Assert.Equal("您确定要离开电话交易并注销当前客户吗？", Ui.Messages.Last());
                Assert.Equal("AgencyTrade", tvTree.SelectedNode.Name);
                Assert.True(oFrame.m_bIsAgencyLogin);

                // With OK queued, the customer is logged off but the member's own session,
                // m_bIsLogin, remains.
                Ui.Answer(DialogResult.OK);
                tvTree.SelectedNode = tvTree.Nodes["message"];
                Assert.True(Ui.WaitFor(() => !oFrame.m_bIsAgencyLogin && tvTree.Enabled), Ui.Dump());
                Assert.True(oFrame.m_bIsLogin);
                Ui.Answer(DialogResult.OK);
                oFrame.Close();
            });
        }

        /// <summary>
        /// A member with agent competence gets only web, AgencyTrade, logout and chgPwd. The trade
        /// form is never attached. Arrow keys and the sysmessage, lock and unlock events are still
        /// handled without raising any message box.
        /// </summary>
        [Fact]
        public void MemberWithAgentCompetenceTakesServerEventsAndArrowKeysWithoutTradeOrMessageNodes()
        {
            Ui.Run(delegate
            {
                // This test does its own login instead of using StartAndLogin, because
                // StartAndLogin waits for the trade main form, which this account never gets.
                TestEnv.Reset("Test");
                Ui.When<LoginForm>(f => LoginTests.Submit(f, "100000000000006", "666666", "1234"));
                Frame oFrame = new Frame(new string[0]);
                oFrame.Show();
                TreeView tvTree = TestEnv.Get<TreeView>(oFrame, "treeView");
                Control.ControlCollection aPanel1 = TestEnv.Get<SplitContainer>(oFrame, "splitContainerForm").Panel1.Controls;
                // 交易界面载入后没有挂上，Panel1 只有隐藏的进度条
                Assert.True(Ui.WaitFor(() => oFrame.m_bIsLogin && aPanel1.Count == 1 && aPanel1[0].Name == "ProgressCtrl" && !aPanel1[0].Visible && !TestEnv.Get<bool>(oFrame, "Logon") && tvTree.Enabled), Ui.Dump());
                Assert.Equal(new[] { "web", "AgencyTrade", "logout", "chgPwd" }, LoginTests.NodeNames(oFrame));
                // ProcessCmdKey takes the Message by ref, so the arguments go in an object array.
                // A Down arrow must still be reported as handled here.
                object[] aoArg = { new Message(), Keys.Down };
                Assert.True((bool)TestEnv.Call(oFrame, "ProcessCmdKey", aoArg));

                // This tree has no message node, yet sysmessage must not raise a message box; this
                // is checked by the Assert.Empty further down.
                Event("100000000000006", "sysmessage");
                Event("100000000000006", "lock");
                Assert.True(Ui.WaitFor(() => !tvTree.Enabled), Ui.Dump());
                Event("100000000000006", "unlock");
                Assert.True(Ui.WaitFor(() => tvTree.Enabled), Ui.Dump());
                Assert.Empty(Ui.Messages);
                Ui.Answer(DialogResult.OK);
                oFrame.Close();
            });
        }

        /// <summary>
        /// A member opens phone trading for a customer that still has its initial password.
        /// Cancelling the forced change shows the reminder and then the log-off notice. Changing
        /// the password logs the customer in and writes the new value to the server's account data.
        /// </summary>
        [Fact]
        public void CustomerWithAnInitialPasswordMustChangeItsOwnPasswordOrIsLoggedOff()
        {
            Ui.Run(delegate
            {
                Frame oFrame = LoginTests.StartAndLogin("100000000000002", "222222");
                // The phone-trading login box is submitted with an empty code, as in the previous
                // test.
                Ui.When<LoginForm>(f => LoginTests.Submit(f, "100000000000004", "444444", ""));
                Ui.When<ChangePW>(f => TestEnv.Get<Button>(f, "m_btCancel").PerformClick());
                LoginTests.ClickNode(oFrame, "AgencyTrade");
                Assert.True(Ui.WaitFor(() => Ui.Messages.Contains("对不起您没有修改密码，系统注销")), Ui.Dump());
                Assert.Contains("您还未修改原始密码，为了您的交易安全，请及时修改！", Ui.Messages);
                Assert.False(oFrame.m_bIsAgencyLogin);

                Ui.When<LoginForm>(f => LoginTests.Submit(f, "100000000000004", "444444", ""));
                Ui.When<ChangePW>(f =>
                {
                    TestEnv.Get<TextBox>(f, "m_tbOld").Text = "444444";
                    TestEnv.Get<TextBox>(f, "m_tbNew").Text = "444999";
                    TestEnv.Get<TextBox>(f, "m_tbConfirm").Text = "444999";
                    TestEnv.Get<Button>(f, "m_btOk").PerformClick();
                });
                LoginTests.ClickNode(oFrame, "AgencyTrade");
                Assert.True(Ui.WaitFor(() => oFrame.m_bIsAgencyLogin), Ui.Dump());
                Assert.Contains("密码修改成功！", Ui.Messages);
                string szError;
                // The server's private XML store is read directly to confirm the stored password
                // really changed.
                XmlElement xeCustomer = TestEnv.Get<XmlDocument>(TestEnv.Server, "m_xmlData").SelectSingleNode("//Account[@Id='100000000000004']") as XmlElement;
                Assert.Equal("444999", xeCustomer.GetAttribute("Password"));
                // The member account must still log on with its own password after the customer's
                // change.
                Assert.NotNull(TradeLibrary.GetInstance().Request("logon", new Dictionary<string, string> { { "user_id", "100000000000002" }, { "password", "222222" } }, out szError));
                // 其他测试仍以原始密码登录
                xeCustomer.SetAttribute("Password", "444444");
                // ChgPwd is restored to 1 together with the password, so the account is back in
                // the state it started in.
                xeCustomer.SetAttribute("ChgPwd", "1");
                Ui.Answer(DialogResult.OK);
                oFrame.Close();
            });
        }
    }
}
