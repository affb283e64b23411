/*
 * Lets the user pick a run mode and one trade server from a grid, time a request to each enabled
 * server, change the proxy, and save the choices. On load, the run-mode combo, the speed
 * thresholds and the grid are filled from the "Systems" config section and from TradeLibrary's
 * server list. The speed test runs Test on a background thread, which fills LinkTime and then
 * marshals InvokeTestSpeed onto the UI thread to show the results and re-enable the controls. OK
 * writes the run mode and the selected server ID, prefixed with the environment key, into five
 * config entries, and can also write the auto-link flag to an XML file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ToolsLibrary;
using System.Threading;
using HttpTrade.Zenvovel.MEBS.Lib;

using System.Collections;
using System.Net;

using System.Resources;
using BizComm;
using System.Xml;
using System.Net.Sockets;

namespace SysFrame
{
    public class SetNetWorkNew : Form
    {

        #region 变量
        /// <summary>
        /// Shared library instance whose MultiServerForTest list fills the grid and whose
        /// MultiServerSource entries supply the URLs that Test calls.
        /// </summary>
        TradeLibrary oTradeLibrary = TradeLibrary.GetInstance();


        /// <summary>
        /// 用于记录选择的各个地址的连接时间
        /// </summary>
        private Dictionary<int, TimeSpan> LinkTime = new Dictionary<int, TimeSpan>();

        /// <summary>
        /// Backing table for dv_testspeed. Its column names are the keys that every cell lookup in
        /// this form uses.
        /// </summary>
        System.Data.DataTable m_TradeLinks = new System.Data.DataTable();

        /// <summary>
        /// SpeedRange entries in the order they appear in the config string. That order decides
        /// which label a measured time gets.
        /// </summary>
        ArrayList m_aSpeedRangeList = new ArrayList();

        /// <summary>
        /// Holds the Key of the selected run-mode item, which is the enum's numeric value as a
        /// string. It stays empty until the combo's SelectedIndexChanged fires.
        /// </summary>
        string m_RunMode = string.Empty;
        string m_CurEnvironmentKey = string.Empty;//当前环境值

        /// <summary>
        /// Read once when the form is constructed. BindRunMode takes the saved "RunMode" from it.
        /// </summary>
        Hashtable htConfig = Global.Plugins.ConfigurationInfo.getSection("Systems");
        #endregion

        /// <summary>
        /// CurEnvironmentKey becomes the prefix of every server entry that SaveXml writes.
        /// </summary>
        public SetNetWorkNew(string CurEnvironmentKey)
        {
            InitializeComponent();

            m_CurEnvironmentKey = CurEnvironmentKey;
        }


        /// <summary>
        /// Blocks the calling thread, polling every 100 ms, until the window handle exists, because
        /// BeginInvoke on a control needs a handle.
        /// </summary>
        void HandleCreated()
        {
            while (!this.IsHandleCreated)
            {
                Thread.Sleep(100);
            }
        }

        #region 窗体事件
        /// <summary>
        /// The order matters: BindRunMode sets m_RunMode through the combo event, and
        /// InitSpeedRange must fill the thresholds before any test result is shown. When auto-link
        /// is on, the grid is disabled so that no server can be picked by hand.
        /// </summary>
        private void SetNetWorkNew_Load(object sender, EventArgs e)
        {
            this.Icon = (Icon)GlobalInfo.g_oMELNOTORResourceManager.GetObject("Setup.ico");
            BindRunMode();
            InitSpeedRange();
            BindDgv();
            if (GlobalInfo.g_IsShowAutoLink)
            {
                checkBox1.Visible = true;
                checkBox1.Checked = GlobalInfo.g_AutoLink;
                dv_testspeed.Enabled = !GlobalInfo.g_AutoLink;
            }
        }
        #endregion

        /// <summary>
        /// 绑定运行环境
        /// </summary>
        void BindRunMode()
        {
            try
            {
                cbRunMode.Items.Clear();
                // ToString("d") gives the enum's underlying number as text, so each item's Key is
                // numeric and its Value is the label shown in the list.
                EnvCBListItem item = new EnvCBListItem(RunMode.normal.ToString("d"), "普通模式");
                EnvCBListItem item2 = new EnvCBListItem(RunMode.compatible.ToString("d"), "兼容模式");
                cbRunMode.Items.Add(item);
                cbRunMode.Items.Add(item2);
                // Matched case-insensitively against each Key. If nothing matches, no index is
                // selected and m_RunMode stays empty.
                string rm = htConfig["RunMode"].ToString();
                for (int i = 0; i < cbRunMode.Items.Count; i++)
                {
                    EnvCBListItem oEnvCBListItem = (EnvCBListItem)cbRunMode.Items[i];
                    if (oEnvCBListItem.Key.ToLower().CompareTo(rm.ToLower()) == 0)
                    {
                        // Setting the index raises cbRunMode_SelectedIndexChanged, which copies
                        // the Key into m_RunMode.
                        cbRunMode.SelectedIndex = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }
        }

        void InitTradeTable()
        {
            try
            {


                // "select" is added first, so it becomes grid column 0. SetTestSpeedColText relies
                // on this when it sets the width through Columns[0].
                m_TradeLinks.Columns.Add("select", typeof(bool));
                m_TradeLinks.Columns.Add("ID", typeof(int));
                m_TradeLinks.Columns.Add("ServerName", typeof(string));
                m_TradeLinks.Columns.Add("IPAddress", typeof(string));
                m_TradeLinks.Columns.Add("NetSpeed", typeof(string));
                m_TradeLinks.Columns.Add("time", typeof(int));
                m_TradeLinks.Columns.Add("SpeedInfo", typeof(string));
                m_TradeLinks.Columns.Add("Isenable", typeof(string));

                // Binding makes the grid generate one column per table column, with the same
                // names. The column formatting below needs those columns to exist.
                this.dv_testspeed.DataSource = m_TradeLinks;
                SetTestSpeedColText();



            }
            catch (Exception Exc)
            {
                Logger.wirte(Exc);
            }
        }

        /// <summary>
        /// 测试速度列表设置
        /// </summary>
        void SetTestSpeedColText()
        {
            try
            {
                DataGridViewCellStyle style = this.dv_testspeed.Columns["select"].DefaultCellStyle;
                style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.dv_testspeed.Columns["select"].HeaderText = "";
                // Index 0 is the "select" column, because of the order in which InitTradeTable
                // adds columns.
                this.dv_testspeed.Columns[0].Width = 20;

                style = this.dv_testspeed.Columns["ID"].DefaultCellStyle;
                style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.dv_testspeed.Columns["ID"].Visible = false;

                style = this.dv_testspeed.Columns["ServerName"].DefaultCellStyle;
                style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.dv_testspeed.Columns["ServerName"].HeaderText = "名称";
                this.dv_testspeed.Columns["ServerName"].Width = 110;

                style = this.dv_testspeed.Columns["IPAddress"].DefaultCellStyle;
                style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                // This column holds the enabled or not-enabled text that BindDgv writes, so its
                // header describes the enabled state and not an address.
                this.dv_testspeed.Columns["IPAddress"].HeaderText = "是否启用";
                this.dv_testspeed.Columns["IPAddress"].Width = 80;

                style = this.dv_testspeed.Columns["NetSpeed"].DefaultCellStyle;
                style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.dv_testspeed.Columns["NetSpeed"].HeaderText = "响应";
                this.dv_testspeed.Columns["NetSpeed"].Width = 100;

                style = this.dv_testspeed.Columns["time"].DefaultCellStyle;
                style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.dv_testspeed.Columns["time"].Visible = false;

                style = this.dv_testspeed.Columns["SpeedInfo"].DefaultCellStyle;
                style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.dv_testspeed.Columns["SpeedInfo"].HeaderText = "速度";
                this.dv_testspeed.Columns["SpeedInfo"].Width = 100;

                // Stays hidden but is still read: dv_testspeed_CellMouseDown checks it to refuse
                // selection of disabled servers.
                this.dv_testspeed.Columns["Isenable"].Visible = false; 
            }
            catch (Exception Exc)
            {
                Logger.wirte(Exc);
            }
        }

        /// <summary>
        /// 绑定表格
        /// </summary>
        void BindDgv()
        {
            try
            {
                InitTradeTable();

                System.Data.DataRow aDataRow;

                // Adds one row per test server. NetSpeed, time and SpeedInfo stay empty until a
                // speed test has run.
                foreach (KeyValuePair<int, MultiServerForTest> item in oTradeLibrary.MultiServerForTest)
                {
                    aDataRow = m_TradeLinks.NewRow();
                    aDataRow["ServerName"] = item.Value.ServerName;
                    aDataRow["ID"] = item.Value.ServerIndex;
                    aDataRow["Isenable"] = item.Value.IsEnalbe;
                    // The comparison is case-sensitive: only the exact text "true" is labelled as
                    // enabled, and every other value is labelled as not enabled.
                    if (item.Value.IsEnalbe.ToString() == "true")
                    {
                        aDataRow["IPAddress"] = "启用";
                    }
                    else
                    {
                        aDataRow["IPAddress"] = "不启用";
                    }
                    m_TradeLinks.Rows.Add(aDataRow);
                }
                dv_testspeed.DataSource = m_TradeLinks;

                if (dv_testspeed.RowCount > 0)
                {
                    // Selects the first server by default. The "select" cells of the other rows
                    // keep DBNull until a click sets them.
                    dv_testspeed.Rows[0].Cells["select"].Value = true;
                }
            }
            catch (Exception Exc)
            {
                Logger.wirte(Exc);
            }
        }

        /// <summary>
        /// 网速测试
        /// </summary>
        void Test()
        {
            try
            {
                LinkTime.Clear();
                foreach (KeyValuePair<int, MultiServerForTest> item in oTradeLibrary.MultiServerForTest)
                {
                    // Disabled servers are skipped, so they never get a LinkTime entry and their
                    // speed cells stay blank.
                    if (item.Value.IsEnalbe == "true")
                    {
                        SerialCommunication SC = new SerialCommunication();
                        DateTime Start = System.DateTime.Now;
                        TimeSpan Ts = new TimeSpan();
                        string sUrL = String.Empty;
                        // Compatible mode uses CommunityUrl. Any other m_RunMode, including the
                        // empty value, uses SafeCommunityUrl.
                        if (m_RunMode == RunMode.compatible.ToString("d"))
                            sUrL = oTradeLibrary.MultiServerSource[item.Value.ServerIndex].CommunityUrl;
                        else
                            sUrL = oTradeLibrary.MultiServerSource[item.Value.ServerIndex].SafeCommunityUrl;
                        bool b = SC.GetVersion(sUrL);
                        if (b)
                        {
                            // The elapsed time covers the whole GetVersion call. A failed call
                            // records nothing, so that server's row is left unchanged.
                            Ts = System.DateTime.Now - Start;
                            if (LinkTime.ContainsKey(item.Value.ServerIndex) == false)
                            {
                                LinkTime.Add(item.Value.ServerIndex, Ts);
                            }
                        }
                    }
                }
                // The results must be written on the UI thread, so the worker waits for a handle
                // and then queues InvokeTestSpeed instead of touching the grid itself.
                HandleCreated();
                CallbackTestSpeed callbackTestSpeed = new CallbackTestSpeed(this.InvokeTestSpeed);
                this.BeginInvoke(callbackTestSpeed);
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
                // 测速中途出错时也要恢复按钮和列表
                if (this.IsHandleCreated)
                {
                    // Whatever LinkTime collected before the error is still shown, because
                    // InvokeTestSpeed reads it as it stands.
                    this.BeginInvoke(new CallbackTestSpeed(this.InvokeTestSpeed));
                }
            }
        }

        private delegate void CallbackTestSpeed();

        /// <summary>
        /// 测试网速
        /// </summary>
        void InvokeTestSpeed()
        {
            try
            {
                foreach (DataGridViewRow dr in dv_testspeed.Rows)
                {
                    if (LinkTime.ContainsKey(Convert.ToInt32(dr.Cells["ID"].Value)))
                    {
                        // Milliseconds are truncated to an int before formatting, so 230.9 ms
                        // shows as "230ms".
                        dr.Cells["SpeedInfo"].Value = string.Format("{0}ms", ((int)LinkTime[Convert.ToInt32(dr.Cells["ID"].Value)].TotalMilliseconds).ToString());
                        // The first threshold that is not exceeded wins. For example, with ranges
                        // A:100|B:300|C:1000, a time of 230 ms gets B. A time above every range
                        // leaves NetSpeed unchanged.
                        foreach (SpeedRange oSpeedRange in m_aSpeedRangeList)
                        {
                            if (LinkTime[Convert.ToInt32(dr.Cells["ID"].Value)].TotalMilliseconds <= oSpeedRange.Range)
                            {
                                dr.Cells["NetSpeed"].Value = oSpeedRange.Info;
                                break;
                            }
                        }
                    }
                }
                // Ends the busy state that b_test_Click started: the spinner is hidden and the
                // buttons are enabled again.
                SetControlEnable(false);
            }
            catch (Exception Exc)
            {
                Logger.wirte(Exc);
            }
        }
        /// <summary>
        /// One threshold parsed from the config: Info is the label and Range is the upper bound in
        /// milliseconds.
        /// </summary>
        private class SpeedRange
        {
            public string Info;

            public int Range;


        }
        /// <summary>
        /// true means busy: the spinner is shown and the buttons are disabled. The grid is only
        /// touched when auto-link is unchecked, because a checked box keeps the grid disabled no
        /// matter what.
        /// </summary>
        void SetControlEnable(bool flag)
        {
            this.loadingCircle1.Visible = flag;
            this.b_ok.Enabled = !flag;
            this.b_test.Enabled = !flag;
            if (!checkBox1.Checked)
                this.dv_testspeed.Enabled = !flag;
            this.button1.Enabled = !flag;
        }
        void InitSpeedRange()
        {
            Hashtable htConfig = Global.Plugins.ConfigurationInfo.getSection("Systems");
            // Expected format is "label:ms" entries separated by '|'. An entry with no ':' or with
            // a non-integer after it throws, and nothing in this method catches that.
            string speedrange = htConfig["SpeedRange"].ToString();
            string[] strlist = speedrange.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            SpeedRange oSpeedRange;

            foreach (string str in strlist)
            {
                oSpeedRange = new SpeedRange();
                oSpeedRange.Info = str.Split(':')[0];
                oSpeedRange.Range = int.Parse(str.Split(':')[1]);
                m_aSpeedRangeList.Add(oSpeedRange);
            }
        }

        void SaveAutoLink()
        {
            try
            {

                string xmlfile = "Config/SysConfig.xml";
                // The in-memory flag is updated even when the file is missing, so the current
                // session follows the choice anyway.
                GlobalInfo.g_AutoLink = checkBox1.Checked;
                if (File.Exists(xmlfile))
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(xmlfile);
                    // Only this existing node's text is replaced with "True" or "False". The file
                    // is saved only if it already existed.
                    XmlNode oXmlNode = xdoc.SelectSingleNode("CONFIG/IsAutoLink");
                    if (checkBox1.Checked)
                    {
                        oXmlNode.InnerText = "True";
                    }
                    else
                    {
                        oXmlNode.InnerText = "False";
                    }

                    xdoc.Save(xmlfile);
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, "保存是否启用自动选择错误！" + ex.ToString());
            }

        }

        private void b_test_Click(object sender, EventArgs e)
        {
            try
            {
                // Controls are disabled before the worker starts, so that no second test or save
                // can begin while LinkTime is being filled.
                SetControlEnable(true);
                Thread t = new Thread(new ThreadStart(Test));
                t.Name = "LoadUpdateInfo";
                // A background thread does not keep the process alive if the form closes during a
                // test.
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception Exc)
            {
                Logger.wirte(MsgType.Error, Exc.ToString());
                MessageBox.Show(Exc.ToString(), "系统消息");
            }
        }

        private void cbRunMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs both on user changes and when BindRunMode sets the index programmatically,
            // which is how the saved mode reaches m_RunMode.
            EnvCBListItem item = (EnvCBListItem)cbRunMode.Items[cbRunMode.SelectedIndex];
            m_RunMode = item.Key;
        }

        private void dv_testspeed_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // RowIndex -1 is the header row, which is ignored.
                if (e.RowIndex != -1)
                {
                    // Only the exact text "false" blocks selection. The Isenable cell holds the
                    // raw value from IsEnalbe.
                    if (dv_testspeed.Rows[e.RowIndex].Cells["Isenable"].Value.ToString() == "false")
                    {
                        return;
                    }
                    if (e.Button == MouseButtons.Left)
                    {
                        // Works like a radio button: the clicked row is set to true and every
                        // other row to false, so at most one row ends up selected. Right clicks
                        // change nothing.
                        for (int i = 0; i < dv_testspeed.Rows.Count; i++)
                        {
                            if (i != e.RowIndex)
                            {
                                dv_testspeed.Rows[i].Cells["select"].Value = false;
                            }
                            else
                            {
                                dv_testspeed.Rows[i].Cells["select"].Value = true;
                            }
                        }
                    }
                }
            }
            catch (Exception Exc)
            {
                Logger.wirte(Exc);
            }
        }
        /// <summary>
        /// 代理服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                string oldproxy = string.Empty;
                // Proxy.ini is read before and after the dialog, and only a change in its text
                // triggers a rebuild of the global proxy.
                if (File.Exists("Proxy.ini"))
                {
                    StreamReader sw = new StreamReader("Proxy.ini");
                    oldproxy = sw.ReadToEnd();
                    sw.Close();
                }
                SetProxyServer oSetProxyServer = new SetProxyServer();
                oSetProxyServer.Text = "代理设置";
                oSetProxyServer.ShowDialog();
                string proxy = string.Empty;
                if (File.Exists("Proxy.ini"))
                {
                    StreamReader sr = new StreamReader("Proxy.ini");
                    proxy = sr.ReadToEnd();
                    sr.Close();
                }
                if (!oldproxy.Equals(proxy))
                {
                    try
                    {
                        // Uses the configured proxy if GetWebProxy returns one, otherwise falls
                        // back to the system proxy. Any exception here leaves the global proxy
                        // null.
                        GlobalInfo.g_oWebProxy = GlobalInfo.GetWebProxy();
                        if (ToolsLibrary.GlobalInfo.g_oWebProxy == null)
                        {
                            GlobalInfo.g_oWebProxy = WebRequest.GetSystemWebProxy();
                            GlobalInfo.g_oWebProxy.ToString();
                        }
                    }
                    catch
                    {
                        GlobalInfo.g_oWebProxy = null;
                    }
                }
            }
            catch (Exception Exc)
            {
                MessageBox.Show(Exc.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.Error, Exc.Message);
            }
        }

        private void b_c_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            try
            {
                // SaveXml logs its own errors and does not rethrow them, so the dialog still
                // closes with OK even if saving failed.
                SaveXml();
                // The checkbox is visible only when g_IsShowAutoLink was set at load, so the
                // auto-link flag is written only in that case.
                if (checkBox1.Visible)
                    SaveAutoLink();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception Exc)
            {
                MessageBox.Show(Exc.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.Error, Exc.Message);
            }
        }

        void SaveXml()
        {
            try
            {
                EnvCBListItem oRunModeItem = cbRunMode.SelectedItem as EnvCBListItem;
                // This Key is the numeric text of the RunMode enum, the same form that BindRunMode
                // compares against.
                string RunMode = oRunModeItem.Key;
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "RunMode", RunMode);

                string IPIndex = string.Empty;

                DataGridViewRow row;
                foreach (object item in dv_testspeed.Rows)
                {
                    row = item as DataGridViewRow;

                    // DBNull.ToString() gives "", so rows that were never clicked are skipped
                    // before Convert.ToBoolean could fail on them. If several rows were selected,
                    // the last one wins.
                    if (row.Cells["select"].Value.ToString() != null && row.Cells["select"].Value.ToString() != "" && Convert.ToBoolean(row.Cells["select"].Value))
                    {
                        IPIndex = row.Cells["ID"].Value.ToString();
                    }
                }
                // The stored value is "environment:index". For example, environment "A" with ID 3
                // gives "A:3", and no selected row gives "A:". The same value goes into all five
                // server entries.
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurTelComServerNo", string.Format("{0}:{1}", m_CurEnvironmentKey, IPIndex));
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurTelComServerNoMessage", string.Format("{0}:{1}", m_CurEnvironmentKey, IPIndex));
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurTelComServerNoReport", string.Format("{0}:{1}", m_CurEnvironmentKey, IPIndex));
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurTelComServerNoMoney", string.Format("{0}:{1}", m_CurEnvironmentKey, IPIndex));
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurTelComServerNoAE", string.Format("{0}:{1}", m_CurEnvironmentKey, IPIndex));
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // When auto-link is on, the grid is disabled, so the user can't pick a server by hand.
            this.dv_testspeed.Enabled = !checkBox1.Checked;
        }

        #region Windows 窗体设计器生成的代码

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ComboBox cbRunMode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button b_ok;
        private System.Windows.Forms.Button b_c;
        private System.Windows.Forms.Button b_test;
        private System.Windows.Forms.DataGridView dv_testspeed;
        private ToolsLibrary.LoadingCircle loadingCircle1;
        private System.Windows.Forms.Button button1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires each control's event to the handlers above. The loading
        /// spinner and the auto-link checkbox both start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.cbRunMode = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.loadingCircle1 = new ToolsLibrary.LoadingCircle();
            this.dv_testspeed = new System.Windows.Forms.DataGridView();
            this.b_ok = new System.Windows.Forms.Button();
            this.b_c = new System.Windows.Forms.Button();
            this.b_test = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dv_testspeed)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(293, 18);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(120, 16);
            this.checkBox1.TabIndex = 10;
            this.checkBox1.Text = "自动选择最优链路";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Visible = false;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // cbRunMode
            // 
            this.cbRunMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRunMode.FormattingEnabled = true;
            this.cbRunMode.Location = new System.Drawing.Point(73, 16);
            this.cbRunMode.Name = "cbRunMode";
            this.cbRunMode.Size = new System.Drawing.Size(105, 20);
            this.cbRunMode.TabIndex = 9;
            this.cbRunMode.SelectedIndexChanged += new System.EventHandler(this.cbRunMode_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 8;
            this.label1.Text = "运行模式";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cbRunMode);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(425, 46);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.loadingCircle1);
            this.groupBox2.Controls.Add(this.dv_testspeed);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.Location = new System.Drawing.Point(0, 46);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(425, 189);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            // 
            // loadingCircle1
            // 
            this.loadingCircle1.Active = true;
            this.loadingCircle1.Color = System.Drawing.Color.DarkGray;
            this.loadingCircle1.InnerCircleRadius = 5;
            this.loadingCircle1.Location = new System.Drawing.Point(133, 25);
            this.loadingCircle1.Name = "loadingCircle1";
            this.loadingCircle1.NumberSpoke = 12;
            this.loadingCircle1.OuterCircleRadius = 11;
            this.loadingCircle1.RotationSpeed = 100;
            this.loadingCircle1.Size = new System.Drawing.Size(150, 150);
            this.loadingCircle1.SpokeThickness = 2;
            this.loadingCircle1.StylePreset = ToolsLibrary.LoadingCircle.StylePresets.MacOSX;
            this.loadingCircle1.TabIndex = 1;
            this.loadingCircle1.Visible = false;
            // 
            // dv_testspeed
            // 
            this.dv_testspeed.AllowUserToAddRows = false;
            this.dv_testspeed.AllowUserToDeleteRows = false;
            this.dv_testspeed.AllowUserToResizeColumns = false;
            this.dv_testspeed.AllowUserToResizeRows = false;
            this.dv_testspeed.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dv_testspeed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dv_testspeed.Location = new System.Drawing.Point(3, 17);
            this.dv_testspeed.MultiSelect = false;
            this.dv_testspeed.Name = "dv_testspeed";
            this.dv_testspeed.ReadOnly = true;
            this.dv_testspeed.RowHeadersVisible = false;
            this.dv_testspeed.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dv_testspeed.RowTemplate.Height = 23;
            this.dv_testspeed.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dv_testspeed.Size = new System.Drawing.Size(419, 169);
            this.dv_testspeed.TabIndex = 0;
            this.dv_testspeed.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dv_testspeed_CellMouseDown);
            // 
            // b_ok
            // 
            this.b_ok.Location = new System.Drawing.Point(273, 248);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(70, 23);
            this.b_ok.TabIndex = 13;
            this.b_ok.Text = "确定";
            this.b_ok.UseVisualStyleBackColor = true;
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_c
            // 
            this.b_c.Location = new System.Drawing.Point(343, 248);
            this.b_c.Name = "b_c";
            this.b_c.Size = new System.Drawing.Size(70, 23);
            this.b_c.TabIndex = 14;
            this.b_c.Text = "取消";
            this.b_c.UseVisualStyleBackColor = true;
            this.b_c.Click += new System.EventHandler(this.b_c_Click);
            // 
            // b_test
            // 
            this.b_test.Location = new System.Drawing.Point(3, 248);
            this.b_test.Name = "b_test";
            this.b_test.Size = new System.Drawing.Size(70, 23);
            this.b_test.TabIndex = 15;
            this.b_test.Text = "测速";
            this.b_test.UseVisualStyleBackColor = true;
            this.b_test.Click += new System.EventHandler(this.b_test_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(73, 248);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(111, 23);
            this.button1.TabIndex = 16;
            this.button1.Text = "代理服务器设置";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // SetNetWorkNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(425, 276);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.b_test);
            this.Controls.Add(this.b_c);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetNetWorkNew";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "网络设置";
            this.Load += new System.EventHandler(this.SetNetWorkNew_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dv_testspeed)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
    /// <summary>
    /// A combo-box entry: Key is the value that gets stored, Value is the text that is shown, and
    /// SerVersion is an optional tag that defaults to normal.
    /// </summary>
    public class EnvCBListItem
    {
        private string _key = string.Empty;
        public string Key
        {
            set
            {
                this._key = value;
            }
            get { return this._key; }
        }

        private string _value = string.Empty;
        public string Value
        {
            set
            {
                this._value = value;
            }
            get { return this._value; }
        }
        private enServerVersion _serversion = enServerVersion.normal;
        public enServerVersion SerVersion
        {
            set
            {
                this._serversion = value;
            }
            get { return this._serversion; }
        }

        public EnvCBListItem(string pKey, string pValue)
        {
            this._key = pKey;
            this._value = pValue;
        }

        public EnvCBListItem(string pKey, string pValue, enServerVersion serversion)
        {
            this._key = pKey;
            this._value = pValue;
            _serversion = serversion;
        }

        /// <summary>
        /// ComboBox displays items through ToString, so the list shows Value while code reads Key.
        /// </summary>
        public override string ToString()
        {
            return this._value;
        }
    }


}
