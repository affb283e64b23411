/*
 * Exercises the network settings form, the speed-test dialog and automatic link selection against
 * the servers that TestEnv.Reset sets up. Private grid handlers are driven through TestEnv.Call
 * with hand-built event arguments instead of real mouse input, and Cell reads each result back by
 * row index and column name. Saved choices are checked in the Systems configuration section and in
 * TradeLibrary.CurrentUrl. Tests that change shared globals, such as MultiServerSource or the
 * global proxy, put them back before ending.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using HttpTrade.Zenvovel.MEBS.Lib;
using Xunit;

namespace SysFrame.Tests
{
    /// <summary>
    /// 网络设置与自动选择链路
    /// </summary>
    public class NetworkTests
    {
        /// <summary>
        /// Returns the raw cell value: text for text columns, a bool for the select column, and
        /// DBNull where nothing was written.
        /// </summary>
        private static object Cell(DataGridView grid, int row, string column)
        {
            return grid.Rows[row].Cells[column].Value;
        }

        [Fact]
        public void NetworkSettingsTestSpeedChooseOneRowAndSave()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset();
                SetNetWorkNew fNet = new SetNetWorkNew("Real");
                fNet.Show();
                DataGridView dgServers = TestEnv.Get<DataGridView>(fNet, "dv_testspeed");
                Assert.Equal(3, dgServers.Rows.Count);
                // In this grid the IPAddress column holds the enabled state. The third server is
                // not enabled, and row 0 starts selected.
                Assert.Equal(new[] { "启用", "启用", "不启用" }, Enumerable.Range(0, 3).Select(i => (string)Cell(dgServers, i, "IPAddress")).ToArray());
                Assert.Equal(true, Cell(dgServers, 0, "select"));

                TestEnv.Get<Button>(fNet, "b_test").PerformClick();
                // The indicator is checked right after the click, before any wait. The test runs
                // in the background and the button comes back when it ends.
                Assert.True(TestEnv.Get<Control>(fNet, "loadingCircle1").Visible);
                Assert.True(Ui.WaitFor(() => TestEnv.Get<Button>(fNet, "b_test").Enabled));
                string[] aszLabel = { "快", "中", "慢", "很慢" };
                // Only the two enabled rows get a time ending in ms and one of the four speed
                // labels. The disabled row keeps DBNull.
                for (int i = 0; i < 2; i++)
                {
                    Assert.EndsWith("ms", (string)Cell(dgServers, i, "SpeedInfo"));
                    Assert.Contains((string)Cell(dgServers, i, "NetSpeed"), aszLabel);
                }
                Assert.Equal(DBNull.Value, Cell(dgServers, 2, "SpeedInfo"));
                // 探测出错（缺少服务器来源）时测速同样结束，按钮恢复
                ServerSource oSource = TradeLibrary.GetInstance().MultiServerSource[1];
                // Without source 1 the probe fails. The button and the indicator must still
                // recover, and the source is put back afterwards so the later steps can use it.
                TradeLibrary.GetInstance().MultiServerSource.Remove(1);
                TestEnv.Get<Button>(fNet, "b_test").PerformClick();
                Assert.True(Ui.WaitFor(() => TestEnv.Get<Button>(fNet, "b_test").Enabled && !TestEnv.Get<Control>(fNet, "loadingCircle1").Visible));
                TradeLibrary.GetInstance().MultiServerSource[1] = oSource;

                // The arguments are column 0 and row 2, the disabled server, so row 0 stays
                // selected. Mouse-down on row 1 then moves the single selection there.
                TestEnv.Call(fNet, "dv_testspeed_CellMouseDown", dgServers, new DataGridViewCellMouseEventArgs(0, 2, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                Assert.Equal(true, Cell(dgServers, 0, "select"));
                TestEnv.Call(fNet, "dv_testspeed_CellMouseDown", dgServers, new DataGridViewCellMouseEventArgs(0, 1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                Assert.Equal(new object[] { false, true, false }, Enumerable.Range(0, 3).Select(i => Cell(dgServers, i, "select")).ToArray());

                // Run mode index 1 is saved as "1". The selected row 1 is saved as "Real:1" under
                // each of the five server-number keys.
                TestEnv.Get<ComboBox>(fNet, "cbRunMode").SelectedIndex = 1;
                TestEnv.Get<Button>(fNet, "b_ok").PerformClick();
                Assert.Equal(DialogResult.OK, fNet.DialogResult);
                Hashtable htConfig = Global.Plugins.ConfigurationInfo.getSection("Systems");
                Assert.Equal("1", htConfig["RunMode"]);
                foreach (string szKey in new[] { "CurTelComServerNo", "CurTelComServerNoMessage", "CurTelComServerNoReport", "CurTelComServerNoMoney", "CurTelComServerNoAE" })
                {
                    Assert.Equal("Real:1", htConfig[szKey]);
                }
                Global.Plugins.AvailablePlugins.Find("Trade").Instance.Initialize();
                // After Initialize the current URL must point to row 1's server, port 18082.
                Assert.Equal("http://127.0.0.1:18082/tradeweb/", TradeLibrary.GetInstance().CurrentUrl);
            });
        }

        [Fact]
        public void ProxyDialogWritesProxyIniThatBecomesTheProxy()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset();
                SetNetWorkNew fNet = new SetNetWorkNew("Real");
                fNet.Show();
                // The handler is registered before the click that opens the proxy dialog. It ticks
                // the first checkbox, fills the address and port in control order, and then
                // accepts.
                Ui.When<ToolsLibrary.SetProxyServer>(f =>
                {
                    f.Controls.OfType<CheckBox>().First().Checked = true;
                    TextBox[] atbValue = f.Controls.OfType<TextBox>().ToArray();
                    atbValue[0].Text = "127.0.0.1";
                    atbValue[1].Text = "18099";
                    f.AcceptButton.PerformClick();
                });
                TestEnv.Get<Button>(fNet, "button1").PerformClick();
                // The dialog's values must be written to Proxy.ini and must also become the global
                // WebProxy. Clearing it afterwards keeps the proxy out of later tests.
                Assert.Contains("Address=127.0.0.1", File.ReadAllText("Proxy.ini"));
                WebProxy oProxy = Assert.IsType<WebProxy>(ToolsLibrary.GlobalInfo.g_oWebProxy);
                Assert.Equal(new Uri("http://127.0.0.1:18099/"), oProxy.Address);
                ToolsLibrary.GlobalInfo.g_oWebProxy = null;
            });
        }

        [Fact]
        public void TestSpeedFormPingsTheServersAndSavesTheChosenOne()
        {
            Ui.Run(delegate
            {
                TestEnv.Reset();
                TestSpeedForm fSpeed = new TestSpeedForm();
                fSpeed.Link = 1;
                fSpeed.Show();
                DataGridView dgServers = TestEnv.Get<DataGridView>(fSpeed, "TestSpeedGridView");
                // Pinging starts on Show, and a hidden loading indicator marks its end.
                Assert.True(Ui.WaitFor(() => !TestEnv.Get<Control>(fSpeed, "loadingCircle1").Visible), Ui.Dump());
                Assert.Equal(new[] { "服务器一", "服务器二", "服务器三", "服务器四" }, Enumerable.Range(0, 4).Select(i => (string)Cell(dgServers, i, "ServerName")).ToArray());
                // Row 0 has no address and no status, so only rows 1 to 3 get pinged. Row 1 is
                // rated 快 and preselected.
                Assert.Equal(new[] { "", "127.0.0.1", "127.0.0.1", "127.0.0.1" }, Enumerable.Range(0, 4).Select(i => (string)Cell(dgServers, i, "IPAddress")).ToArray());
                Assert.Equal(new[] { "", "成功", "成功", "成功" }, Enumerable.Range(0, 4).Select(i => (string)Cell(dgServers, i, "TestSt")).ToArray());
                Assert.EndsWith("ms", (string)Cell(dgServers, 1, "NetSpeed"));
                Assert.Equal("快", Cell(dgServers, 1, "SpeedInfo"));
                Assert.Equal(true, Cell(dgServers, 1, "select"));

                // 不应答的服务器
                TestEnv.Call(fSpeed, "InvokeTestSpeed", new returnParameter { ID = 2, IsSuccess = false });
                Assert.Equal("无响应", Cell(dgServers, 2, "NetSpeed"));
                Assert.Equal("失败", Cell(dgServers, 2, "TestSt"));

                // The arguments are column 1 and row 3, which leaves only row 3 selected. OK then
                // saves CurServer "0" and CurTelComServerNo "2".
                TestEnv.Call(fSpeed, "TestSpeedGridView_CellClick", dgServers, new DataGridViewCellEventArgs(1, 3));
                Assert.Equal(new object[] { false, false, false, true }, Enumerable.Range(0, 4).Select(i => Cell(dgServers, i, "select")).ToArray());
                TestEnv.Get<Button>(fSpeed, "btOK").PerformClick();
                Hashtable htConfig = Global.Plugins.ConfigurationInfo.getSection("Systems");
                Assert.Equal("0", htConfig["CurServer"]);
                Assert.Equal("2", htConfig["CurTelComServerNo"]);

                // 对话框关闭后才结束的 ping 不再等待窗口句柄，并放行 Loading
                returnParameter oLate = new returnParameter { ID = 1, IsSuccess = true };
                // A ping that ends after the dialog closed must return within three seconds and
                // signal the result's semaphore. WaitOne(0) succeeds only if it is already
                // signalled.
                Assert.True(System.Threading.Tasks.Task.Run(() => TestEnv.Call(fSpeed, "TestSpeedFun", oLate)).Wait(3000));
                Assert.True(oLate.Semaphores.WaitOne(0));
            });
        }

        [Fact]
        public void AutoLinkChoosesTheFastestAnsweringServer()
        {
            TestEnv.Reset();
            XmlDocument xmlServers = new XmlDocument();
            xmlServers.LoadXml("<Root><Real><ConfigInfo><AllTelecomServer>" +
                "<Server Name=\"停机\"><IPAddress>127.0.0.1</IPAddress><Port>18098</Port><SafePort>18099</SafePort></Server>" +
                "<Server Name=\"二\"><IPAddress>127.0.0.1</IPAddress><Port>18082</Port><SafePort>18083</SafePort></Server>" +
                "</AllTelecomServer></ConfigInfo></Real></Root>");
            // The first entry is expected to give no answer. The chosen index must therefore be 1,
            // and the URL must use that server's SafePort 18083 rather than its Port 18082.
            TradeLibrary.GetInstance().LoadServers(xmlServers, "Real", RunMode.normal, 0);
            // BeginTest must finish before it returns, because the asserts follow it directly.
            new AutoTestLinks().BeginTest();
            Assert.Equal(1, ToolsLibrary.GlobalInfo.g_iTradeSelServerIndex);
            Assert.Equal("http://127.0.0.1:18083/tradeweb/", TradeLibrary.GetInstance().CurrentUrl);
        }
    }
}
