/*
 * Starts the main Frame without logging in and checks window behaviour: what is shown after start,
 * collapsing the tree, tray restore and exit, two window messages, and arrow keys forwarded to a
 * quote form. StartFrame resets the environment, closes the login dialog that opens automatically,
 * and waits for an enabled tree with two nodes. CloseFrame answers OK to the close confirmation
 * and waits for disposal. Private handlers are invoked by name through TestEnv.Call, so renaming
 * them in Frame breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using PluginInterface;
using Xunit;

namespace SysFrame.Tests
{
    /// <summary>
    /// 主窗体的启动与窗口操作
    /// </summary>
    public class FrameTests
    {
        /// <summary>
        /// Public wrapper so other test classes, such as
        /// LoginTests.TreeGrowsByIdentityAndCompetence, can get a started frame.
        /// </summary>
        public Frame Start()
        {
            return StartFrame();
        }

        private static Frame StartFrame()
        {
            TestEnv.Reset();
            // 启动后自动点击交易节点，登录框出现即关闭
            Ui.When<LoginForm>(f => f.Close());
            Frame oFrame = new Frame(new string[0]);
            oFrame.Show();
            TreeView tvTree = TestEnv.Get<TreeView>(oFrame, "treeView");
            // The failure text lists the enabled flag, the node count and any shown messages, so a
            // stuck start can be told apart from a missing node.
            Assert.True(Ui.WaitFor(() => tvTree.Enabled && tvTree.Nodes.Count == 2), "tree " + tvTree.Enabled + " " + tvTree.Nodes.Count + " " + string.Join("|", Ui.Messages));
            return oFrame;
        }

        private static void CloseFrame(Frame frame)
        {
            Ui.Answer(DialogResult.OK);
            frame.Close();
            // Waits up to 3000 ms for disposal; the result is not asserted, so a slow close does
            // not fail the test.
            Ui.WaitFor(() => frame.IsDisposed, 3000);
        }

        /// <summary>
        /// Checks the configured title and version, that the window icon is the same object as the
        /// plugin host's SystemIcon, the web and trade nodes, the tray icon and its tooltip, and
        /// that Resize fires.
        /// </summary>
        [Fact]
        public void StartShowsConfiguredWindowTreeAndTrayThenOpensLogin()
        {
            Ui.Run(delegate
            {
                bool bLoginShown = false;
                Ui.When<LoginForm>(f => { bLoginShown = true; f.Close(); });
                Frame oFrame = StartFrame();
                Assert.True(Ui.WaitFor(() => bLoginShown), string.Join("|", Ui.Messages));
                Assert.Equal("贵金属交易系统交易软件", oFrame.Text);
                Assert.Equal("2.0.1", ToolsLibrary.GlobalInfo.g_szSystemVersion);
                Assert.Same(oFrame.Icon, Global.Plugins.SystemIcon);
                TreeView tvTree = TestEnv.Get<TreeView>(oFrame, "treeView");
                Assert.Equal("web", tvTree.Nodes[0].Name);
                Assert.Equal("timebargin", tvTree.Nodes[1].Name);
                Assert.Equal("交易", tvTree.Nodes[1].Text);
                // The trade node's Tag holds a List<IPlugin> whose first entry is the Trade
                // plugin.
                Assert.Equal("Trade", ((List<IPlugin>)tvTree.Nodes[1].Tag)[0].Name);
                NotifyIcon niTray = TestEnv.Get<NotifyIcon>(oFrame, "notifyIconSysFrame");
                Assert.True(niTray.Visible);
                Assert.Equal(oFrame.Text, niTray.Text);
                bool bResized = false;
                oFrame.Resize += delegate { bResized = true; };
                // Changing Width raises Resize synchronously, so the flag can be checked right
                // after the assignment.
                oFrame.Width += 40;
                Assert.True(bResized);
                CloseFrame(oFrame);
            });
        }

        /// <summary>
        /// Clicking lbMinTreeView toggles Panel1 of splitContainer1 and swaps the label image.
        /// Alt+D collapses the tree and caps MaximumSize at the primary screen's working area.
        /// Alt+X expands it with the window in Normal state. Alt+Z toggles it.
        /// </summary>
        [Fact]
        public void CollapseLabelAndAltKeysToggleTheTree()
        {
            Ui.Run(delegate
            {
                Frame oFrame = StartFrame();
                SplitContainer scTree = TestEnv.Get<SplitContainer>(oFrame, "splitContainer1");
                Label lbCollapse = TestEnv.Get<Label>(oFrame, "lbMinTreeView");
                // The original image is kept so the test can check that collapsing switches the
                // label to a different one.
                System.Drawing.Image imgLeft = lbCollapse.Image;
                TestEnv.Call(oFrame, "lbMinTreeView_Click", lbCollapse, EventArgs.Empty);
                Assert.True(scTree.Panel1Collapsed);
                Assert.NotSame(imgLeft, lbCollapse.Image);
                TestEnv.Call(oFrame, "lbMinTreeView_Click", lbCollapse, EventArgs.Empty);
                Assert.False(scTree.Panel1Collapsed);

                TestEnv.Call(oFrame, "Frame_KeyDown", oFrame, new KeyEventArgs(Keys.Alt | Keys.D));
                Assert.True(scTree.Panel1Collapsed);
                Assert.Equal(Screen.PrimaryScreen.WorkingArea.Size, oFrame.MaximumSize);
                TestEnv.Call(oFrame, "Frame_KeyDown", oFrame, new KeyEventArgs(Keys.Alt | Keys.X));
                Assert.False(scTree.Panel1Collapsed);
                Assert.Equal(FormWindowState.Normal, oFrame.WindowState);
                TestEnv.Call(oFrame, "Frame_KeyDown", oFrame, new KeyEventArgs(Keys.Alt | Keys.Z));
                Assert.True(scTree.Panel1Collapsed);
                // Alt+Z is pressed a second time to show that it toggles rather than only
                // collapsing.
                TestEnv.Call(oFrame, "Frame_KeyDown", oFrame, new KeyEventArgs(Keys.Alt | Keys.Z));
                Assert.False(scTree.Panel1Collapsed);
                CloseFrame(oFrame);
            });
        }

        /// <summary>
        /// Tray Open and a tray double-click both restore a minimized window. Exit asks first. On
        /// OK it closes all plugins, writes the statistics file and leaves one saved setting in
        /// Config/SetNetWork.xml.
        /// </summary>
        [Fact]
        public void TrayOpenRestoresAndExitAsksThenClosesPluginsAndPrunesCustomSettings()
        {
            Ui.Run(delegate
            {
                Frame oFrame = StartFrame();
                oFrame.WindowState = FormWindowState.Minimized;
                TestEnv.Get<ToolStripMenuItem>(oFrame, "OPenToolStripMenuItem").PerformClick();
                Assert.Equal(FormWindowState.Normal, oFrame.WindowState);
                oFrame.WindowState = FormWindowState.Minimized;
                TestEnv.Call(oFrame, "notifyIconSysFrame_MouseDoubleClick", oFrame, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                Assert.Equal(FormWindowState.Normal, oFrame.WindowState);

                // Two custom values are set before exit, but only CurEnvironmentKey is expected to
                // remain in the saved file.
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurEnvironmentKey", "Test");
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "RunMode", "1");
                ToolStripMenuItem miExit = TestEnv.Get<ToolStripMenuItem>(oFrame, "ExitToolStripMenuItem");
                // Cancel on the exit confirmation must leave the frame open and its plugins
                // loaded.
                Ui.Answer(DialogResult.Cancel);
                miExit.PerformClick();
                Assert.Equal("确定要退出程序吗？", Ui.Messages[Ui.Messages.Count - 1]);
                Assert.False(oFrame.IsDisposed);
                Assert.NotEmpty(Global.Plugins.AvailablePlugins);

                // The statistics file is deleted first, so its presence afterwards proves that the
                // exit path wrote it.
                File.Delete(HttpTrade.Zenvovel.MEBS.StorageController.StatisticFile);
                Ui.Answer(DialogResult.OK);
                miExit.PerformClick();
                Assert.True(Ui.WaitFor(() => oFrame.IsDisposed, 5000));
                Assert.True(File.Exists(HttpTrade.Zenvovel.MEBS.StorageController.StatisticFile));
                Assert.Empty(Global.Plugins.AvailablePlugins);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("Config/SetNetWork.xml");
                Assert.Equal(1, xmlDoc.SelectNodes("CONFIG/COMPONENT/*").Count);
                Assert.Equal("Test", xmlDoc.SelectSingleNode("CONFIG/COMPONENT/CurEnvironmentKey").InnerText);
            });
        }

        /// <summary>
        /// A WM_COPYDATA message (0x004A) carrying an account id is handled with a zero result.
        /// Message 1125 closes the frame without showing any message box.
        /// </summary>
        [Fact]
        public void Message1125ClosesWithoutAskingAndCopyDataAnswersTraderQuery()
        {
            Ui.Run(delegate
            {
                Frame oFrame = StartFrame();
                util.CopyDataStruct cds = new util.CopyDataStruct();
                cds.str = "100000000000001";
                // AllocHGlobal memory is not garbage-collected, so it is freed explicitly right
                // after the synchronous call that reads it.
                IntPtr pData = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
                Marshal.StructureToPtr(cds, pData, false);
                // DefWndProc takes the Message by ref; reflection writes the updated Message back
                // into aoArg[0], which is where Result is read.
                object[] aoArg = { Message.Create(oFrame.Handle, 0x004A, IntPtr.Zero, pData) };
                TestEnv.Call(oFrame, "DefWndProc", aoArg);
                Marshal.FreeHGlobal(pData);
                Assert.Equal(IntPtr.Zero, ((Message)aoArg[0]).Result);

                // The message count is taken beforehand so the test can prove no prompt was shown
                // while closing.
                int iMessages = Ui.Messages.Count;
                TestEnv.Call(oFrame, "DefWndProc", new object[] { Message.Create(oFrame.Handle, 1125, IntPtr.Zero, IntPtr.Zero) });
                Assert.True(Ui.WaitFor(() => oFrame.IsDisposed, 5000));
                Assert.Equal(iMessages, Ui.Messages.Count);
            });
        }

        /// <summary>
        /// 行情窗体：方向键交给它的 KDown
        /// </summary>
        public class HQClientForm : Form
        {
            /// <summary>
            /// Holds the key code of the last KDown call, so the test can see what the frame
            /// forwarded.
            /// </summary>
            public Keys LastKey;

            public void KDown(KeyEventArgs e)
            {
                LastKey = e.KeyCode;
            }
        }

        /// <summary>
        /// A form of the class above is shown and focused in Panel1. ProcessCmdKey must report Up
        /// as handled and pass it to that form's KDown.
        /// </summary>
        [Fact]
        public void ArrowKeysGoToTheFocusedQuoteForm()
        {
            Ui.Run(delegate
            {
                Frame oFrame = StartFrame();
                HQClientForm fQuote = new HQClientForm();
                fQuote.TopLevel = false;
                SplitContainer scForm = TestEnv.Get<SplitContainer>(oFrame, "splitContainerForm");
                scForm.Panel1.Controls.Add(fQuote);
                fQuote.Show();
                fQuote.Focus();
                // Pumping messages for 200 ms lets the focus change take effect before the key is
                // processed.
                Ui.Pump(200);
                Message msg = new Message();
                object[] aoArg = { msg, Keys.Up };
                Assert.True((bool)TestEnv.Call(oFrame, "ProcessCmdKey", aoArg));
                Assert.Equal(Keys.Up, fQuote.LastKey);
                CloseFrame(oFrame);
            });
        }
    }
}
