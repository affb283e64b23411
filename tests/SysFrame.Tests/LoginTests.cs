/*
 * Holds the login helpers that the other test classes call, plus tests of the login dialog and of
 * the tree built after login. The helpers reach the frame's and dialog's private controls by name
 * and leave the waiting to callers, except StartAndLogin, which waits until a login has fully
 * finished. Input checks answer during the click, while server replies arrive later, so tests poll
 * for them. The tests cover logout, returning to the trade view, password changes, error handling,
 * both captcha protocols, remembered accounts, and the node sets for each identity and competence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PluginInterface;
using Xunit;

namespace SysFrame.Tests
{
    /// <summary>
    /// 登录、切换环境、注销与修改密码
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// 在登录框中输入并点击登录（验证码就绪后）
        /// </summary>
        public static void Submit(LoginForm form, string user, string password, string code)
        {
            // If no captcha image appears, the test fails here with the dump in its message
            // instead of at a later, less specific wait.
            Assert.True(Ui.WaitFor(() => TestEnv.Get<PictureBox>(form, "pbVerifyCode").Image != null), "captcha " + Ui.Dump());
            TestEnv.Get<TextBox>(form, "username").Text = user;
            TestEnv.Get<TextBox>(form, "password").Text = password;
            TestEnv.Get<TextBox>(form, "tbVerifyCode").Text = code;
            // Empty-field checks show their prompt during this click, but server results come
            // later, which is why callers poll with Ui.WaitFor after Submit.
            TestEnv.Get<Button>(form, "buttonLogin").PerformClick();
        }

        /// <summary>
        /// 启动主窗体，在自动弹出的登录框中以模拟环境（旧协议，本地验证码）登录
        /// </summary>
        public static Frame StartAndLogin(string user, string password)
        {
            // "Test" selects the simulated environment; a plain Reset gives the Real environment
            // on the Version20 protocol, as the captcha test shows.
            TestEnv.Reset("Test");
            Ui.When<LoginForm>(f => Submit(f, user, password, "1234"));
            Frame oFrame = new Frame(new string[0]);
            oFrame.Show();
            // Login counts as finished only when the flag is set, the trade form is attached and
            // the private Logon flag is false again.
            Assert.True(Ui.WaitFor(() => oFrame.m_bIsLogin && MainForm(oFrame) != null && !TestEnv.Get<bool>(oFrame, "Logon")), Ui.Dump());
            return oFrame;
        }

        public static Form MainForm(Frame frame)
        {
            // Returns null when no form named TMainForm is in Panel1; tests use this to see that
            // another node's form has replaced it.
            return TestEnv.Get<SplitContainer>(frame, "splitContainerForm").Panel1.Controls.OfType<Form>().FirstOrDefault(f => f.Name == "TMainForm");
        }

        public static string[] NodeNames(Frame frame)
        {
            return TestEnv.Get<TreeView>(frame, "treeView").Nodes.Cast<TreeNode>().Select(n => n.Name).ToArray();
        }

        public static void ClickNode(Frame frame, string name)
        {
            TreeView tvTree = TestEnv.Get<TreeView>(frame, "treeView");
            // Calls the private click handler with a single left click; Nodes[name] returns null
            // when no node has that key.
            TestEnv.Call(frame, "treeView_NodeMouseClick", tvTree, new TreeNodeMouseClickEventArgs(tvTree.Nodes[name], MouseButtons.Left, 1, 0, 0));
        }

        /// <summary>
        /// A full-competence trader gets ten nodes and sees its name on the trade form. Logout asks
        /// to log off all systems, returns to the two pre-login nodes and empties TraderID.
        /// </summary>
        [Fact]
        public void LoginGrowsTheTreeLoadsTheTradeFormAndLogoutReturnsToTheFirstTree()
        {
            Ui.Run(delegate
            {
                Frame oFrame = StartAndLogin("100000000000001", "111111");
                Assert.Equal(new[] { "web", "timebargin", "settle", "message", "report", "bank", "logout", "chgPwd", "chgTelManage", "chgTelForget" }, NodeNames(oFrame));
                Assert.Equal("0", Global.Plugins.IdentityType);
                Assert.Contains("张三", MainForm(oFrame).Controls["lbTitle"].Text);
                Assert.False(TestEnv.Get<Control>(oFrame, "ProgressCtrl").Visible);

                Ui.Answer(DialogResult.OK);
                ClickNode(oFrame, "logout");
                Assert.True(Ui.WaitFor(() => !oFrame.m_bIsLogin && NodeNames(oFrame).Length == 2));
                Assert.Contains("您确定要注销所有系统吗？", Ui.Messages);
                Assert.Equal(new[] { "web", "timebargin" }, NodeNames(oFrame));
                Assert.Equal(string.Empty, Global.Plugins.SysLogonInfo.TraderID);
                Ui.Answer(DialogResult.OK);
                oFrame.Close();
            });
        }

        /// <summary>
        /// After the settle node replaces the trade form, clicking the trade node must show it
        /// again with the trader's name and two data rows.
        /// </summary>
        [Fact]
        public void TradeNodeShowsTheTradersDataAgainAfterAnotherNode()
        {
            Ui.Run(delegate
            {
                Frame oFrame = StartAndLogin("100000000000001", "111111");
                TreeView tvTree = TestEnv.Get<TreeView>(oFrame, "treeView");
                ClickNode(oFrame, "settle");
                Assert.True(Ui.WaitFor(() => MainForm(oFrame) == null && tvTree.Enabled), Ui.Dump());
                ClickNode(oFrame, "timebargin");
                Assert.True(Ui.WaitFor(() => MainForm(oFrame) != null && tvTree.Enabled), Ui.Dump());
                Assert.Contains("张三", MainForm(oFrame).Controls["lbTitle"].Text);
                Assert.Equal(2, ((DataGridView)MainForm(oFrame).Controls["dgData"]).Rows.Count);
                Ui.Answer(DialogResult.OK);
                oFrame.Close();
            });
        }

        /// <summary>
        /// After the change, logging on with the old password is refused with the server's error
        /// text and the new password is accepted; Request returns null on failure and puts the
        /// reason in szError.
        /// </summary>
        [Fact]
        public void ChangePasswordNodeChangesItOnTheServer()
        {
            Ui.Run(delegate
            {
                Frame oFrame = StartAndLogin("100000000000003", "333333");
                // This account gets the same six nodes as the identity-2 case in
                // TreeGrowsByIdentityAndCompetence.
                Assert.Equal(new[] { "web", "timebargin", "settle", "message", "logout", "chgPwd" }, NodeNames(oFrame));
                Ui.When<ChangePW>(f =>
                {
                    TestEnv.Get<TextBox>(f, "m_tbOld").Text = "333333";
                    TestEnv.Get<TextBox>(f, "m_tbNew").Text = "333999";
                    TestEnv.Get<TextBox>(f, "m_tbConfirm").Text = "333999";
                    TestEnv.Get<Button>(f, "m_btOk").PerformClick();
                });
                ClickNode(oFrame, "chgPwd");
                Assert.Contains("密码修改成功！", Ui.Messages);
                string szError;
                Assert.Null(HttpTrade.Zenvovel.MEBS.Lib.TradeLibrary.GetInstance().Request("logon", new Dictionary<string, string> { { "user_id", "100000000000003" }, { "password", "333333" } }, out szError));
                Assert.Equal("登录失败！交易密码输入有误！", szError);
                Assert.NotNull(HttpTrade.Zenvovel.MEBS.Lib.TradeLibrary.GetInstance().Request("logon", new Dictionary<string, string> { { "user_id", "100000000000003" }, { "password", "333999" } }, out szError));
                Ui.Answer(DialogResult.OK);
                oFrame.Close();
            });
        }

        /// <summary>
        /// Shown modally for a must-change account, the dialog opens a ChangePW with no control
        /// box. Cancelling it makes ShowDialog return No, shows the reminder and then the log-off
        /// notice, and clears the session id.
        /// </summary>
        [Fact]
        public void AccountThatMustChangeItsPasswordIsLoggedOffWhenItRefuses()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset("Test");
                IPlugin oTrade = Global.Plugins.AvailablePlugins.Find("Trade").Instance;
                LoginForm fLogin = new LoginForm(oTrade, oTrade);
                bool bAsked = false;
                Ui.When<LoginForm>(f => Submit(f, "100000000000004", "444444", "1234"));
                // bAsked is true only if the password dialog has no ControlBox, so the title bar
                // offers no way to close it.
                Ui.When<ChangePW>(f => { bAsked = !f.ControlBox; TestEnv.Get<Button>(f, "m_btCancel").PerformClick(); });
                Assert.Equal(DialogResult.No, fLogin.ShowDialog());
                Assert.True(bAsked);
                Assert.Equal(new[] { "您还未修改原始密码，为了您的交易安全，请及时修改！", "对不起您没有修改密码，系统注销" }, Ui.Messages.ToArray());
                Assert.Equal(string.Empty, ToolsLibrary.GlobalInfo.g_szSessionID);
            });
        }

        /// <summary>
        /// Empty account, password and code get their own prompts, in that order, during the click,
        /// with the button left enabled. A wrong password clears password and code and loads a new
        /// captcha. An unknown account clears account and code. DialogResult stays None throughout.
        /// </summary>
        [Fact]
        public void InputChecksAndServerFailuresShowTheirMessagesAndClearTheNamedField()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset("Test");
                IPlugin oTrade = Global.Plugins.AvailablePlugins.Find("Trade").Instance;
                LoginForm fLogin = new LoginForm(oTrade, oTrade);
                fLogin.Show();
                Button btLogin = TestEnv.Get<Button>(fLogin, "buttonLogin");
                TextBox tbUser = TestEnv.Get<TextBox>(fLogin, "username");
                TextBox tbPassword = TestEnv.Get<TextBox>(fLogin, "password");
                TextBox tbCode = TestEnv.Get<TextBox>(fLogin, "tbVerifyCode");
                PictureBox pbCode = TestEnv.Get<PictureBox>(fLogin, "pbVerifyCode");

                Submit(fLogin, "", "111111", "1234");
                Submit(fLogin, "100000000000001", "", "1234");
                Submit(fLogin, "100000000000001", "111111", "");
                Assert.Equal(new[] { "请输入交易账号！", "请输入密码！", "请输入验证码！" }, Ui.Messages.ToArray());
                Assert.True(btLogin.Enabled);

                System.Drawing.Image imgBefore = pbCode.Image;
                Submit(fLogin, "100000000000001", "999999", "1234");
                // A count of four means the server's reply has been shown after the three input
                // prompts.
                Assert.True(Ui.WaitFor(() => Ui.Messages.Count == 4 && btLogin.Enabled), Ui.Dump());
                Assert.Equal("登录失败！交易密码输入有误！", Ui.Messages[3]);
                Assert.Equal(new[] { "100000000000001", "", "" }, new[] { tbUser.Text, tbPassword.Text, tbCode.Text });
                Assert.NotSame(imgBefore, pbCode.Image);

                Submit(fLogin, "100000000000999", "111111", "1234");
                Assert.True(Ui.WaitFor(() => Ui.Messages.Count == 5 && btLogin.Enabled));
                Assert.Equal("登录失败！交易代码不存在！", Ui.Messages[4]);
                Assert.Equal(new[] { "", "111111", "" }, new[] { tbUser.Text, tbPassword.Text, tbCode.Text });
                Assert.Equal(DialogResult.None, fLogin.DialogResult);
            });
        }

        /// <summary>
        /// The default environment uses Version20 with a server captcha that carries a VALID_UUID,
        /// and a wrong code is refused and a new image loaded. Choosing index 1 switches to the old
        /// protocol with an 84×28 image, saves Test as the environment and moves the trade library
        /// to a URL containing :18091/.
        /// </summary>
        [Fact]
        public void NewProtocolShowsTheServerCaptchaAndChecksItOldDrawsDigitsAndSwitchingSavesTheEnvironment()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset();
                IPlugin oTrade = Global.Plugins.AvailablePlugins.Find("Trade").Instance;
                LoginForm fLogin = new LoginForm(oTrade, oTrade);
                fLogin.Show();
                PictureBox pbCode = TestEnv.Get<PictureBox>(fLogin, "pbVerifyCode");
                Assert.True(Ui.WaitFor(() => pbCode.Image != null));
                Assert.Equal(ToolsLibrary.emServerProtocolVersion.Version20, ToolsLibrary.GlobalInfo.g_oServerVersion.enumVersion);
                Assert.False(string.IsNullOrEmpty(TestEnv.Get<TradeInterface.Zenvovel.DataVO.VerificationCodeResponseVO>(fLogin, "m_oVeriRespVO").VALID_UUID));
                System.Drawing.Image imgFirst = pbCode.Image;
                Submit(fLogin, "100000000000001", "111111", "x");
                // The != test compares references, so any newly assigned image satisfies it.
                Assert.True(Ui.WaitFor(() => Ui.Messages.Count == 1 && pbCode.Image != null && pbCode.Image != imgFirst), Ui.Dump());
                Assert.Equal("登录失败！验证码输入有误！", Ui.Messages[0]);

                ComboBox cbEnvironment = TestEnv.Get<ComboBox>(fLogin, "cbEnvrionment");
                cbEnvironment.SelectedIndex = 1;
                Assert.True(Ui.WaitFor(() => ToolsLibrary.GlobalInfo.g_oServerVersion.enumVersion == ToolsLibrary.emServerProtocolVersion.Old && pbCode.Image != null), Ui.Dump() + ToolsLibrary.GlobalInfo.g_oServerVersion.enumVersion);
                Assert.Equal(new System.Drawing.Size(84, 28), pbCode.Image.Size);
                Assert.Equal("Test", Global.Plugins.ConfigurationInfo.getSection("Systems")["CurEnvironmentKey"]);
                Assert.Contains(":18091/", HttpTrade.Zenvovel.MEBS.Lib.TradeLibrary.GetInstance().CurrentUrl);
            });
        }

        [Fact]
        public void RememberedAndHiddenAccountIsReadBackByTheNextDialog()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset();
                IPlugin oTrade = Global.Plugins.AvailablePlugins.Find("Trade").Instance;
                LoginForm fFirst = new LoginForm(oTrade, oTrade);
                fFirst.Show();
                TestEnv.Get<TextBox>(fFirst, "username").Text = "100000000000001";
                TestEnv.Get<CheckBox>(fFirst, "userProtect").Checked = true;
                // Only the first 15 characters of encode's output are pinned by this assertion.
                Assert.Equal("=:86420.,*(&$\"!", fFirst.encode("100000000000001").Substring(0, 15));
                fFirst.Dispose();

                LoginForm fSecond = new LoginForm(oTrade, oTrade);
                fSecond.Show();
                // The second dialog reads back the account remembered by the first and masks it
                // with '#', because protect was checked.
                Assert.Equal("100000000000001", TestEnv.Get<TextBox>(fSecond, "username").Text);
                Assert.Equal('#', TestEnv.Get<TextBox>(fSecond, "username").PasswordChar);
                CheckBox cbMemory = TestEnv.Get<CheckBox>(fSecond, "userMemory");
                cbMemory.Checked = false;
                // Setting Checked in code does not raise Click, so userMemory_Click is called
                // directly to apply the unchecking.
                TestEnv.Call(fSecond, "userMemory_Click", cbMemory, EventArgs.Empty);
                fSecond.Dispose();

                LoginForm fThird = new LoginForm(oTrade, oTrade);
                fThird.Show();
                Assert.Equal(string.Empty, TestEnv.Get<TextBox>(fThird, "username").Text);
                Assert.False(TestEnv.Get<CheckBox>(fThird, "userMemory").Checked);
                // The AgencyTrade dialog, built with the (plugin, true) constructor, must not show
                // a remembered account.
                LoginForm fAgency = new LoginForm(Global.Plugins.AvailablePlugins.Find("AgencyTrade").Instance, true);
                fAgency.Show();
                Assert.Equal(string.Empty, TestEnv.Get<TextBox>(fAgency, "username").Text);
            });
        }

        /// <summary>
        /// Rebuilds the tree for each pair of identity type and member competence and compares the
        /// exact node list. For example, identity 1 with AgentCompetence drops timebargin and
        /// message and leaves four nodes.
        /// </summary>
        [Fact]
        public void TreeGrowsByIdentityAndCompetence()
        {
            Ui.Run(delegate
            {
                Frame oFrame = new FrameTests().Start();
                TreeView tvTree = TestEnv.Get<TreeView>(oFrame, "treeView");
                var aCase = new[]
                {
                    Tuple.Create("0", ToolsLibrary.enMemberCompetence.FullCompetence, "web,timebargin,settle,message,report,bank,logout,chgPwd,chgTelManage,chgTelForget"),
                    Tuple.Create("1", ToolsLibrary.enMemberCompetence.TradeCompetence, "web,timebargin,message,AgencyTrade,logout,chgPwd"),
                    Tuple.Create("1", ToolsLibrary.enMemberCompetence.AgentCompetence, "web,AgencyTrade,logout,chgPwd"),
                    Tuple.Create("2", ToolsLibrary.enMemberCompetence.FullCompetence, "web,timebargin,settle,message,logout,chgPwd"),
                };
                foreach (var oCase in aCase)
                {
                    // Each case first restores the loading placeholder and reloads nodes.xml, so
                    // the three Add calls start from the two pre-login nodes and not from the
                    // previous case's tree.
                    tvTree.Nodes.Clear();
                    tvTree.Nodes.Add(new TreeNode("正在载入.."));
                    new util.ThreadStartAddNodes(tvTree.Nodes, "Config\\nodes.xml").LoadNode();
                    // Both IdentityType and the Trade plugin's config for that identity are set
                    // before the tree is built.
                    Global.Plugins.IdentityType = oCase.Item1;
                    ((List<IPlugin>)Frame.TradeTreeNode.Tag)[0].LoadPluginConfigInfo(oCase.Item1);
                    ToolsLibrary.GlobalInfo.g_enMemberCompetence = oCase.Item2;
                    // AddNodes, AddAgencyNode and AddNodeChild are called in this order; the
                    // expected lists place AgencyTrade after message and before logout.
                    TestEnv.Call(oFrame, "AddNodes");
                    TestEnv.Call(oFrame, "AddAgencyNode");
                    TestEnv.Call(oFrame, "AddNodeChild");
                    Assert.Equal(oCase.Item3, string.Join(",", NodeNames(oFrame)));
                }
                // g_enMemberCompetence is static, so it is put back to full competence so that
                // later tests in the same process are not affected.
                ToolsLibrary.GlobalInfo.g_enMemberCompetence = ToolsLibrary.enMemberCompetence.FullCompetence;
                Ui.Answer(DialogResult.OK);
                oFrame.Close();
            });
        }
    }
}
