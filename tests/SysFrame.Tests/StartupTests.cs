/*
 * Covers the startup services: the update check and download, the emergency proclamation popup,
 * client statistics reports and per-protocol request counting. WithServerList writes a local
 * update list, a server update list and one update file, runs the test body, then restores both
 * lists at 2.0.1 and removes the copied doc folder. Frame tests follow dialogs through Ui.Messages
 * and Ui.Answer. AutoUpdate runs in a separate AppDomain, and the private static IsUnderFolder is
 * reached through reflection. The statistics tests assert on what the test server prints to
 * TestEnv.ServerOutput or on the saved statistics XML.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using AppUpdate;
using DIYForm;
using HttpTrade.Zenvovel.MEBS;
using Xunit;

namespace SysFrame.Tests
{
    /// <summary>
    /// 启动时的服务：程序更新、紧急公告、客户端统计、协议统计
    /// </summary>
    public class StartupTests
    {
        /// <summary>
        /// This is the server copy of the update list, which WithServerList rewrites and then
        /// restores.
        /// </summary>
        private static readonly string s_szServerList = Path.Combine(TestEnv.Dir, "update", "UpdateList.xml");

        /// <summary>
        /// 在服务器替身的更新列表与文件就位后运行，结束时恢复本地与服务器的列表、删除更新来的文件
        /// </summary>
        private static void WithServerList(string version, bool force, Action body)
        {
            // 本地与服务器的列表都从发布时的 2.0.1 开始
            string szServer = "<AutoUpdater><Application><Version>2.0.1</Version><ForceUpdate>False</ForceUpdate></Application><Files /></AutoUpdater>";
            string szLocal = "<AutoUpdater><Application><Version>2.0.1</Version></Application></AutoUpdater>";
            File.WriteAllText(Path.Combine(TestEnv.Dir, "UpdateList.xml"), szLocal);
            Directory.CreateDirectory(Path.Combine(TestEnv.Dir, "update", "doc"));
            File.WriteAllText(Path.Combine(TestEnv.Dir, "update", "doc", "Readme.txt"), "新版说明");
            // The list names Readme.txt under doc and Evil.txt with a Path two levels up. Tests
            // assert that the second file never appears outside the program folder. force is
            // written as True or False.
            File.WriteAllText(s_szServerList, "<AutoUpdater><Application><Version>" + version + "</Version><ForceUpdate>" + force + "</ForceUpdate></Application><Files>" +
                "<File Name=\"Readme.txt\" Path=\"doc\" /><File Name=\"Evil.txt\" Path=\"../..\" /></Files></AutoUpdater>");
            try
            {
                body();
            }
            finally
            {
                // These steps sit in finally, so a failed assertion still leaves version 2.0.1 on
                // both sides for the next test.
                File.WriteAllText(s_szServerList, szServer);
                File.WriteAllText(Path.Combine(TestEnv.Dir, "UpdateList.xml"), szLocal);
                // Only the doc folder in the program folder is removed; the one under update
                // stays.
                if (Directory.Exists(Path.Combine(TestEnv.Dir, "doc")))
                {
                    Directory.Delete(Path.Combine(TestEnv.Dir, "doc"), true);
                }
            }
        }

        [Fact]
        public void ForcedUpdateReplacesTheFilesAndClosesWithoutAsking()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset();
                WithServerList("2.0.9", true, delegate
                {
                    Frame oFrame = new Frame(new string[0]);
                    oFrame.Show();
                    // A forced update asks nothing. The frame closes by itself, Readme.txt is
                    // copied, the local list takes 2.0.9, and nothing is written two levels up.
                    Assert.True(Ui.WaitFor(() => oFrame.IsDisposed), Ui.Dump());
                    Assert.Empty(Ui.Messages);
                    Assert.Equal("新版说明", File.ReadAllText(Path.Combine(TestEnv.Dir, "doc", "Readme.txt")));
                    Assert.Contains("2.0.9", File.ReadAllText(Path.Combine(TestEnv.Dir, "UpdateList.xml")));
                    Assert.False(File.Exists(Path.Combine(TestEnv.Dir, "..", "..", "Evil.txt")));
                });
            });
        }

        [Fact]
        public void OptionalUpdateAsksAndCancelGoesOnToTheLogin()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset();
                WithServerList("2.1", false, delegate
                {
                    bool bLogin = false;
                    // The handler and the Cancel answer are set before the frame opens, because
                    // the update prompt and the login form both appear while it starts. After
                    // Cancel nothing may be downloaded.
                    Ui.When<LoginForm>(f => { bLogin = true; f.Close(); });
                    Ui.Answer(DialogResult.Cancel);
                    Frame oFrame = new Frame(new string[0]);
                    oFrame.Show();
                    Assert.True(Ui.WaitFor(() => bLogin), Ui.Dump());
                    Assert.Equal("检查到新的更新，是否更新程序！", Ui.Messages[0]);
                    Assert.False(Directory.Exists(Path.Combine(TestEnv.Dir, "doc")));
                    Ui.Answer(DialogResult.OK);
                    oFrame.Close();
                });
            });
        }

        [Fact]
        public void UpdateCheckComparesVersionsAndReportsErrors()
        {
            TestEnv.Reset();
            WithServerList("2.0.1", true, delegate
            {
                string szInfo = string.Empty;
                CheckForUpdate oCheck = new CheckForUpdate("UpdateList.xml", "UpdateListConfig.xml");
                // With equal versions 2.0.1 and force on, StartCheck still returns 0, and
                // m_bIsForceUpdate is set from the list.
                Assert.Equal(0, oCheck.StartCheck(ref szInfo));
                Assert.True(oCheck.m_bIsForceUpdate);
                oCheck.DeleteTempFile();
            });
            WithServerList("1.9.9", false, delegate
            {
                string szInfo = string.Empty;
                // A lower server version, 1.9.9, also gives 0.
                Assert.Equal(0, new CheckForUpdate("UpdateList.xml", "UpdateListConfig.xml").StartCheck(ref szInfo));
            });
            // A uniquely named temp config points at a URL the check cannot reach. StartCheck must
            // return -1 and put the connection message into the ref string.
            string szConfig = Path.Combine(Path.GetTempPath(), "UpdateListConfig-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(szConfig, "<UpdateConfig><Url>http://127.0.0.1:18097/update</Url></UpdateConfig>");
            string szError = string.Empty;
            Assert.Equal(-1, new CheckForUpdate("UpdateList.xml", szConfig).StartCheck(ref szError));
            Assert.Equal("无法连接更新服务器，请稍后再试！", szError);
            File.Delete(szConfig);
        }

        [Fact]
        public void AutoUpdateFetchesNewerFilesOnlyInsideTheProgramFolder()
        {
            TestEnv.Reset();
            string szServer = Path.Combine(TestEnv.Dir, "update", "AutoUpdateList.xml");
            string szShipped = File.ReadAllText(szServer);
            // The local list has Readme.txt at version 1.0 under Config, and the server list gains
            // Evil.txt two levels up. The server's Readme must be copied, and Evil.txt must be
            // recorded in the local list but not written.
            File.WriteAllText("AutoUpdateList.xml", "<AutoUpdate><Url>http://127.0.0.1:18080/update</Url><Files><File Name=\"Readme.txt\" Ver=\"1.0\" Path=\"Config\" /></Files></AutoUpdate>");
            File.WriteAllText(szServer, szShipped.Replace("</Files>", "<File Name=\"Evil.txt\" Ver=\"1.0\" Path=\"../..\" /></Files>"));
            // 与程序一样以带分隔符结尾的程序目录运行（测试宿主的 BaseDirectory 不带）
            AppDomainSetup oSetup = new AppDomainSetup { ApplicationBase = TestEnv.Dir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar };
            // The separate domain runs AutoUpdate with that base directory, and finally unloads it
            // even if StartCheck throws.
            AppDomain oDomain = AppDomain.CreateDomain("AutoUpdate", null, oSetup);
            try
            {
                oDomain.DoCallBack(() => new AutoUpdate().StartCheck());
                Assert.Equal(File.ReadAllText(Path.Combine("update", "Config", "Readme.txt")), File.ReadAllText(Path.Combine("Config", "Readme.txt")));
                Assert.Contains("Evil.txt", File.ReadAllText("AutoUpdateList.xml"));
                Assert.False(File.Exists(Path.Combine(TestEnv.Dir, "..", "..", "Evil.txt")));
            }
            finally
            {
                AppDomain.Unload(oDomain);
                // Puts the shipped server list back and removes the local list and the copied
                // file.
                File.WriteAllText(szServer, szShipped);
                File.Delete("AutoUpdateList.xml");
                File.Delete(Path.Combine("Config", "Readme.txt"));
            }
        }

        [Fact]
        public void IsUnderFolderAcceptsOnlyPathsBelowTheFolder()
        {
            // The lambda invokes the private static method and unboxes its bool result.
            Func<string, string, bool> fnUnder = (folder, candidate) => (bool)typeof(AutoUpdate).GetMethod("IsUnderFolder", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { folder, candidate });
            string szDir = Path.Combine(Path.GetTempPath(), "app");
            // These cases are accepted: a nested file, and a folder given with a trailing
            // separator. These are rejected: climbing out with .., a sibling sharing the prefix
            // (app2), the folder itself, and a path with a null character.
            Assert.True(fnUnder(szDir, Path.Combine(szDir, "doc", "a.txt")));
            Assert.True(fnUnder(szDir + Path.DirectorySeparatorChar, Path.Combine(szDir, "a.txt")));
            Assert.False(fnUnder(szDir, Path.Combine(szDir, "..", "a.txt")));
            Assert.False(fnUnder(szDir, szDir + "2" + Path.DirectorySeparatorChar + "a.txt"));
            Assert.False(fnUnder(szDir, szDir));
            Assert.False(fnUnder(szDir, "a\0b"));
        }

        private static void SetProclamation(string text)
        {
            using (WebClient oClient = new WebClient())
            {
                // Sets the text that the proclamation endpoint returns. The text is escaped into
                // the query, so Chinese text and the empty string arrive intact.
                oClient.DownloadString("http://127.0.0.1:18080/admin/proclamation?text=" + Uri.EscapeDataString(text));
            }
        }

        [Fact]
        public void ProclamationShowsOnlyNewNonEmptyText()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset();
                // The GUID suffix makes the text differ from any earlier run.
                string szText = "测试公告" + Guid.NewGuid().ToString("N");
                SetProclamation(szText);
                // 之前的测试只释放了主窗体，其公告窗可能未经关闭就被释放
                typeof(EmergencyProclamationForm).GetProperty("s_bShowEmergencyProclamation").SetValue(null, false);
                // With false as the second argument, no form may appear even though text is set.
                new EmergencyProclamationForm("http://127.0.0.1:18080/proclamation", false).Instance();
                Ui.Pump(500);
                Assert.Null(Ui.Find<EmergencyProclamationForm>());

                // With true the form opens and shows the text in its first control. The static
                // flag is true while the form is open and false after Close.
                new EmergencyProclamationForm("http://127.0.0.1:18080/proclamation", true).Instance();
                Assert.True(Ui.WaitFor(() => Ui.Find<EmergencyProclamationForm>() != null && Ui.Find<EmergencyProclamationForm>().Visible), Ui.Dump() + EmergencyProclamationForm.s_bShowEmergencyProclamation);
                EmergencyProclamationForm fShown = Ui.Find<EmergencyProclamationForm>();
                Assert.Equal(szText, fShown.Controls[0].Text);
                Assert.True(EmergencyProclamationForm.s_bShowEmergencyProclamation);
                fShown.Close();
                Assert.False(EmergencyProclamationForm.s_bShowEmergencyProclamation);

                // The same text again must open nothing, and so must empty text.
                new EmergencyProclamationForm("http://127.0.0.1:18080/proclamation", true).Instance();
                SetProclamation("");
                new EmergencyProclamationForm("http://127.0.0.1:18080/proclamation", true).Instance();
                Ui.Pump(500);
                Assert.Null(Ui.Find<EmergencyProclamationForm>());

                // Changed text must show again.
                SetProclamation(szText + "变更");
                new EmergencyProclamationForm("http://127.0.0.1:18080/proclamation", true).Instance();
                Assert.True(Ui.WaitFor(() => Ui.Find<EmergencyProclamationForm>() != null && Ui.Find<EmergencyProclamationForm>().Visible));
                Ui.Find<EmergencyProclamationForm>().Close();
            });
        }

        [Fact]
        public void ClientReportsAreSentToTheStatisticServer()
        {
            TestEnv.Reset();
            // The ticks are set before any report is built. The logon report must carry them as
            // time_id.
            Global.Plugins.SysLogonInfo.DateTimeTicks = DateTime.Now.Ticks.ToString();
            ToolsLibrary.GlobalInfo.g_oSelServiceEnvrionment.Trade_FullUrl = "http://127.0.0.1:18081/tradeweb/";
            string szTicks = Global.Plugins.SysLogonInfo.DateTimeTicks;
            // From the asserted attributes, the arguments are the URL, a send flag, user_id,
            // clientversion, environment, serverversion and identity. The instance built with
            // false must send nothing for account 100000000000009.
            ClientUpdate oReport = new ClientUpdate("http://127.0.0.1:18080/clientupdate", true, "100000000000001", "2.0.1", "实盘环境", "3.0", "0");
            oReport.Instance("logon");
            oReport.InstanceClientInfo();
            oReport.InstanceAutoLink();
            new ClientUpdate("http://127.0.0.1:18080/clientupdate", true, "100000000000001", "2.0.1", "实盘环境", "3.0", "0").Instance("logout");
            new ClientUpdate("http://127.0.0.1:18080/clientupdate", false, "100000000000009", "2.0.1", "实盘环境", "3.0", "0").Instance("logon");
            // The & in setuppath must reach the server escaped as &amp;.
            oReport.AsySendData(new EClientInfo { user_id = "100000000000001", macadress = "00:16:3E:00:00:01", setuppath = "/opt/金&银/" });
            Func<string, bool> fnSent = s => TestEnv.ServerOutput.ToString().Contains(s);
            // The sends finish asynchronously, so the test waits until all four report kinds
            // appear.
            Assert.True(Ui.WaitFor(() => fnSent("function=\"updateVersion\"") && fnSent("function=\"logout\"") && fnSent("function=\"set_chooselink\"") && fnSent("ClientEnvironBL")));
            Assert.True(fnSent("time_id=\"" + szTicks + "\" user_id=\"100000000000001\" clientversion=\"2.0.1\" environment=\"实盘环境\" serverversion=\"3.0\" identity=\"0\""));
            Assert.True(fnSent("address=\"http://127.0.0.1:18081/tradeweb/\""));
            Assert.True(Ui.WaitFor(() => fnSent("setuppath=\"/opt/金&amp;银/\"")));
            Assert.False(fnSent("100000000000009"));
        }

        [Fact]
        public void ProtocolStatisticCountsRequestsOnlyWhenEnabled()
        {
            TestEnv.Reset();
            // Deleting the file restarts counting. One request is made with counting off and two
            // with it on, then the file is saved to read a baseline.
            File.Delete(StorageController.StatisticFile);
            HTTPCommunicate.IsTradeProtocolStatisticContainer = false;
            new BizComm.SerialCommunication().GetVersion("http://127.0.0.1:18081/tradeweb/");
            HTTPCommunicate.IsTradeProtocolStatisticContainer = true;
            new BizComm.SerialCommunication().GetVersion("http://127.0.0.1:18081/tradeweb/");
            new BizComm.SerialCommunication().GetVersion("http://127.0.0.1:18081/tradeweb/");
            StorageController.SaveFile();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(StorageController.StatisticFile);
            int iBefore = int.Parse(((XmlElement)xmlDoc.SelectSingleNode("TradeProtocolStatistic/Function[@name='get_version']")).GetAttribute("count"));
            // One counted request and one uncounted request must raise count by exactly one over
            // the baseline.
            new BizComm.SerialCommunication().GetVersion("http://127.0.0.1:18081/tradeweb/");
            HTTPCommunicate.IsTradeProtocolStatisticContainer = false;
            new BizComm.SerialCommunication().GetVersion("http://127.0.0.1:18081/tradeweb/");
            StorageController.SaveFile();
            xmlDoc.Load(StorageController.StatisticFile);
            Assert.Equal(iBefore + 1, int.Parse(((XmlElement)xmlDoc.SelectSingleNode("TradeProtocolStatistic/Function[@name='get_version']")).GetAttribute("count")));
        }
    }
}
