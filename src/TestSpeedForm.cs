/*
 * Shows a dialog that lists trading servers from configuration, measures each server's average
 * ping time on thread-pool threads, and saves the server the user ticks. The Load handler first
 * builds IpAddressList through LoadIPList, has the grid filled on the UI thread, then queues one
 * work item per server that has an address, plus a final Loading item. Each work item pings under
 * a shared lock and posts its result back through BeginInvoke to InvokeTestSpeed, which fills the
 * matching row and signals that row's AutoResetEvent. Loading waits on every such event before
 * hiding the spinner, and OK writes the ticked row back to the Systems section.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using ToolsLibrary;
using System.Xml;
using PluginInterface;
using System.Threading;

namespace SysFrame
{
    public partial class TestSpeedForm : Form
    {
        /// <summary>
        /// =0电信，=1网通
        /// </summary>
        private int _ServerType = 0;
        /// <summary>
        /// Picks which server list LoadIPList reads (0 gives AllTelecomServer, any other value
        /// AllNetcomServer) and which key saveXml writes, so it has to be set before the form
        /// loads.
        /// </summary>
        public int ServerType
        {
            get { return _ServerType; }
            set { _ServerType = value; }
        }
        public TestSpeedForm()
        {
            InitializeComponent();
        }
        private SetNetWorkNew network = null;
        /// <summary>
        /// 连接Id 
        /// </summary>
        private int _Link = 0;
        /// <summary>
        /// Row ID that starts ticked and selected in the grid; it must be a valid row index, or
        /// InvokeLoadDataGrid stops before the columns are styled. After a successful OK it holds
        /// the chosen row ID.
        /// </summary>
        public int Link
        {
            get { return _Link; }
            set { _Link = value; }
        }
        /// <summary>
        /// Records, within one click handler, that the tick has just been moved to an earlier row;
        /// each handler resets it before its loop.
        /// </summary>
        private bool bcheak = false;
        /// <summary>
        /// Grid source with one row per IpAddressList entry; its ID column is the entry's position
        /// and links each ping result to its row.
        /// </summary>
        private DataTable dtTestSpeed = new DataTable();
        /// <summary>
        /// One event per pinged server, in the order the jobs were queued; Loading waits on each
        /// before hiding the spinner.
        /// </summary>
        private ArrayList listSemaphores = new ArrayList();
        /// <summary>
        /// Pings sent per server by work; the average is taken only over the replies that
        /// succeeded.
        /// </summary>
        private int TestSpeedcount = 10;//测试次数
        //速度比较范围
        private ArrayList SpeedRangeList = new ArrayList();
        /// <summary>
        /// One speed class parsed from the SpeedRange setting: Info is the label shown and Range
        /// its upper bound in milliseconds.
        /// </summary>
        private class SpeedRange
        {
            public string Info;//速度等级
            public int Range;//速度范围
        }

        /// <summary>
        /// Signatures used with BeginInvoke so pool threads can have the grid fill, spinner and
        /// result updates run on the UI thread.
        /// </summary>
        private delegate void CallbackLoadDataGrid();
        private delegate void CallbackLoading(bool obj);
        private delegate void CallbackTestSpeed(returnParameter obj);

        /// <summary>
        /// Cleared when the form closes so HandleCreated stops waiting for a window handle that
        /// will not come.
        /// </summary>
        private bool isActive = true;                                                  //加进来避免走多遍;
        /// <summary>
        /// Passed to LoadDataGrid, which sets it after posting the grid fill; Load replaces it with
        /// a new instance created in the signaled state.
        /// </summary>
        private AutoResetEvent Semaphores = new AutoResetEvent(true);
        //保留IP，用于数据加载后显示
        Dictionary<string, string> IpAddressList = new Dictionary<string, string>();
        object speedLock = new object();
        /// <summary>
        /// Held by each work item for its whole ping run, so servers are pinged one after another
        /// even though each job has its own pool thread.
        /// </summary>
        object lockreturn = new object();
        /// <summary>
        /// Reads the Systems section and the Trade plugin's XML to fill SpeedRangeList and to map
        /// each ServerList name to an IP address in IpAddressList. Any failure, such as a missing
        /// key, a bad number or a wrong server count, shows a warning, sets DialogResult to OK,
        /// logs the exception and closes the form.
        /// </summary>
        private void LoadIPList()
        {
            try
            {
                Hashtable hashSystems = Global.Plugins.ConfigurationInfo.getSection("Systems");
                string EnvironmentKey = "DefaultEnvironment";
                if (hashSystems["CurEnvironmentKey"] != null)
                {
                    EnvironmentKey = (string)hashSystems["CurEnvironmentKey"];
                }
                //测试速度
                if (hashSystems["SpeedRange"] == null)
                    throw new Exception("配置文件加载错误");
                string temp = hashSystems["SpeedRange"].ToString();//取供测试的速度

                // The setting holds label:milliseconds pairs separated by '|'; for example
                // "fast:50|medium:200" gives two entries with Range 50 and 200. A pair without a
                // colon or with a non-numeric range throws and ends in the catch.
                string[] tempArray = temp.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);//以"|"为分隔符区分快速和中速
                foreach (string strInfo in tempArray)
                {
                    SpeedRange item = new SpeedRange();
                    item.Info = strInfo.Split(':')[0];//取得速度名称
                    item.Range = int.Parse(strInfo.Split(':')[1]);//取得毫秒范围
                    SpeedRangeList.Add(item);
                }

                //当为多套环境时
                bool exist = false;
                // Each Envrionment entry is split on ':' and its second part compared with the
                // current key; when no entry matches, DefaultEnvironment is used instead.
                string value = hashSystems["Envrionment"].ToString();
                tempArray = value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string arrText in tempArray)
                {
                    string val = arrText.Split(':')[1];
                    if (EnvironmentKey.Equals(val))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    EnvironmentKey = "DefaultEnvironment";
                }
                XmlDocument doc = null;
                if (Global.Plugins != null && Global.Plugins.HtConfigInfo != null)
                {
                    PluginConfigInfo ConfigInfo = (PluginConfigInfo)Global.Plugins.HtConfigInfo["Trade"];

                    doc = ConfigInfo.XmlDoc;
                }
                XmlNode node = null;
                // Servers are read from Root/<environment>/ConfigInfo, under AllTelecomServer or
                // AllNetcomServer depending on _ServerType, and each child needs an IPAddress
                // element.
                XmlElement xelRoot = (XmlElement)doc.SelectSingleNode("Root");
                XmlElement xele = (XmlElement)xelRoot.SelectSingleNode(String.Format("{0}/ConfigInfo", EnvironmentKey));
                if (_ServerType == 0)
                {
                    node = xele.SelectSingleNode("AllTelecomServer");
                }
                else
                {
                    node = xele.SelectSingleNode("AllNetcomServer");
                }
                int count = node.ChildNodes.Count;
                string serverList = hashSystems["ServerList"].ToString();
                string[] servertemp = serverList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                int len = servertemp.Length;
                ArrayList servertemplist = new ArrayList();
                for (int index = 0; index < len; index++)
                {
                    servertemplist.Add(servertemp[index]);
                }
                // ServerList must hold exactly one more name than the XML has servers: the first
                // name gets an empty address and name i gets child i-1's address. For example
                // "A|B|C" with two children gives A→"", B→child 0, C→child 1. A repeated name
                // overwrites its earlier dictionary entry.
                if (servertemplist.Count == count + 1)
                {
                    for (int index = 0; index < servertemplist.Count; index++)
                    {
                        if (index == 0)
                        {
                            IpAddressList[servertemplist[index].ToString()] = "";
                        }
                        else
                        {
                            IpAddressList[servertemplist[index].ToString()] = node.ChildNodes[index - 1].SelectSingleNode("IPAddress").InnerText;
                        }
                    }
                }
                else
                {
                    throw new Exception("配置文件加载错误");
                }

                this.Icon = (Icon)GlobalInfo.g_oTPMEResourceManager.GetObject("Setup.ico");
            }
            catch (Exception ex)
            {
                MessageBox.Show("配置文件加载错误", "警告", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.DialogResult = DialogResult.OK;
                Logger.wirte(ex);
                this.Close();
            }
        }
        /// <summary>
        /// 计算平均时间
        /// </summary>
        /// <param name="array">数据列队</param>
        /// <returns></returns>
        private long Calculate(ArrayList array)
        {
            // Integer mean of the round-trip times, truncated: 10, 20 and 31 ms give 61 / 3 = 20.
            // work calls it only when at least one reply succeeded, so the count is not zero
            // there.
            long time = 0;
            foreach (long t in array)
            {
                time += t;
            }
            return time / array.Count;
        }
        /// <summary>
        /// 刷新界面
        /// </summary>
        /// <param name="returnobj">回调数据集</param>
        private void InvokeTestSpeed(returnParameter returnobj)
        {
            // Runs on the UI thread. Updates the row whose ID matches the result, then signals the
            // result's event on both the normal and the error path so Loading is not left waiting
            // on it.
            try
            {
                DataRow[] f = dtTestSpeed.Select(String.Format("ID='{0}'", returnobj.ID));
                foreach (DataRow temprow in f)
                {
                    if (returnobj.IsSuccess)//测试连接成功
                    {
                        temprow["NetSpeed"] = String.Format("{0}ms", returnobj.time.ToString());
                        //根据范围显示速度
                        foreach (SpeedRange sp in SpeedRangeList)
                        {
                            // The first range whose bound is at least the average wins, so ranges
                            // must be listed in ascending order; with bounds 50 and 200, an
                            // average of 120 ms gets the second label. Above every bound,
                            // SpeedInfo keeps its placeholder text.
                            if (returnobj.time <= sp.Range)
                            {
                                temprow["SpeedInfo"] = sp.Info;
                                break;
                            }
                        }
                        //显示测试成功
                        temprow["TestSt"] = "成功";
                    }
                    else//测试连接失败
                    {
                        temprow["NetSpeed"] = "无响应";
                        temprow["TestSt"] = "失败";
                        temprow["SpeedInfo"] = "";
                    }
                }
                returnobj.Semaphores.Set();
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
                returnobj.Semaphores.Set();
            }
        }
        /// <summary>
        /// 刷新界面
        /// </summary>
        /// <param name="bloading">是否显示loading照软件卡死</param>
        private void InvokeLoading(bool bloading)
        {
            // Turns the spinner on or off together; it touches a control, so it must run on the UI
            // thread.
            loadingCircle1.Active = bloading;
            loadingCircle1.Visible = bloading;
        }
        /// <summary>
        /// 线程测试IP连接
        /// </summary>
        /// <param name="obj">数据集</param>
        private void Loading(object obj)
        {
            // Pool-thread step that blocks until every queued ping result has been written to the
            // grid, then posts InvokeLoading with the passed flag; Load passes false, which hides
            // the spinner.
            try
            {
                //等待测试IP连接结束
                foreach (AutoResetEvent as_e in listSemaphores)
                {
                    // The order of waiting does not matter, since each wait returns only after its
                    // own row has been handled.
                    as_e.WaitOne();
                }
                bool bloading = (bool)obj;
                //线程回调显示Loading界面
                this.HandleCreated();
                CallbackLoading callback = new CallbackLoading(InvokeLoading);
                // If the form's handle is gone, BeginInvoke throws and the exception is only
                // logged.
                this.BeginInvoke(callback, bloading);
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }
        }
        private void HandleCreated()
        {
            // BeginInvoke needs the window handle, so pool threads poll every 100 ms until the
            // form has one, and stop once the dialog has closed.
            while (!this.IsHandleCreated && isActive)
            {
                Thread.Sleep(100);
            }
        }
        /// <summary>
        /// 线程加载数据
        /// </summary>
        /// <param name="obj">数据集</param>
        private void LoadDataGrid(object obj)
        {
            // Pool-thread step that waits for a window handle, posts InvokeLoadDataGrid to the UI
            // thread and then sets the event it was given.
            AutoResetEvent are = null;
            try
            {
                this.HandleCreated();

                //显示DialogForm界面                
                CallbackLoadDataGrid callback = new CallbackLoadDataGrid(InvokeLoadDataGrid);
                this.BeginInvoke(callback);

                are = (AutoResetEvent)obj;
                are.Set();
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
                are.Set();
            }
        }
        /// <summary>
        /// 刷新界面
        /// </summary>
        private void InvokeLoadDataGrid()
        {
            // Builds the table's columns and one row per IpAddressList entry, binds the table to
            // the grid and then styles the columns. Columns are added without checking, so a
            // second call on the same table throws on the duplicate name and is only logged.
            try
            {
                //设置TestSpeedGridView的列
                dtTestSpeed.Columns.Add("select", typeof(bool));
                dtTestSpeed.Columns.Add("ID", typeof(int));
                dtTestSpeed.Columns.Add("ServerName", typeof(string));
                dtTestSpeed.Columns.Add("IPAddress", typeof(string));
                dtTestSpeed.Columns.Add("NetSpeed", typeof(string));
                dtTestSpeed.Columns.Add("TestSt", typeof(string));
                dtTestSpeed.Columns.Add("SpeedInfo", typeof(string));      //连接速度

                int count = 0;

                Hashtable hashSystems = Global.Plugins.ConfigurationInfo.getSection("Systems");
                string[] tempArray = hashSystems["ServerList"].ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (KeyValuePair<string, string> kvpair in IpAddressList)
                {
                    DataRow row;
                    row = dtTestSpeed.NewRow();

                    // count is the entry's position in IpAddressList and becomes the row's ID,
                    // matching the index Load gives each ping job.
                    if (_Link == count)
                    {
                        row["select"] = true;
                    }
                    else
                    {
                        row["select"] = false;
                    }
                    row["ID"] = count;
                    // The first ServerList name has no address and is never pinged, so its row
                    // stays blank; the other rows show placeholder text until their result
                    // arrives.
                    if (kvpair.Key.Equals(tempArray[0]))
                    {
                        row["ServerName"] = kvpair.Key.ToString();
                        row["IPAddress"] = "";
                        row["NetSpeed"] = "";
                        row["TestSt"] = "";
                        row["SpeedInfo"] = "";
                    }
                    else
                    {
                        row["ServerName"] = kvpair.Key.ToString();
                        row["IPAddress"] = kvpair.Value.ToString();
                        row["NetSpeed"] = "测试中...";
                        row["TestSt"] = "测试中...";
                        row["SpeedInfo"] = "测试中...";
                    }
                    dtTestSpeed.Rows.Add(row);
                    count++;
                }
                TestSpeedGridView.DataSource = dtTestSpeed;
                // _Link indexes grid rows directly; a value outside the row range throws here and
                // SetTestSpeedColText is skipped.
                TestSpeedGridView.Rows[_Link].Selected = true;
                SetTestSpeedColText();

                count = 0;
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }
        }
        /// <summary>
        /// 派单线程测试IP连接
        /// </summary>
        /// <param name="obj">数据集</param>
        private void TestSpeedFun(object obj)
        {
            // Called from work while it still holds lockreturn; it only posts InvokeTestSpeed to
            // the UI thread, so the row's event is set later, when that call runs.
            returnParameter returnobj = (returnParameter)obj;
            try
            {
                //线程回调刷新界面
                this.HandleCreated();
                CallbackTestSpeed callback = new CallbackTestSpeed(InvokeTestSpeed);
                this.BeginInvoke(callback, returnobj);

            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
                // 对话框已关闭：放行等待这一行的 Loading
                returnobj.Semaphores.Set();
            }
        }
        /// <summary>
        /// 保存配置文件
        /// </summary>
        private void saveXml()
        {
            // Writes the ticked row back to the Systems section: CurServer gets _ServerType, and
            // the telecom or netcom server number gets the row ID minus one, because row 0 is the
            // address-less first name. Ticking the row with ID 3 saves "2", the third XML server.
            try
            {
                //查找选中连接
                DataRow[] dr = dtTestSpeed.Select(String.Format("select='{0}'", true));
                //保存连接状态
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurServer", _ServerType.ToString());
                //保存实时交易开启的连接
                _Link = (int)dr[0]["ID"];
                //0电信1网通
                if (_ServerType == 0)
                {
                    // The first, address-less row (ID 0) saves "-1". If no row is ticked, reading
                    // dr[0] throws and the message box shows the error; CurServer has already been
                    // written by then.
                    string CurTelComServerNo = ((int)dr[0]["ID"]-1).ToString();
                    Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurTelComServerNo", CurTelComServerNo);
                }
                else
                {
                    string CurNetComServerNo = ((int)dr[0]["ID"] - 1).ToString();
                    Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurNetComServerNo", CurNetComServerNo);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }
        /// <summary>
        /// 设置TestSpeedGridView的标题以及文本对齐方式等
        /// </summary>
        private void SetTestSpeedColText()
        {

            try
            {

                DataGridViewCellStyle TestSpeedStyle_select;
                TestSpeedStyle_select = TestSpeedGridView.Columns["select"].DefaultCellStyle;
                TestSpeedStyle_select.Alignment = DataGridViewContentAlignment.MiddleCenter;
                TestSpeedGridView.Columns["select"].HeaderText = "";
                TestSpeedGridView.Columns["select"].Width = 20;

                DataGridViewCellStyle TestSpeedStyle_no;
                TestSpeedStyle_no = TestSpeedGridView.Columns["ID"].DefaultCellStyle;
                TestSpeedStyle_no.Alignment = DataGridViewContentAlignment.MiddleCenter;
                // ID stays in the table so results can find their rows, but it is hidden from the
                // user.
                TestSpeedGridView.Columns["ID"].Visible = false;



                DataGridViewCellStyle TestSpeedStyle_ServerName;
                TestSpeedStyle_ServerName = TestSpeedGridView.Columns["ServerName"].DefaultCellStyle;
                TestSpeedStyle_ServerName.Alignment = DataGridViewContentAlignment.MiddleCenter;
                TestSpeedGridView.Columns["ServerName"].HeaderText = "名称";
                TestSpeedGridView.Columns["ServerName"].Width = 60;

                DataGridViewCellStyle TestSpeedStyle_IPAddress;
                TestSpeedStyle_IPAddress = TestSpeedGridView.Columns["IPAddress"].DefaultCellStyle;
                TestSpeedStyle_IPAddress.Alignment = DataGridViewContentAlignment.MiddleCenter;
                TestSpeedGridView.Columns["IPAddress"].HeaderText = "地址";
                TestSpeedGridView.Columns["IPAddress"].Width = 100;



                DataGridViewCellStyle TestSpeedStyle_NetSpeed;
                TestSpeedStyle_NetSpeed = TestSpeedGridView.Columns["NetSpeed"].DefaultCellStyle;
                TestSpeedStyle_NetSpeed.Alignment = DataGridViewContentAlignment.MiddleCenter;
                TestSpeedGridView.Columns["NetSpeed"].HeaderText = "响应时间";



                DataGridViewCellStyle TestSpeedStyle_St;
                TestSpeedStyle_St = TestSpeedGridView.Columns["TestSt"].DefaultCellStyle;
                TestSpeedStyle_St.Alignment = DataGridViewContentAlignment.MiddleCenter;
                TestSpeedGridView.Columns["TestSt"].HeaderText = "状态";

                DataGridViewCellStyle TestSpeedStyle_SpeedInfo;
                TestSpeedStyle_SpeedInfo = TestSpeedGridView.Columns["SpeedInfo"].DefaultCellStyle;
                TestSpeedStyle_SpeedInfo.Alignment = DataGridViewContentAlignment.MiddleCenter;
                TestSpeedGridView.Columns["SpeedInfo"].HeaderText = "速度";
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }

        }

        /// <summary>
        /// Order matters: the IP list must exist before grid rows and ping jobs are built from it,
        /// and Loading is queued last so that listSemaphores already holds every row's event when
        /// it starts waiting.
        /// </summary>
        private void TestSpeedForm_Load(object sender, EventArgs e)
        {
            try
            {
                LoadIPList();
                // Recreated in the signaled state and passed to LoadDataGrid, which sets it again
                // after posting the grid fill.
                Semaphores = new AutoResetEvent(true);
                WaitCallback wc = new WaitCallback(LoadDataGrid);
                ThreadPool.QueueUserWorkItem(wc, Semaphores);
                Semaphores.WaitOne();
                // Shows the spinner on the UI thread; the Loading item queued at the end hides it
                // once all ping results are shown.
                InvokeLoading(true);

                int index = 0;
                foreach (KeyValuePair<string, string> kvpair in IpAddressList)
                {
                    //根据发送赋值
                    if (!kvpair.Value.Equals(""))
                    {
                        // Only entries with an address get a job; index still counts every entry,
                        // so each job's ID equals its grid row ID.
                        returnParameter test1 = new returnParameter();
                        listSemaphores.Add(test1.Semaphores);
                        test1.ID = index;
                        test1.IP = kvpair.Value;
                        ThreadPool.QueueUserWorkItem(new WaitCallback(work), test1);                        
                    }
                    index++;
                }
                ThreadPool.QueueUserWorkItem(new WaitCallback(Loading), false);
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }
        }
        /// <summary>
        /// Pool-thread job for one server: pings its IP TestSpeedcount times with a 1000 ms timeout
        /// while holding lockreturn, stores the truncated average of the successful replies, or
        /// IsSuccess false when none succeeded, and hands the result to TestSpeedFun.
        /// </summary>
        private void work(object obj)
        {
            try
            {
                returnParameter test = (returnParameter)obj;
                ArrayList timeArr = new ArrayList();
                Ping p = new Ping();
                PingReply pf;
                bool haveValue = false;//辨别是否连接成功 避免ping不通导致计算结果不准
                lock (lockreturn)
                {
                    for (int j = 0; j < TestSpeedcount; j++)
                    {
                        // Failed or timed-out pings are left out of the average; if 7 of 10
                        // replies succeed, the average is taken over those 7 values.
                        pf = p.Send(test.IP, 1000);
                        if (pf.Status == IPStatus.Success)
                        {
                            timeArr.Add(pf.RoundtripTime);
                            haveValue = true;
                        }
                    }
                    if (haveValue)
                    {
                        //计算平均速度
                        long time = Calculate(timeArr);
                        test.time = time;
                        test.IsSuccess = haveValue;
                    }
                    else
                    {
                        test.IsSuccess = false;
                    }
                    TestSpeedFun(test);
                }
                p.Dispose();
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }
        }

        /// <summary>
        /// Lets any pool thread still looping in HandleCreated stop waiting for a window handle.
        /// </summary>
        private void TestSpeedForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            isActive = false;

        }

        private void TestSpeedGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void TestSpeedGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// DialogResult is set before saving, so the caller sees OK even when saveXml reports an
        /// error in its own message box.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            saveXml();
            this.Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Keeps exactly one row ticked when there are two or more rows. Clicking an unticked row
        /// ticks it and clears the rest. Clicking the ticked row moves the tick to the first other
        /// row: clicking row 0 ticks row 1, clicking any other row ticks row 0. With a single row
        /// the click just toggles it. Header clicks are ignored.
        /// </summary>
        private void TestSpeedGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            int index = 0;
            bcheak = false;
            if (e.RowIndex < 0)
                return;
            lock (TestSpeedGridView)
            {
                bool current = (bool)dtTestSpeed.Rows[e.RowIndex]["select"];
                foreach (DataRow row in dtTestSpeed.Rows)
                {
                    if (index != e.RowIndex)
                    {
                        row["select"] = current;
                        if (current)
                        {
                            current = !current;
                            bcheak = true;
                        }
                    }
                    else
                    {
                        if (bcheak)
                        {
                            row["select"] = current;
                            bcheak = false;
                        }
                        else
                        {
                            row["select"] = !current;
                        }
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Same tick logic as the single-click handler, applied only to double-clicks on the first,
        /// tick column of a data row.
        /// </summary>
        private void TestSpeedGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int index = 0;
            bcheak = false;
            if (e.ColumnIndex == 0 && e.RowIndex >= 0)
            {
                lock (TestSpeedGridView)
                {
                    bool current = (bool)dtTestSpeed.Rows[e.RowIndex]["select"];
                    foreach (DataRow row in dtTestSpeed.Rows)
                    {
                        if (index != e.RowIndex)
                        {
                            row["select"] = current;
                            if (current)
                            {
                                current = !current;
                                bcheak = true;
                            }
                        }
                        else
                        {
                            if (bcheak)
                            {
                                row["select"] = current;
                                bcheak = false;
                            }
                            else
                            {
                                row["select"] = !current;
                            }
                        }
                        index++;
                    }
                }
            }

        }
    }
    /// <summary>
    /// 测试连接参数
    /// </summary>
    public class TestSpeedParameter
    {
        /// <summary>
        /// 链接ID
        /// </summary>
        public int ID;
        /// <summary>
        /// IP链接地址
        /// </summary>
        public string IP;
    }
    /// <summary>
    /// 测试连接返回数据
    /// </summary>
    public class returnParameter
    {
        public ArrayList timeList;
        /// <summary>
        /// 链接ID
        /// </summary>
        public int ID;
        /// <summary>
        /// IP链接地址
        /// </summary>
        public string IP;
        public int Port;
        public int SafePort;
        public string RunMode;
        public int index;
        /// <summary>
        /// 是否连接成功
        /// </summary>
        public bool IsSuccess;
        /// <summary>
        /// 平均响应时间(ms)
        /// </summary>
        public long time;
        /// <summary>
        /// Starts unsignaled, so Loading blocks on it until InvokeTestSpeed has handled this result
        /// or posting it to the form failed.
        /// </summary>
        public AutoResetEvent Semaphores = new AutoResetEvent(false);
    }
}
