/*
 * The main window of a desktop trading client. It loads branding, version and Systems settings,
 * starts a background update check guarded by a timeout timer, and fills a navigation tree of
 * plugin nodes on a separate thread. Before login, clicking a node opens a login dialog. After
 * login, the node's plugin checks the user on a thread-pool thread and the result is marshalled
 * back to the UI thread, which docks the plugin's form into Panel1 of splitContainerForm. The
 * first Trade form goes through LoginProgressWorker, which connects the plugin's logout, progress,
 * message, tree-lock, reload and relogon callbacks to this form, while the Logon flag under
 * LockLogon blocks tree clicks until it finishes. Logging out kills plugin threads, then
 * Invokelogout closes and rediscovers plugins and reloads the tree.
 */
using System.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using DIYForm;
using PluginInterface;


using HttpTrade.Zenvovel.MEBS;
using HttpTrade.Zenvovel.MEBS.Lib;
using System.ComponentModel;
using TradePlugin;
using ToolsLibrary;

namespace SysFrame
{
    public class Frame : MyForm
    {
        /// <summary>
        /// Stays true until the first Trade main form after a login is handed to
        /// LoginProgressWorker, where DisplayPluginForm clears it; the logout paths set it back to
        /// true. It is also the flag passed to ClientUpdateInfo, so a logout is reported only when
        /// a Trade session actually got that far.
        /// </summary>
        private bool bfirst = true;
        private bool bAgencyfirst = true;
        /// <summary>
        /// Gate for CheckUserLoading. InvokeSetTreeLockThread sets it to the lock flag, so while a
        /// plugin has locked the tree (false) every spinner call is ignored and cannot re-enable
        /// the tree.
        /// </summary>
        private bool IsCheckUserLoading = true;
        /// <summary>
        /// Guards Logon. The tree click and select handlers test Logon under this lock and return
        /// early while the first Trade form is still loading.
        /// </summary>
        private object LockLogon = new object();
        private ChangePW m_wChangePw;

        /// <summary>
        /// Last non-minimized window state, recorded by OnResize. SystemMessage and the tray "open"
        /// action restore it, so a minimized window comes back maximized or normal as it was
        /// before.
        /// </summary>
        private System.Windows.Forms.FormWindowState m_oWindowState;
        private bool Logon;
        public bool m_bIsLogin;
        public bool m_bIsAgencyLogin;

        /// <summary>
        /// Loaded from the AutoUpdate setting in SetControlText. When it is false, StartCheckUpdate
        /// does nothing: neither the update thread nor the timeout timer runs, and
        /// CheckUpdate_Complete, with its automatic node click, is never reached.
        /// </summary>
        private bool m_bUpdate = true;
        /// <summary>
        /// Set by CheckUpdate once an update has started. Frame_FormClosing then skips its prompt,
        /// the logout report and plugin shutdown, and CheckUpdate skips CheckUpdate_Complete.
        /// </summary>
        private bool m_bIsUpdate;
        /// <summary>
        /// Index of the top-level tree node that CheckUpdate_Complete clicks automatically when
        /// m_bAutoLogon is set. The value -1 turns this off, and an index at or beyond the node
        /// count is ignored.
        /// </summary>
        public static int m_iAutoLogonNodeId = 1;
        /// <summary>
        /// True while a plugin has locked the tree through SetTreeLock; it holds the inverse of
        /// that call's flag. While it is set, SystemMessage does nothing and treeView_AfterSelect
        /// takes its locked-screen branch.
        /// </summary>
        private bool m_bIsScreenLock;
        /// <summary>
        /// Re-entrancy guard for LoadPlugForm; treeView_AfterSelect also clears it after handling a
        /// switch away from agency trading.
        /// </summary>
        private bool m_bAfterSelect;
        /// <summary>
        /// Set when the window is minimized while Panel1 holds a single control. Frame_SizeChanged
        /// consumes it and notifies the embedded form once when the window is restored.
        /// </summary>
        private bool m_bFirstActivated;

        private string m_szAddress = string.Empty;
        private Hashtable m_htConfig;
        private Thread startCheckUpdate;
        /// <summary>
        /// Seconds left before the update check counts as timed out. t_update_timeout ticks every
        /// 1000 ms and decrements it, so the default of 10 gives about ten seconds.
        /// </summary>
        private int m_iUpdateTime = 10;
        private bool m_bVisiblekey;

        /// <summary>
        /// Written by the timeout timer and read by the update thread, while m_bIsUpdateCheckBack
        /// goes the other way. Whichever side finishes first re-enables the tree; the other side
        /// only cleans up.
        /// </summary>
        private bool m_bIsUpdateTimeOut;
        private bool m_bIsUpdateCheckBack;
        /// <summary>
        /// 消息框是否显示
        /// </summary>
        private bool m_Ismessage;
        public static String VersionInfo = "";

        /// <summary>
        /// 文件树里面的消息的默认图片
        /// </summary>
        private int m_iMessDefaultImageIndex = 0;
        /// <summary>
        /// 消息闪烁时图片是否显示出来
        /// </summary>
        private bool m_bPlayImageFlag = false;
        /// <summary>
        /// 有新消息时，消息树节点的原始文本
        /// </summary>
        private string m_szMessageTreeNodeText = string.Empty;

        /// <summary>
        /// The Message node, captured by InvokeMessagePlay on its first blink. Logout paths pass it
        /// to ResetMessageTimer while it may still be null. ResetMessageTimer touches the node only
        /// when saved text exists, and that text is set together with this field.
        /// </summary>
        private System.Windows.Forms.TreeNode m_oMessageTreeNode;

        /// <summary>
        /// Plugin whose login dialog succeeded. The change-password node uses it when it is the
        /// Trade plugin, and Invokelogout clears it.
        /// </summary>
        private PluginInterface.IPlugin m_oCurLoginPlugin;

        /// <summary>
        /// Top-level nodes that AddNodes and AddAgencyNode add or remove after login, depending on
        /// identity type and competence; a null entry is skipped.
        /// </summary>
        public static TreeNode TradeTreeNode = null;
        public static TreeNode AgencyTreeNode = null;
        public static TreeNode SettleTreeNode = null;
        public static TreeNode BankTreeNode = null;
        public static TreeNode WebTreeNode = null;
        public static TreeNode MessageTreeNode = null;
        public static TreeNode ReportTreeNode = null;
        /// <summary>
        /// When true, CheckUpdate_Complete simulates a click on node m_iAutoLogonNodeId once the
        /// update check is over.
        /// </summary>
        public static bool m_bAutoLogon = true;
        /// <summary>
        /// Dialogs opened from the logged-in menu nodes. Invokelogout closes and disposes whichever
        /// are still set.
        /// </summary>
        TelManage m_wTelManageDlg = null;
        telPassWordMod m_wTelPassWordDlg = null;
        /// <summary>
        /// Form taken out of Panel2 while a plugin has locked the splitter. renewPanel2 puts it
        /// back, and the Panel2 paint handler draws its icon and title meanwhile.
        /// </summary>
        System.Windows.Forms.Form curForm = null;
        /// <summary>
        /// Seven-point outline of Panel2. The Panel2 paint handler computes it and the Panel2 click
        /// handler hit-tests it; the last point repeats the first to close the shape.
        /// </summary>
        Point[] pt = new Point[7];

        /// <summary>
        /// 委托对象
        /// </summary>
        private ReLoadHanlder m_oReLoadHandler;
        public event ReLoadHanlder ReLoad
        {
            add
            {
                m_oReLoadHandler += value;
            }
            remove
            {
                m_oReLoadHandler -= value;
            }
        }
        /// <summary>
        /// Height Panel2 had when a plugin locked the splitter; renewPanel2 uses it to restore the
        /// splitter position.
        /// </summary>
        private int panel2Height = 0;
        private object Reloading = new object();

        public Frame(string[] args)
        {
            InitializeComponent();

            // UserPaint with AllPaintingInWmPaint and double buffering makes the form paint itself
            // in one pass into an off-screen buffer, which reduces flicker. A runtime major
            // version below 2 takes the older DoubleBuffer flag, because OptimizedDoubleBuffer
            // exists only from .NET 2.0.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true); // 禁止擦除背景.

            //双缓冲
            if (System.Environment.Version.Major < 2)
            {
                SetStyle(ControlStyles.DoubleBuffer, true);
            }
            else
            {
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            }

        }

        /// <summary>
        /// Sets up networking and protocol info, loads UI text and plugins, then reads the
        /// emergency announcement settings and starts the announcement and statistics timers. The
        /// order matters: SetControlText sets HTTPCommunicate.IsTradeProtocolStatisticContainer,
        /// which the last line reads.
        /// </summary>
        private void Frame_Load(object sender, EventArgs e)
        {
            try
            {
                // Any exception in this block, including a failure to load the protocol version
                // file, clears the proxy to null; startup still continues.
                ToolsLibrary.GlobalInfo.g_intptr = Handle;

                // A proxy from the GlobalInfo configuration wins. When none is returned, the
                // system proxy is used with the current user's default network credentials.
                ToolsLibrary.GlobalInfo.g_oWebProxy = ToolsLibrary.GlobalInfo.GetWebProxy();
                if (ToolsLibrary.GlobalInfo.g_oWebProxy == null)
                {
                    ToolsLibrary.GlobalInfo.g_oWebProxy = System.Net.WebRequest.GetSystemWebProxy();
                    ToolsLibrary.GlobalInfo.g_oWebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                }
                ToolsLibrary.GlobalInfo.g_oAnalyzeVersion.LoadProtocolVersionInfoFile();
            }
            catch
            {
                ToolsLibrary.GlobalInfo.g_oWebProxy = null;
            }

            // SetControlText returns false only when it threw, for example on a
            // CustomProperties.xml missing one of its required elements. The application then
            // reports the problem and closes.
            if (SetControlText())
            {
                StartCheckUpdate();
            }
            else
            {
                MessageBox.Show("没有发现资源文件，系统将退出！", "查找资源文件", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }

            // bool.Parse accepts only True or False text for EmergencyProclamationVisible.
            // EmergencyProclamationTime is in seconds: 120 gives an interval of 120000 ms, and a
            // missing key gives 5 * 60 * 1000 = 300000 ms.
            Hashtable ht = Global.Plugins.ConfigurationInfo.getSection("Systems");
            if (ht.ContainsKey("EmergencyProclamationVisible"))
            {
                this.m_bVisiblekey = bool.Parse(ht["EmergencyProclamationVisible"].ToString());
            }
            else
            {
                this.m_bVisiblekey = false;
            }
            if (ht.ContainsKey("EmergencyProclamationServerAddress"))
            {
                this.m_szAddress = ht["EmergencyProclamationServerAddress"].ToString();
            }
            else
            {
                this.m_szAddress = "";
            }
            int iEmergencyProclamationTime = 0;
            if (ht.ContainsKey("EmergencyProclamationTime"))
            {
                iEmergencyProclamationTime = int.Parse(ht["EmergencyProclamationTime"].ToString());
                this.tShowEmergencyProclamation.Interval = iEmergencyProclamationTime * 1000;
            }
            else
            {
                this.tShowEmergencyProclamation.Interval = 5 * 60 * 1000;
            }
            this.tShowEmergencyProclamation.Enabled = true;
            this.tShowEmergencyProclamation.Start();
            // The handler is called once directly, so the first announcement check happens at load
            // rather than one full interval later.
            tShowEmergencyProclamation_Tick(this, new EventArgs());
            if (HTTPCommunicate.IsTradeProtocolStatisticContainer) this.timerStorageController.Start();


        }

        /// <summary>
        /// 窗体关闭时的操作
        /// </summary>
        private void Frame_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing that an update started skips everything here except DeleteCustomNet.
            // Otherwise the user confirms first, unless m_Ismessage was set by message 1125 in
            // DefWndProc; Cancel keeps the window open. In both cases the logout is reported and
            // plugin threads are killed before the plugins are closed.
            try
            {
                if (!m_bIsUpdate)
                {
                    if (!m_Ismessage)
                    {
                        if (MessageBox.Show("确定要退出程序吗？", "信息提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            // Passing bfirst sends the report only if a Trade form was loaded in
                            // this session (bfirst false).
                            ClientUpdateInfo("logout", bfirst);

                            Global.Plugins.KillThread();
                            Global.Plugins.ClosePlugins();
                        }
                    }
                    else
                    {
                        ClientUpdateInfo("logout", bfirst);
                        Global.Plugins.KillThread();
                        Global.Plugins.ClosePlugins();
                    }
                }

                //退出客户端时删除客户自定义网络设置
                DeleteCustomNet();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// 窗体关闭后的操作
        /// </summary>
        private void Frame_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Statistics are saved one last time after their timer is stopped. Disposing the
                // tray icon removes it from the notification area, then ExitThread and Exit end
                // the message loop.
                if (HTTPCommunicate.IsTradeProtocolStatisticContainer)
                {
                    this.timerStorageController.Stop();
                    this.timerStorageController.Dispose();
                    StorageController.SaveFile();
                }
                t_update_timeout.Stop();
                this.timerMessage.Stop();
                this.notifyIconSysFrame.Dispose();
                Dispose();
                Application.ExitThread();
                Application.Exit();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }


        /// <summary>
        /// Win32 SendMessage; Frame_SizeChanged uses it to deliver a message synchronously to the
        /// embedded form's window.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll", SetLastError = true)]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// 每隔一段时间保存交易协议统计记录
        /// </summary>
        private void StorageControllerSave_Tick(object sender, EventArgs e)
        {
            try
            {
                // Runs every 60000 ms (the designer interval), and only when statistics are
                // enabled. A failed save is logged and tried again on the next tick.
                StorageController.SaveFile();
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }


        /// <summary>
        /// 系统有未读消息时，树节点的图片闪动
        /// </summary>
        private void timerMessage_Tick(object sender, EventArgs e)
        {
            try
            {
                // timerMessage ticks every 400 ms, so each image state lasts 400 ms and one full
                // blink takes 800 ms.
                InvokeMessagePlay();
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        #region 系统消息处理

        /// <summary>
        /// 执行有消息时，分配消息任务到界面进行刷新
        /// </summary>
        private void InvokeMessagePlay()
        {
            try
            {
                // Only the first top-level node whose first plugin is named "Message" is animated.
                // On the first tick, while no text is saved, the node's label gets a new-message
                // suffix and the tray tooltip changes. The saved text marks that blinking is
                // active and lets ResetMessageTimer restore the label.
                foreach (TreeNode tn in treeView.Nodes)
                {
                    List<PluginInterface.IPlugin> PlugInCls = tn.Tag as List<PluginInterface.IPlugin>;
                    if (PlugInCls != null && PlugInCls.Count > 0)
                    {
                        //消息插件
                        if (PlugInCls[0].Name.CompareTo("Message") == 0)
                        {
                            if (m_szMessageTreeNodeText.Trim().Length == 0)
                            {
                                m_szMessageTreeNodeText = tn.Text;
                                tn.Text = string.Format("{0}(有新消息)", m_szMessageTreeNodeText);
                                notifyIconSysFrame.Text = string.Format("有新公告消息");
                                this.m_oMessageTreeNode = tn;
                            }
                            // The flag alternates on each tick. In the "true" phase the current
                            // image index is saved before the node and tray icons are swapped; in
                            // the "false" phase both are restored, so after an even number of
                            // ticks the node shows its original image.
                            this.m_bPlayImageFlag = !this.m_bPlayImageFlag;
                            if (this.m_bPlayImageFlag)
                            {
                                m_iMessDefaultImageIndex = tn.ImageIndex;
                                tn.ImageIndex = -3;
                                notifyIconSysFrame.Icon = Properties.Resources.Transparent;
                            }
                            else
                            {
                                tn.ImageIndex = m_iMessDefaultImageIndex;
                                notifyIconSysFrame.Icon = this.Icon;
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// 收到新消息
        /// 供子窗体调用
        /// </summary>
        private void NewMessagePlay()
        {
            // Handed to the plugin through SetPlayMessage in LoginProgressWorker_DoWork. Starting
            // the timer begins the blinking that ResetMessageTimer stops.
            this.timerMessage.Start();
        }

        #endregion


        #region 载入系统配置

        /// <summary>
        /// 设置界面控件文本
        /// </summary>
        private bool SetControlText()
        {
            // Loads branding from Config/CustomProperties.xml or built-in defaults and applies the
            // image, icon and title to the form and tray icon. It then reads the version and the
            // Systems settings, discovers plugins and starts filling the node tree on a separate
            // thread. Any exception shows the error and makes it return false.
            bool bSuc = true;
            try
            {
                string szFile = "Config/CustomProperties.xml";
                if (Global.cProperties == null)
                {
                    Global.cProperties = new SysFrame.util.CustomProperties();
                }
                if (File.Exists(szFile))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // Setting XmlResolver to null stops the loader from fetching external DTDs or
                    // entities referenced by the file.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(szFile);
                    XmlNode xmlNode = xmlDoc.DocumentElement;
                    // SelectSingleNode returns null for a missing element, so a file lacking
                    // ImagePath, IconPath or Title throws here and the whole method returns false.
                    Global.cProperties.ImagePath = xmlNode.SelectSingleNode("ImagePath").InnerText;
                    Global.cProperties.IconPath = xmlNode.SelectSingleNode("IconPath").InnerText;
                    Global.cProperties.Title = xmlNode.SelectSingleNode("Title").InnerText;
                }
                else
                {
                    Global.cProperties.ImagePath = "Custom/Main.jpg";
                    Global.cProperties.IconPath = "Custom/logo.ico";
                    Global.cProperties.Title = "贵金属交易系统交易软件";
                }

                // Each path falls back to an embedded resource when the file does not exist, so a
                // custom image or icon is optional.
                if (File.Exists(Global.cProperties.ImagePath))
                {
                    string szImagePath = Global.cProperties.ImagePath;
                    this.splitContainerForm.Panel1.BackgroundImage = Image.FromFile(szImagePath);
                }
                else
                {
                    this.splitContainerForm.Panel1.BackgroundImage = (Image)ToolsLibrary.GlobalInfo.g_oMELNOTORResourceManager.GetObject("main.jpg");

                }
                if (File.Exists(Global.cProperties.IconPath))
                {
                    string szIconPath = Global.cProperties.IconPath;
                    this.Icon = new Icon(szIconPath);
                }
                else
                {
                    this.Icon = (Icon)ToolsLibrary.GlobalInfo.g_oMELNOTORResourceManager.GetObject("Main.ico");
                }
                Global.Plugins.SystemIcon = this.Icon;
                string szPath = Environment.CurrentDirectory + "\\UpdateList.xml";
                if (File.Exists(szPath))
                {
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(szPath);
                        XmlNode xmlNode = xmlDoc.SelectSingleNode("AutoUpdater/Application/Version");
                        ToolsLibrary.GlobalInfo.g_szSystemVersion = xmlNode.InnerText;
                    }
                    catch
                    {
                        ToolsLibrary.GlobalInfo.g_szSystemVersion = "2.0";
                    }
                    // The version comes from AutoUpdater/Application/Version, or is "2.0" when the
                    // file cannot be read, and only its first two parts are kept. For example,
                    // "2.3.17" becomes "2.3", while a single-part value such as "3" leaves an
                    // empty string. Without UpdateList.xml, SystamVersion is not set at all.
                    string[] szversion = ToolsLibrary.GlobalInfo.g_szSystemVersion.Split('.');
                    string szV = string.Empty;
                    if (szversion.Length >= 2)
                    {
                        szV = string.Format("{0}.{1}", szversion[0], szversion[1]);
                    }

                    Global.Plugins.SystamVersion = szV;
                }
                this.Text = Global.cProperties.Title;
                Global.Plugins.SystemText = Global.cProperties.Title;
                this.splitContainerMain.Panel1.BackgroundImage = (Image)Global.Plugins.SysResourceManager.GetObject("title.jpg");
                this.notifyIconSysFrame.Icon = this.Icon;
                this.notifyIconSysFrame.Text = this.Text;
                this.notifyIconSysFrame.BalloonTipIcon = ToolTipIcon.Info;
                this.notifyIconSysFrame.BalloonTipTitle = this.Text;
                this.notifyIconSysFrame.BalloonTipText = this.Text;
                //重载系统更新选项
                this.m_htConfig = Global.Plugins.ConfigurationInfo.getSection("Systems");
                // m_htConfig is read again later by the login and progress handlers for
                // IsDisplayCommit, FirstLogon, IsDisplayCommitday and IsDisplayLastIP. When the
                // section is null, m_bUpdate keeps its default of true and the statistics setting
                // is left as it was.
                if (this.m_htConfig != null)
                {
                    this.m_bUpdate = Tools.StrToBool((string)this.m_htConfig["AutoUpdate"]);
                    if (m_htConfig.ContainsKey("TradeProtocolStatisticEnable"))
                    {
                        HTTPCommunicate.IsTradeProtocolStatisticContainer = bool.Parse(this.m_htConfig["TradeProtocolStatisticEnable"].ToString());
                    }
                    else
                    {
                        HTTPCommunicate.IsTradeProtocolStatisticContainer = false;
                    }
                }
                // Plugins are discovered before the tree loader starts. The placeholder node shows
                // while ThreadStartAddNodes reads Config\nodes.xml on its own thread, and the
                // double-clicks it reports go to treeView_NodeMouseClick.
                Global.Plugins.FindPlugins(AppDomain.CurrentDomain.BaseDirectory + "\\" + "Plugins");
                Global.Plugins.PluginCommunicateInfoEvent += new PluginServices.PluginCommunicateInfoEventHander(Plugins_PluginCommunicateInfoEvent);
                treeView.Nodes.Add(new TreeNode("正在载入.."));
                util.ThreadStartAddNodes t = new util.ThreadStartAddNodes(treeView.Nodes, "Config\\nodes.xml");
                t.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(treeView_NodeMouseClick);
                Thread fillThread = new Thread(t.LoadNode);
                fillThread.Start();
            }
            catch (Exception ex)
            {
                bSuc = false;
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }

            return bSuc;
        }

        //设置树锁定访问
        private void SetTreeLock(bool lockflag)
        {
            // Plugin callback registered through SetLockTree: lockflag false locks the tree and
            // true unlocks it. It may be called off the UI thread, so the work is marshalled with
            // Invoke, which waits until the UI thread has finished.
            m_bIsScreenLock = !lockflag;
            Del_TreeLock Del_TreeLock1 = new Del_TreeLock(this.InvokeSetTreeLockThread);
            this.Invoke(Del_TreeLock1, lockflag);
        }
        private void InvokeSetTreeLockThread(bool lockflag)
        {
            // IsCheckUserLoading is set first, so when locking, the spinner calls inside
            // LoadPlugForm and DisplayPluginForm do nothing and cannot re-enable the tree. While
            // locking, the Trade node is selected and its form reloaded, and the tree is disabled
            // at the end.
            this.IsCheckUserLoading = lockflag;
            if (!lockflag)
            {
                foreach (TreeNode tn in treeView.Nodes)
                {
                    List<PluginInterface.IPlugin> PlugInCls = tn.Tag as List<PluginInterface.IPlugin>;
                    if (PlugInCls != null && PlugInCls[0].Name.CompareTo("Trade") == 0)
                    {
                        TreeViewEventArgs e = new TreeViewEventArgs(tn);
                        treeView.SelectedNode = tn;
                        LoadPlugForm(this, e);
                        break;
                    }
                }

            }
            this.treeView.Enabled = lockflag;
        }

        //系统消息处理
        private void SystemMessage(object sender, EventArgs e)
        {
            // Plugin message event set in LoginProgressWorker_DoWork; the tray "open" action also
            // calls it while messages blink. Unless the tree is locked, it selects the Message
            // node, loads its form, stops the blinking on the UI thread, then restores the window
            // and brings it to the front.
            try
            {
                //定义系统显示信息
                if (!m_bIsScreenLock)
                {
                    foreach (TreeNode tn in treeView.Nodes)
                    {
                        List<PluginInterface.IPlugin> PlugInCls = tn.Tag as List<PluginInterface.IPlugin>;
                        if (PlugInCls != null && PlugInCls[0].Name.CompareTo("Message") == 0)
                        {
                            TreeViewEventArgs e1 = new TreeViewEventArgs(tn);
                            treeView.SelectedNode = tn;
                            splitContainerForm.Panel1.Invalidate();
                            LoadPlugForm(this, e1);
                            Del_ResetMessageTimerEvent Del_ResetMessageTimerEvent1 = new Del_ResetMessageTimerEvent(this.ResetMessageTimer);
                            this.Invoke(Del_ResetMessageTimerEvent1, tn);
                            break;
                        }

                    }
                    // Setting TopMost to true and straight back to false raises the window above
                    // others without leaving it on top.
                    WindowState = m_oWindowState;
                    TopMost = true;
                    TopMost = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }


        /// <summary>
        /// 开始检查更新
        /// </summary>
        private void StartCheckUpdate()
        {
            // The tree stays disabled with a wait cursor until CheckUpdate_Complete runs, either
            // from the update thread or from the timeout timer. The thread is a background thread,
            // so it does not keep the process alive after the window closes.
            if (m_bUpdate)
            {
                treeView.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
                startCheckUpdate = new Thread(new ParameterizedThreadStart(CheckUpdate));
                startCheckUpdate.IsBackground = true;
                startCheckUpdate.Start();
                t_update_timeout.Start();
            }
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="nul"></param>
        private void CheckUpdate(object nul)
        {
            // Runs on the update thread, and StartCheck's result picks the case. 1 means an update
            // is available; 0 only deletes temporary files; -1 deletes them and shows szInfo when
            // it has text. Dialogs are marshalled to the UI thread with Invoke, and Close is
            // queued with BeginInvoke once an update has started.
            try
            {
                AppUpdate.CheckForUpdate updateCheck = new AppUpdate.CheckForUpdate("UpdateList.xml", "UpdateListConfig.xml");
                string szInfo = string.Empty;
                int itag = updateCheck.StartCheck(ref szInfo);
                // Set right after StartCheck returns and before the timeout flag is read, so the
                // next timer tick stops the countdown. If the timeout already fired, the tree is
                // enabled again and the result is dropped after the temporary files are deleted.
                this.m_bIsUpdateCheckBack = true;
                if (!m_bIsUpdateTimeOut)
                {
                    if (itag == 1)
                    {
                        // A forced update starts without asking. Otherwise ShowBox_Notice runs
                        // synchronously on the UI thread and returns "1" for OK. A successful
                        // StartUpdate sets m_bIsUpdate before Close is queued, so
                        // Frame_FormClosing skips its confirmation and shutdown steps.
                        if (updateCheck.m_bIsForceUpdate)
                        {
                            if (updateCheck.StartUpdate(ref szInfo))
                            {
                                m_bIsUpdate = true;
                                MethodInvoker execute = new MethodInvoker(Close);
                                BeginInvoke(execute);
                            }
                            else
                            {
                                updateCheck.DeleteTempFile();
                                if (!string.IsNullOrEmpty(szInfo))
                                {
                                    del_ShowBox_Err del_ShowBox_Err = new del_ShowBox_Err(this.ShowBox_Err);
                                    this.Invoke(del_ShowBox_Err, szInfo);
                                }
                            }
                        }
                        else
                        {
                            del_ShowBox_Notice del_ShowBox_Notice = new del_ShowBox_Notice(this.ShowBox_Notice);
                            object obj = Invoke(del_ShowBox_Notice);
                            if (obj.ToString().Equals("1"))
                            {
                                if (updateCheck.StartUpdate(ref szInfo))
                                {
                                    m_bIsUpdate = true;
                                    MethodInvoker execute = new MethodInvoker(Close);
                                    BeginInvoke(execute);
                                }
                                else
                                {
                                    updateCheck.DeleteTempFile();
                                    if (!string.IsNullOrEmpty(szInfo))
                                    {
                                        del_ShowBox_Err del_ShowBox_Err = new del_ShowBox_Err(this.ShowBox_Err);
                                        this.Invoke(del_ShowBox_Err, szInfo);
                                    }
                                }
                            }
                            else
                            {
                                updateCheck.DeleteTempFile();
                            }
                        }
                    }
                    else if (itag == 0)
                    {
                        updateCheck.DeleteTempFile();
                    }
                    else if (itag == -1)
                    {
                        updateCheck.DeleteTempFile();
                        if (!string.IsNullOrEmpty(szInfo))
                        {
                            del_ShowBox_Err del_ShowBox_Err = new del_ShowBox_Err(this.ShowBox_Err);
                            this.Invoke(del_ShowBox_Err, szInfo);
                        }
                    }

                    // Re-enabling the tree is queued to the UI thread only when no update is
                    // closing the application.
                    if (!m_bIsUpdate)
                    {
                        this.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.CheckUpdate_Complete));
                    }
                }
                else
                {
                    updateCheck.DeleteTempFile();
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.ERROR, ex.Message);
                // 检查已返回而后续步骤出错时，超时计时器已停，在这里恢复功能树
                if (m_bIsUpdateCheckBack && !m_bIsUpdateTimeOut && !m_bIsUpdate && this.IsHandleCreated)
                {
                    // IsHandleCreated is checked first because BeginInvoke needs the window
                    // handle.
                    this.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.CheckUpdate_Complete));
                }
            }
        }

        /// <summary>
        /// 检查更新完成
        /// </summary>
        private void CheckUpdate_Complete()
        {
            // Re-enables the tree. With automatic logon on, it simulates a left click on node
            // m_iAutoLogonNodeId: with the default index 1 and three top-level nodes, Nodes[1] is
            // clicked, and with only one node nothing happens.
            treeView.Enabled = true;
            this.Cursor = Cursors.Default;
            if (m_bAutoLogon)
            {
                if (m_iAutoLogonNodeId < treeView.Nodes.Count && m_iAutoLogonNodeId != -1)
                {
                    TreeNodeMouseClickEventArgs tn = new TreeNodeMouseClickEventArgs(treeView.Nodes[m_iAutoLogonNodeId], MouseButtons.Left, 0, 0, 0);
                    treeView_NodeMouseClick(this, tn);
                }
            }
        }

        private object ShowBox_Notice()
        {
            // Returns object so the answer can come back through Control.Invoke: "1" when the user
            // chose OK, "0" for anything else.
            object obj = "0";
            if (MessageBox.Show(this, "检查到新的更新，是否更新程序！", "程序更新", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
            {
                obj = "1";
            }
            return obj;
        }

        private void ShowBox_Err(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                MessageBox.Show(this, msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void t_update_timeout_Tick(object sender, EventArgs e)
        {
            // Each 1000 ms tick decrements the counter until the check reports back. Starting at
            // 10, the tenth tick brings it to 0, sets the timeout flag and re-enables the tree
            // itself. Once the check has reported, the next tick only stops the timer.
            if (!m_bIsUpdateCheckBack)
            {
                m_iUpdateTime -= 1;
                if (m_iUpdateTime < 1)
                {
                    m_bIsUpdateTimeOut = true;
                    this.t_update_timeout.Stop();
                    this.CheckUpdate_Complete();
                }
            }
            else
            {
                t_update_timeout.Stop();
            }
        }
        #endregion


        /// <summary>
        /// 调整分割条位置
        /// </summary>
        private void splitContainerMain_Panel1_Resize(object sender, EventArgs e)
        {
            try
            {
                // Centres the collapse label vertically: a container 603 high and a label 200 tall
                // give Top = (603 - 200) / 2 = 201.
                lbMinTreeView.Top = (this.splitContainerMain.Height - this.lbMinTreeView.Height) / 2;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// 点击分割条操作
        /// </summary>
        private void lbMinTreeView_Click(object sender, EventArgs e)
        {
            try
            {
                // Toggles the tree panel; the arrow image points left while the tree is shown and
                // right while it is collapsed.
                if (splitContainer1.Panel1Collapsed)
                {
                    splitContainer1.Panel1Collapsed = false;
                    lbMinTreeView.Image = global::SysFrame.Properties.Resources.left;
                }
                else
                {
                    splitContainer1.Panel1Collapsed = true;
                    lbMinTreeView.Image = global::SysFrame.Properties.Resources.right;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// 鼠标进入事件
        /// </summary>
        private void lbMinTreeView_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        private void lbMinTreeView_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }


        #region 树操作


        /// <summary>
        /// 树选择前操作
        /// </summary>
        private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Selections made from code (action Unknown) are left uncancelled.
            if (e.Action == TreeViewAction.Unknown)
            {
                e.Cancel = false;
            }
        }


        /// <summary>
        /// 树选择后操作（选择后实际上树已经选定了）
        ///如果是交易则加载，其他的选择不处理，
        ///而对一些需要联网操作的将启动线程数据加载
        /// 选择菜单树节点后发生
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Returns at once while the first Trade form loads. Otherwise it acts only when agency
            // trading is logged in and the selected node's first plugin is not AgencyTrade.
            // Without a screen lock the user confirms leaving: OK logs the agency session out and
            // queues the new plugin's check on a pool thread, and Cancel reselects the AgencyTrade
            // node. With a screen lock, the agency form is closed after the notice, and then the
            // same logout and load follow.
            lock (LockLogon)
            {
                if (Logon)
                {
                    return;
                }
            }
            List<PluginInterface.IPlugin> PlugInCls = (List<PluginInterface.IPlugin>)e.Node.Tag;
            if ((PlugInCls != null && PlugInCls.Count > 0 && !PlugInCls[0].Name.Equals("AgencyTrade")) && m_bIsAgencyLogin)
            {
                if (!m_bIsScreenLock)
                {
                    if (MessageBox.Show("您确定要离开电话交易并注销当前客户吗？", "电话交易注销", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        foreach (TreeNode tn in treeView.Nodes)
                        {
                            List<PluginInterface.IPlugin> Plug = tn.Tag as List<PluginInterface.IPlugin>;
                            if (Plug != null && Plug.Count > 0)
                            {
                                if (Plug[0].Name.CompareTo("AgencyTrade") == 0)
                                {
                                    SetAgencyLogOut();
                                    // The spinner sits left of the node's image: its X is the
                                    // AgencyTrade node's left edge minus the image width minus the
                                    // spinner width, for example 100 - 24 - 56 = 20. Its Y is
                                    // taken from the newly selected node.
                                    int imgX = tn.Bounds.X - this.treeView.ImageList.ImageSize.Width - this.loadingCircle1.Width;
                                    this.CheckUserLoading(imgX, e.Node.Bounds.Y, true);
                                    WaitCallback mythreaddisplayPluginForm = new WaitCallback(InvokedisplayPluginForm);
                                    ThreadPool.QueueUserWorkItem(mythreaddisplayPluginForm, PlugInCls[0]);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (TreeNode tn in treeView.Nodes)
                        {
                            List<PluginInterface.IPlugin> Plug = tn.Tag as List<PluginInterface.IPlugin>;
                            if (Plug != null && Plug.Count > 0)
                            {
                                if (Plug[0].Name.CompareTo("AgencyTrade") == 0)
                                {
                                    this.treeView.SelectedNode = tn;
                                    this.treeView.Focus();
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (MessageBox.Show("程序已锁定，如继续操作电话交易，请重新登录！", "电话交易", MessageBoxButtons.OK, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        foreach (TreeNode tn in treeView.Nodes)
                        {
                            List<PluginInterface.IPlugin> Plug = tn.Tag as List<PluginInterface.IPlugin>;
                            if (Plug != null && Plug.Count > 0)
                            {
                                if (Plug[0].Name.CompareTo("AgencyTrade") == 0)
                                {
                                    Plug[0].CloseForm();
                                    SetAgencyLogOut();
                                    int imgX = tn.Bounds.X - this.treeView.ImageList.ImageSize.Width - this.loadingCircle1.Width;
                                    this.CheckUserLoading(imgX, e.Node.Bounds.Y, true);
                                    WaitCallback mythreaddisplayPluginForm = new WaitCallback(InvokedisplayPluginForm);
                                    ThreadPool.QueueUserWorkItem(mythreaddisplayPluginForm, PlugInCls[0]);
                                }
                            }
                        }
                    }
                }
                // m_bAfterSelect is cleared whichever branch ran, so the next LoadPlugForm call is
                // not skipped.
                m_bAfterSelect = false;
            }
        }

        /// <summary>
        /// 树节点点击
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Handles real clicks and simulated ones from CheckUpdate_Complete, Relogon and the
            // node loader's double-click event. Before login, a node with a plugin that needs
            // loading starts the login flow. After login, the menu nodes built by AddNodeChild are
            // handled by name and every other node goes to LoadPlugForm.
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    return;
                }
                lock (LockLogon)
                {
                    if (Logon)
                    {
                        return;
                    }
                }
                if (!m_bIsAgencyLogin)
                {
                    this.treeView.SelectedNode = e.Node;
                    this.treeView.Focus();
                }
                if (!m_bIsLogin)
                {
                    List<PluginInterface.IPlugin> Plug = (List<PluginInterface.IPlugin>)e.Node.Tag;
                    if (Plug == null)
                    {
                        return;
                    }
                    // Nodes named serverSet and web never start a login. Only the first plugin
                    // with IsNeedLoad is used, because every path through the loop body for such a
                    // plugin ends with break.
                    if (!e.Node.Name.Equals("serverSet"))
                    {
                        if (!e.Node.Name.Equals("web"))
                        {
                            for (int i = 0; i < Plug.Count; i++)
                            {
                                if (Plug[i].IsNeedLoad)
                                {
                                    if (m_bIsLogin)
                                    {
                                        break;
                                    }
                                    // The commitment dialog appears when IsDisplayCommit is true,
                                    // FirstLogon is false and IsDisplayCommitday differs from
                                    // today's short date string; answering No abandons the login.
                                    bool bool_IsDisplayCommit = Tools.StrToBool((string)m_htConfig["IsDisplayCommit"], false);
                                    bool bool_FirstLogon = Tools.StrToBool((string)m_htConfig["FirstLogon"], true);
                                    string string_IsDisplayCommitday = (string)m_htConfig["IsDisplayCommitday"];
                                    if (bool_IsDisplayCommit && !bool_FirstLogon)
                                    {
                                        if (!string_IsDisplayCommitday.Equals(DateTime.Now.Date.ToShortDateString()))
                                        {
                                            CommitForm commit = new CommitForm();
                                            commit.ShowDialog();
                                            if (commit.DialogResult == DialogResult.No)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    // The login dialog needs the Trade plugin instance as well as
                                    // the node's plugin; without it nf stays null and nothing
                                    // happens.
                                    LoginForm nf = null;
                                    SysFrame.Types.AvailablePlugin plugFind = Global.Plugins.AvailablePlugins.Find("Trade");
                                    if (plugFind != null)
                                    {
                                        if (plugFind.Instance != null)
                                        {
                                            nf = new LoginForm(Plug[i], plugFind.Instance);
                                        }
                                    }
                                    if (nf != null)
                                    {
                                        //设置登录注销事件
                                        nf.SetFrameLogOut(new LoginForm.EventFrameLogOut(InvokeFrameLogOut));
                                        // On OK the session is recorded before the tree grows.
                                        // IsUpdata triggers ReLoadPlugXml, and the logon is
                                        // reported (a false flag forces the report). AddNodes adds
                                        // the identity-dependent nodes, and AddAgencyNode follows
                                        // for identity "0", or for "1" with trade or agent
                                        // competence, but adds a node only for "1". AddNodeChild
                                        // then appends the logout and settings nodes before the
                                        // clicked node's form loads.
                                        if (nf.ShowDialog() == DialogResult.OK)
                                        {
                                            m_oCurLoginPlugin = Plug[i];
                                            this.m_bIsLogin = true;
                                            if (nf.IsUpdata)
                                            {
                                                ReLoadPlugXml();
                                            }

                                            //登陆过的客户端
                                            ClientUpdateInfo("logon", false);

                                            #region 壮大树
                                            //添加主菜单
                                            AddNodes();
                                            //切换登录
                                            if (Global.Plugins.IdentityType.Equals("0"))
                                            {
                                                AddAgencyNode();
                                            }
                                            else if (Global.Plugins.IdentityType.Equals("1"))
                                            {
                                                if (GlobalInfo.g_enMemberCompetence == enMemberCompetence.TradeCompetence || GlobalInfo.g_enMemberCompetence == enMemberCompetence.AgentCompetence)
                                                {
                                                    AddAgencyNode();
                                                }
                                            }
                                            AddNodeChild();
                                            #endregion

                                            this.treeView.SelectedNode = e.Node;
                                            this.treeView.Focus();
                                            TreeViewEventArgs e1 = new TreeViewEventArgs(e.Node);
                                            LoadPlugForm(this, e1);
                                            break;
                                        }
                                        else
                                        {
                                            if (nf.IsUpdata)
                                            {
                                                ReLoadPlugXml();
                                            }
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {

                    // Logout asks for confirmation and reports the logout only if a Trade form had
                    // loaded. It then stops message blinking, clears the panels and queues the
                    // logout. The node still reaches LoadPlugForm afterwards, which returns early
                    // because menu nodes carry no plugin list.
                    if (e.Node.Name.Equals("logout"))
                    {
                        //注销系统
                        if (MessageBox.Show("您确定要注销所有系统吗？", "程序注销", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                        {
                            ClientUpdateInfo("logout", bfirst);

                            ResetMessageTimer(this.m_oMessageTreeNode);
                            this.splitContainerForm.Panel2Collapsed = true;
                            RefreshPanel();
                            logout();
                            bfirst = true;
                        }
                    }
                    else if (e.Node.Name.Equals("chgPwd"))
                    {
                        // The password dialog uses the logged-in plugin when it is Trade, and
                        // otherwise the Trade plugin among the discovered plugins.
                        if (this.m_oCurLoginPlugin != null && this.m_oCurLoginPlugin.Name.Equals("Trade"))
                        {
                            m_wChangePw = new ChangePW(this.m_oCurLoginPlugin, false);
                            this.m_wChangePw.ShowDialog();
                        }
                        else
                        {
                            SysFrame.Types.AvailablePlugin plugFind = Global.Plugins.AvailablePlugins.Find("Trade");
                            if (plugFind != null)
                            {
                                if (plugFind.Instance != null)
                                {
                                    m_wChangePw = new ChangePW(plugFind.Instance, false);
                                    this.m_wChangePw.ShowDialog();
                                }
                            }
                        }
                    }
                    else if (e.Node.Name.Equals("chgTelManage"))
                    {
                        this.m_wTelManageDlg = new TelManage();
                        this.m_wTelManageDlg.ShowDialog();
                    }
                    else if (e.Node.Name.Equals("chgTelForget"))
                    {
                        this.m_wTelPassWordDlg = new telPassWordMod();
                        this.m_wTelPassWordDlg.ShowDialog();
                    }
                    else
                    {
                        #region 点击消息
                        // Opening the message node stops its blinking and restores its label
                        // before its form loads.
                        if (e.Node.Name.Equals("message"))
                        {
                            ResetMessageTimer(e.Node);
                        }
                        #endregion
                        List<PluginInterface.IPlugin> Plug = (List<PluginInterface.IPlugin>)e.Node.Tag;
                        if (Plug == null)
                        {
                            return;
                        }
                    }
                    TreeViewEventArgs e1 = new TreeViewEventArgs(e.Node);
                    LoadPlugForm(this, e1);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }


        /// <summary>
        /// 加载功能树窗体
        /// </summary>
        /// 
        private void LoadPlugForm(object sender, TreeViewEventArgs e)
        {
            // Runs only when logged in, and m_bAfterSelect guards it against re-entry. The
            // AgencyTrade node needs its own agency login dialog first, and other plugin nodes are
            // ignored while agency trading is active. For any plugin not named Web, the spinner is
            // shown next to the node and the user check is queued to a pool thread.
            if (m_bAfterSelect)
            {
                return;
            }
            m_bAfterSelect = true;
            try
            {
                if (m_bIsLogin)
                {
                    List<PluginInterface.IPlugin> Plug = (List<PluginInterface.IPlugin>)e.Node.Tag;
                    if (Plug == null)
                    {
                        m_bAfterSelect = false;
                        return;
                    }

                    if (Plug[0].Name.Equals("AgencyTrade") && !m_bIsAgencyLogin)
                    {
                        LoginForm nf = new LoginForm(Plug[0], true);
                        DialogResult enResult = nf.ShowDialog();
                        // The dialog is disposed straight after ShowDialog. A cancelled agency
                        // login leaves both flags false and loads nothing.
                        nf.Dispose();
                        if (enResult == DialogResult.OK)
                        {
                            this.bAgencyfirst = true;
                            this.m_bIsAgencyLogin = true;
                            Global.Plugins.ReSetAgencyflag();
                        }
                        else
                        {
                            this.m_bAfterSelect = false;
                            this.m_bIsAgencyLogin = false;
                            return;
                        }
                    }
                    else if (!Plug[0].Name.Equals("AgencyTrade") && m_bIsAgencyLogin)
                    {
                        this.m_bAfterSelect = false;
                        return;
                    }
                    if (!Plug[0].Name.Equals("Web"))
                    {
                        int imgX = e.Node.Bounds.X - this.treeView.ImageList.ImageSize.Width - this.loadingCircle1.Width;
                        this.CheckUserLoading(imgX, e.Node.Bounds.Y, true);
                        WaitCallback mythreaddisplayPluginForm = new WaitCallback(InvokedisplayPluginForm);
                        ThreadPool.QueueUserWorkItem(mythreaddisplayPluginForm, Plug[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
                m_bAfterSelect = false;
            }
            // The guard is released as soon as the work is queued, so it covers only the
            // synchronous part, including any modal agency login.
            m_bAfterSelect = false;
        }

        private delegate void Del_CallbackcheckUserLoading(int x, int y, bool enable);
        /// <summary>
        /// UI线程调用
        /// </summary>
        /// <param name="PluginForm"></param>
        private void InvokedisplayPluginForm(object PluginForm)
        {
            // Runs on a thread-pool thread and hands CheckUser's result and message to
            // DisplayPluginForm on the UI thread. HandleCreated waits for the window handle
            // because BeginInvoke needs one. On an exception, only the spinner is hidden.
            try
            {
                Del_CallbackdisplayPluginForm del_InvokedisplayPluginForm = new Del_CallbackdisplayPluginForm(this.DisplayPluginForm);
                PluginInterface.IPlugin plugin = (PluginInterface.IPlugin)PluginForm;
                string strInfo = string.Empty;
                bool CheckUser = plugin.CheckUser(ref strInfo);
                HandleCreated();
                this.BeginInvoke(del_InvokedisplayPluginForm, plugin, CheckUser, strInfo);
            }
            catch (Exception ex)
            {
                Del_CallbackcheckUserLoading del_CheckUserLoading = new Del_CallbackcheckUserLoading(this.CheckUserLoading);
                HandleCreated();
                this.BeginInvoke(del_CheckUserLoading, 0, 0, false);
                Logger.wirte(ex);
            }
        }

        /// <summary>
        /// Delegate with a ref parameter; BeginInvoke passes strInfo through its argument array.
        /// </summary>
        private delegate void Del_CallbackdisplayPluginForm(PluginInterface.IPlugin plugin, bool CheckUser, ref string Info);
        /// <summary>
        /// UI线程 在显示插件窗体之前需要查用户信息
        /// </summary>
        private void DisplayPluginForm(PluginInterface.IPlugin plugin, bool CheckUser, ref string Info)
        {
            // Runs on the UI thread. A failed user check leaves showForm null, which ends in the
            // catch block with the error text and hides the spinner. The first Trade main form
            // after login goes to LoginProgressWorker behind the progress bar. Every other form is
            // docked into Panel1, and RefreshPanel then removes the older children.
            PluginInterface.IPlugin oPlugin = plugin;
            if (oPlugin == null)
            {
                return;
            }
            if (oPlugin.Name.ToLower().Equals("web"))
            {
                CheckUserLoading(0, 0, false);
                this.RefreshPanel();
                return;
            }

            System.Windows.Forms.Form showForm = null;
            string szInfo = string.Empty;
            try
            {
                if (CheckUser)
                {
                    //形成窗口
                    showForm = oPlugin.GetForm(m_bIsLogin, ref szInfo);
                }
                if (showForm == null)
                {
                    throw new Exception(string.Format("加载失败！\r{0}", szInfo));
                }

                if (m_bIsLogin)
                {
                    // Both branches dock the form the same way; a Form must have TopLevel set to
                    // false before it can be added as a child control.
                    if (showForm.Name.CompareTo("TMainForm") == 0)
                    {
                        //界面
                        if (bfirst && plugin.Name.Equals("Trade"))
                        {
                            // Panel1 is cleared to hold only ProgressCtrl, and RunWorkerCompleted
                            // later adds the form after it. That is why ProcessCmdKey and
                            // Frame_SizeChanged look for the form at index 1 when ProgressCtrl is
                            // at index 0. The spinner stays on until RunWorkerCompleted's finally
                            // block.
                            FormandPlugin formandPlugin = new FormandPlugin();
                            formandPlugin.form = showForm;
                            formandPlugin.plugin = oPlugin;
                            this.splitContainerForm.Panel1.Controls.Clear();
                            this.splitContainerForm.Panel1.Controls.Add(ProgressCtrl);
                            ProgressCtrl.InitProgressCtrl();
                            ProgressCtrl.Visible = true;
                            lock (LockLogon)
                            {
                                Logon = true;
                            }
                            LoginProgressWorker.RunWorkerAsync(formandPlugin);
                            bfirst = false;

                            this.RefreshPanel();
                            return;
                        }
                        this.splitContainerForm.Panel2Collapsed = true;
                        showForm.TopLevel = false;
                        showForm.ControlBox = false;
                        showForm.Dock = DockStyle.Fill;
                        showForm.FormBorderStyle = FormBorderStyle.None;
                        this.splitContainerForm.Panel1.Controls.Add(showForm);
                        showForm.Show();
                    }
                    else
                    {
                        this.splitContainerForm.Panel2Collapsed = true;
                        showForm.TopLevel = false;
                        showForm.ControlBox = false;
                        showForm.Dock = DockStyle.Fill;
                        showForm.FormBorderStyle = FormBorderStyle.None;
                        this.splitContainerForm.Panel1.Controls.Add(showForm);
                        showForm.Show();
                    }
                }

                // RefreshPanel removes from index 0, and a newly added control is last in the
                // collection, so the form just added is the one kept.
                CheckUserLoading(0, 0, false);
                this.RefreshPanel();
            }
            catch (Exception ex)
            {
                this.CheckUserLoading(0, 0, false);
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// 登录加载后台任务
        /// </summary>
        private void LoginProgressWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. e.Result is set first, so RunWorkerCompleted still
            // receives the form and plugin if wiring a callback throws, because the exception is
            // caught here. The callbacks connect the plugin's logout, agency logout, progress,
            // message, tree-lock, reload, play-message and relogon events to this form.
            try
            {
                FormandPlugin formandPlugin = (FormandPlugin)e.Argument;
                e.Result = formandPlugin;
                formandPlugin.plugin.SetLogoutEvent(new EventLogOut(LogOutUser));
                formandPlugin.plugin.SetAgencyLogoutEvent(new EventAgencyLogOut(SetAgencyLogOut));
                formandPlugin.plugin.SetProgressEvent(new EventInitData(ShowProgress));
                EventHandler SystemMessageEventHandler = new EventHandler(this.SystemMessage);
                formandPlugin.plugin.SetMessageEvent(SystemMessageEventHandler);
                formandPlugin.plugin.SetLockTree(new PluginInterface.EventLockTree(SetTreeLock));
                formandPlugin.plugin.SetReLoad(new PluginInterface.EventReLoad(this.ReLoading));
                formandPlugin.plugin.SetPlayMessage(new PluginInterface.EventPlayMessage(NewMessagePlay));
                formandPlugin.plugin.SetReLogon(new PluginInterface.EventReLogon(this.Relogon));

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Plugin callback that tears the session down on the calling thread, without the
        /// pool-thread step that logout uses. It then simulates a left click on the node named
        /// "timebargin"; because m_bIsLogin is now false, that click enters the login flow again.
        /// </summary>
        private void Relogon()
        {
            splitContainerForm.Panel2Collapsed = true;
            RefreshPanel();
            Global.Plugins.KillThread();
            Invokelogout();
            bfirst = true;
            SetAgencyLogOut();
            TreeNodeMouseClickEventArgs arg = new TreeNodeMouseClickEventArgs(
                this.treeView.Nodes["timebargin"],
                System.Windows.Forms.MouseButtons.Left,
                1,
                this.treeView.Nodes["timebargin"].Bounds.X,
                this.treeView.Nodes["timebargin"].Bounds.Y);
            treeView_NodeMouseClick(this, arg);
        }

        private void LoginProgressWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread for each ReportProgress call made through ShowProgress.
            ProgressCtrl.SetProgressCtrlInfo(e.UserState.ToString(), e.ProgressPercentage);
        }

        /// <summary>
        /// Finishes the first Trade load on the UI thread. If the plugin loaded, it may show a
        /// last-login notice and docks a Single_Interface form into Panel1 according to identity
        /// and competence. If the plugin did not load, it reports LoadErrorInfo and forces a
        /// logout.
        /// </summary>
        private void LoginProgressWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                Form showForm = ((FormandPlugin)e.Result).form;
                PluginInterface.IPlugin oPlugin = ((FormandPlugin)e.Result).plugin;
                ProgressCtrl.SetProgressCtrlInfo("加载完成", 100);
                ProgressCtrl.Visible = false;

                LogonInfo SysLogonInfo = Global.Plugins.SysLogonInfo;
                // IsDisplayLastIP defaults to true when missing. The notice appears only for
                // plugins other than AgencyTrade, and only when a previous login time is known.
                bool b = Tools.StrToBool((string)m_htConfig["IsDisplayLastIP"], true);
                if (oPlugin.IsLoad)
                {

                    if (!oPlugin.Name.Equals("AgencyTrade") && SysLogonInfo.LastTime != null && SysLogonInfo.LastTime.Length > 0)
                    {

                        if (b)
                        {
                            Image pImg = (Image)Global.Plugins.SysResourceManager.GetObject("TradeImg_InfoPic");
                            Image pImgClose = (Image)Global.Plugins.SysResourceManager.GetObject("TradeImg_InfoClose");
                            if (pImg != null && pImgClose != null)
                            {
                                Bitmap pBit = new Bitmap(pImg);
                                Bitmap pBit1 = new Bitmap(pImgClose);
                                //创建TaskbarNotifier控件
                                TaskbarNotifier tn = new TaskbarNotifier();
                                tn.SetBackgroundBitmap(pBit, Color.FromArgb(0, 0, 255));
                                tn.SetCloseBitmap(pBit1, Color.FromArgb(0, 0, 255), new Point(180, 0));
                                tn.TitleRectangle = new Rectangle(25, 0, 85, 22);
                                tn.ContentRectangle = new Rectangle(30, 30, 150, 52);
                                tn.AutoHide = true;
                                // From protocol Version20 upward, the stored time goes through
                                // TransFromUTCTime; at exactly emServerProtocolVersion.Version it
                                // is shown as stored; any other version shows no notice.
                                if (ToolsLibrary.GlobalInfo.g_oServerVersion.enumVersion >= emServerProtocolVersion.Version20)
                                {
                                    tn.Show("登录提醒", "上次登录时间：" + ToolsLibrary.GlobalInfo.TransFromUTCTime(SysLogonInfo.LastTime) + "\r\n上次登录IP：" + SysLogonInfo.LastIP.ToString(), 500, 5000, 500);
                                }
                                else if (ToolsLibrary.GlobalInfo.g_oServerVersion.enumVersion == emServerProtocolVersion.Version)
                                {
                                    tn.Show("登录提醒", "上次登录时间：" + SysLogonInfo.LastTime + "\r\n上次登录IP：" + SysLogonInfo.LastIP.ToString(), 500, 5000, 500);

                                }
                                // Focus returns to the main window after the notifier appears.
                                this.Focus();
                            }
                        }
                    }
                    if (showForm != null)
                    {
                        if (oPlugin.DisplayType == DisplayTypes.Single_Interface)
                        {
                            this.splitContainerForm.Panel2Collapsed = true;
                            showForm.TopLevel = false;
                            showForm.ControlBox = false;
                            showForm.Dock = DockStyle.Fill;
                            showForm.FormBorderStyle = FormBorderStyle.None;

                            #region 增加经纪标签权限
                            // Identities "0" and "2" always dock the form. Identity "1" docks it
                            // with full or trade competence, and with agent competence only for
                            // AgencyTrade. In any other case the form is not added, and
                            // ProgressCtrl stays the only child of Panel1.
                            if (Global.Plugins.IdentityType.Equals("0"))
                            {
                                this.splitContainerForm.Panel1.Controls.Add(showForm);
                            }
                            else if (Global.Plugins.IdentityType.Equals("1"))
                            {
                                if (GlobalInfo.g_enMemberCompetence == enMemberCompetence.FullCompetence || GlobalInfo.g_enMemberCompetence == enMemberCompetence.TradeCompetence)
                                {
                                    this.splitContainerForm.Panel1.Controls.Add(showForm);
                                }
                                else if (GlobalInfo.g_enMemberCompetence == enMemberCompetence.AgentCompetence && oPlugin.Name.Equals("AgencyTrade"))
                                {
                                    this.splitContainerForm.Panel1.Controls.Add(showForm);
                                }
                            }
                            else if (Global.Plugins.IdentityType.Equals("2"))
                            {
                                this.splitContainerForm.Panel1.Controls.Add(showForm);

                            }
                            #endregion
                            showForm.Show();

                        }

                    }
                }
                else
                {
                    MessageBox.Show(string.Format("{0}失败，请重新登录再尝试！", oPlugin.LoadErrorInfo), "登录失败",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    LogOutUser();

                }
                // Logon is cleared only after the form has been handled, so tree clicks stay
                // blocked for the whole load; the finally block hides the spinner.
                lock (LockLogon)
                {
                    Logon = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
            finally
            {
                this.CheckUserLoading(0, 0, false);
            }
        }

        /// <summary>
        /// 刷新Panel
        /// </summary>
        private void RefreshPanel()
        {
            try
            {
                // Keeps only the last control in Panel1, and removes at most one control from
                // Panel2 when it holds more than one. With Panel1 holding [old, progress, new],
                // two removals leave [new].
                if (this.splitContainerForm.Panel1.Controls.Count > 1)
                {
                    while (this.splitContainerForm.Panel1.Controls.Count != 1)
                    {
                        this.splitContainerForm.Panel1.Controls.RemoveAt(0);
                    }
                }
                if (this.splitContainerForm.Panel2.Controls.Count > 1)
                {
                    this.splitContainerForm.Panel2.Controls.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }

        }

        //进度条更新
        private void ShowProgress(string strInfo, int val)
        {
            try
            {
                // Plugin progress callback. Each report waits 100 ms and is then forwarded to the
                // worker, which raises ProgressChanged on the UI thread. No reports are made once
                // cancellation is pending.
                if (!this.LoginProgressWorker.CancellationPending)
                {
                    System.Threading.Thread.Sleep(100);
                    this.LoginProgressWorker.ReportProgress(val, strInfo);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }

        }

        /// <summary>
        /// 重置消息计时器
        /// </summary>
        private void ResetMessageTimer(TreeNode treeNode)
        {
            // Restores the label, image and tray icon only when blinking had begun, that is, when
            // the saved text is not empty. It then clears the saved text so the next blink
            // captures the label again.
            this.timerMessage.Stop();
            if (m_szMessageTreeNodeText.Trim().Length != 0)
            {
                treeNode.Text = m_szMessageTreeNodeText;
                m_szMessageTreeNodeText = string.Empty;
                treeNode.ImageIndex = m_iMessDefaultImageIndex;
                notifyIconSysFrame.Icon = this.Icon;
                notifyIconSysFrame.Text = this.Text;
            }
        }

        /// <summary>
        /// 触发子系统重加载
        /// </summary>
        private void ReLoadPlugXml()
        {
            try
            {
                // Calls Initialize on the first plugin of every top-level node that carries a
                // plugin list; an error ends the loop and is reported.
                for (int i = 0; i < treeView.Nodes.Count; i++)
                {
                    List<PluginInterface.IPlugin> Plug = (List<PluginInterface.IPlugin>)treeView.Nodes[i].Tag;
                    if (Plug != null)
                    {
                        Plug[0].Initialize();
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        //设置经纪人用户注销
        private void SetAgencyLogOut()
        {
            // Does nothing unless a node keyed "AgencyTrade" exists. The spinner appears beside
            // that node while agency threads are killed on a pool thread. InvokeSetAgencyLogOut
            // then clears the agency flags, closes agency plugins and hides the spinner on the UI
            // thread.
            if (treeView.Nodes.ContainsKey("AgencyTrade"))
            {
                int imgX = treeView.Nodes["AgencyTrade"].Bounds.X - this.treeView.ImageList.ImageSize.Width - this.loadingCircle1.Width;
                this.CheckUserLoading(imgX, this.treeView.Nodes["AgencyTrade"].Bounds.Y, true);
                WaitCallback mythreaddisplayPluginForm = new WaitCallback(this.ThreadSetAgencyLogOut);
                ThreadPool.QueueUserWorkItem(mythreaddisplayPluginForm, null);
            }
        }

        private void ThreadSetAgencyLogOut(object obj)
        {
            Global.Plugins.AgencyKillThread();
            KillThread killer = new KillThread(this.InvokeSetAgencyLogOut);
            this.HandleCreated();
            this.BeginInvoke(killer, new object[0]);
        }

        private void InvokeSetAgencyLogOut()
        {
            try
            {
                this.m_bIsAgencyLogin = false;
                bAgencyfirst = true;
                Global.Plugins.CloseAgencyPlugins();
                this.CheckUserLoading(0, 0, false);
            }
            catch (Exception ex)
            {
                this.CheckUserLoading(0, 0, false);
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        private delegate void KillThread();
        private delegate void InvokerefreshPanel();

        /// <summary>
        /// 注销操作
        /// </summary>
        private void logout()
        {
            // Plugin threads are killed on a pool thread; Invokelogout then rebuilds state on the
            // UI thread once the handle exists.
            WaitCallback mythreaddisplayPluginForm = new WaitCallback(this.Threadlogout);
            ThreadPool.QueueUserWorkItem(mythreaddisplayPluginForm, null);
        }

        private void Threadlogout(object obj)
        {
            Global.Plugins.KillThread();
            KillThread killer = new KillThread(this.Invokelogout);
            this.HandleCreated();
            this.BeginInvoke(killer, new object[0]);
        }

        /// <summary>
        /// Closes any open dialogs, closes and rediscovers plugins, restores Panel2 and reloads the
        /// node tree. It then clears login state, including the stored register word, password,
        /// trader ID and version info. The numbered log entries trace each stage.
        /// </summary>
        private void Invokelogout()
        {
            try
            {
                if (this.m_wTelManageDlg != null)
                {
                    this.m_wTelManageDlg.Close();
                    this.m_wTelManageDlg.Dispose();
                    this.m_wTelManageDlg = null;
                }
                if (this.m_wTelPassWordDlg != null)
                {
                    this.m_wTelPassWordDlg.Close();
                    this.m_wTelPassWordDlg.Dispose();
                    this.m_wTelPassWordDlg = null;
                }
                if (this.m_wChangePw != null)
                {
                    this.m_wChangePw.Close();
                    this.m_wChangePw.Dispose();
                    this.m_wChangePw = null;
                }
                Logger.wirte(MsgType.INFOMATION, "logout1");
                Global.Plugins.ClosePlugins();
                Logger.wirte(MsgType.INFOMATION, "logout2");
                Global.Plugins.FindPlugins(AppDomain.CurrentDomain.BaseDirectory + "\\" + "Plugins");
                Logger.wirte(MsgType.INFOMATION, "logout3");
                //如果Panel2里面的窗体在移动或显示状态时，先把Panel2里的窗体显示出来
                this.renewPanel2();
                Logger.wirte(MsgType.INFOMATION, "logout4");
                this.curForm = null;
                this.m_bIsAgencyLogin = false;
                this.treeView.ShowNodeToolTips = true;
                Logger.wirte(MsgType.INFOMATION, "logout5");
                // Unlike at startup, the node loader runs synchronously here, on the calling
                // thread.
                this.treeView.Nodes.Add(new TreeNode("正在载入.."));
                util.ThreadStartAddNodes t = new util.ThreadStartAddNodes(this.treeView.Nodes, "Config\\nodes.xml");
                Logger.wirte(MsgType.INFOMATION, "logout6");
                t.LoadNode();
                Logger.wirte(MsgType.INFOMATION, "logout7");
                this.m_bIsLogin = false;
                Global.Plugins.SysLogonInfo.RegisterWord = string.Empty;
                Global.Plugins.SysLogonInfo.Password = string.Empty;
                Global.Plugins.SysLogonInfo.TraderID = string.Empty;
                Global.Plugins.SysLogonInfo.VersionInfo = string.Empty;
                VersionInfo = string.Empty;
                this.m_oCurLoginPlugin = null;
                Logger.wirte(MsgType.INFOMATION, "logout8");
                this.CheckUserLoading(0, 0, false);
            }
            catch (Exception ex)
            {
                this.CheckUserLoading(0, 0, false);
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        #endregion

        #region 初始加载树


        #region 增加树节点
        /// <summary>
        /// 增加树节点
        /// </summary>
        private void AddNodes()
        {
            // Adjusts the tree after login by identity type. Identity "1" with agent competence
            // loses an enabled Trade node. Settle is added for "0" and "2"; Message for "0", "2",
            // or "1" with full or trade competence; Report and Bank only for "0". Each plugin
            // first loads its configuration for the identity, and its node is appended in that
            // order only if enabled.
            try
            {
                //交易树设置判断
                if (TradeTreeNode != null && Global.Plugins.IdentityType.Equals("1"))
                {
                    if (GlobalInfo.g_enMemberCompetence == enMemberCompetence.AgentCompetence)
                    {
                        List<IPlugin> tList = TradeTreeNode.Tag as List<IPlugin>;
                        if (tList != null && tList.Count > 0)
                        {
                            if (tList[0].IsEnable)
                            {
                                treeView.Nodes.Remove(TradeTreeNode);
                            }
                        }
                    }
                }
                if (Global.Plugins.IdentityType == "0" || Global.Plugins.IdentityType.Equals("2"))
                {
                    //结算树压力分析
                    if (SettleTreeNode != null)
                    {
                        List<IPlugin> plist = SettleTreeNode.Tag as List<IPlugin>;
                        if (plist != null && plist.Count > 0)
                        {
                            plist[0].LoadPluginConfigInfo(Global.Plugins.IdentityType);
                            if (plist[0].IsEnable)
                            {
                                this.treeView.Nodes.Add(SettleTreeNode);
                            }
                        }
                    }
                }
                //消息树设置判断
                if (MessageTreeNode != null)
                {
                    if (Global.Plugins.IdentityType.Equals("0") || Global.Plugins.IdentityType.Equals("2"))
                    {
                        List<IPlugin> plist = MessageTreeNode.Tag as List<IPlugin>;
                        if (plist != null && plist.Count > 0)
                        {
                            plist[0].LoadPluginConfigInfo(Global.Plugins.IdentityType);
                            if (plist[0].IsEnable)
                            {
                                this.treeView.Nodes.Add(MessageTreeNode);
                            }
                        }
                    }
                    else if (Global.Plugins.IdentityType.Equals("1"))
                    {
                        if (GlobalInfo.g_enMemberCompetence == enMemberCompetence.FullCompetence ||
                            GlobalInfo.g_enMemberCompetence == enMemberCompetence.TradeCompetence)
                        {
                            List<IPlugin> plist = MessageTreeNode.Tag as List<IPlugin>;
                            if (plist != null && plist.Count > 0)
                            {
                                plist[0].LoadPluginConfigInfo(Global.Plugins.IdentityType);
                                if (plist[0].IsEnable)
                                {
                                    this.treeView.Nodes.Add(MessageTreeNode);
                                }
                            }
                        }
                    }

                    // GlobalInfo.IdentityType is copied only inside this block, so it is updated
                    // only when a Message node exists.
                    GlobalInfo.IdentityType = Global.Plugins.IdentityType;
                }
                //报表设置判断
                if (ReportTreeNode != null && Global.Plugins.IdentityType.Equals("0"))
                {
                    List<IPlugin> plist = ReportTreeNode.Tag as List<IPlugin>;
                    if (plist != null && plist.Count > 0)
                    {
                        plist[0].LoadPluginConfigInfo(Global.Plugins.IdentityType);
                        if (plist[0].IsEnable)
                        {
                            this.treeView.Nodes.Add(ReportTreeNode);
                        }
                    }
                }
                //银期转账设置
                if (Global.Plugins.IdentityType == "0")
                {
                    if (BankTreeNode != null)
                    {
                        List<IPlugin> plist = BankTreeNode.Tag as List<IPlugin>;
                        if (plist != null && plist.Count > 0)
                        {
                            plist[0].LoadPluginConfigInfo(Global.Plugins.IdentityType);
                            if (plist[0].IsEnable)
                            {
                                this.treeView.Nodes.Add(BankTreeNode);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }
        /// <summary>
        /// 增加经纪菜单
        /// </summary>
        private void AddAgencyNode()
        {
            try
            {
                // The agency node is added only for identity "1", whatever condition the caller
                // checked.
                if (AgencyTreeNode != null && Global.Plugins.IdentityType == "1")
                {
                    this.treeView.Nodes.Add(AgencyTreeNode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }

        }

        /// <summary>
        /// 增加用户功能树
        /// </summary>
        private void AddNodeChild()
        {
            try
            {
                // Builds the menu nodes whose names treeView_NodeMouseClick matches: logout,
                // chgPwd, chgTelManage and chgTelForget. None of them carries a plugin list. The
                // logout and password nodes are added for every identity, and the two phone nodes
                // only for identity "0".
                TreeNode oTreeNode = new TreeNode();
                oTreeNode.Name = "userFunction";
                oTreeNode.Text = Global.Plugins.SysLogonInfo.TraderID + "欢迎您";
                oTreeNode.ToolTipText = Global.Plugins.SysLogonInfo.TraderID + "功能树";
                oTreeNode.ImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_hy.bmp");
                oTreeNode.SelectedImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_hy.bmp");

                TreeNode oTreeNode1 = new TreeNode();
                oTreeNode1.Name = "logout";
                oTreeNode1.ToolTipText = "注销所有系统";
                oTreeNode1.Text = "注销";
                oTreeNode1.ImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_zx.bmp");
                oTreeNode1.SelectedImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_zx.bmp");

                TreeNode oTreeNode2 = new TreeNode();
                oTreeNode2.Name = "chgPwd";
                oTreeNode2.ToolTipText = "修改密码";
                oTreeNode2.Text = "修改密码";
                oTreeNode2.ImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_xgmm.bmp");
                oTreeNode2.SelectedImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_xgmm.bmp");

                TreeNode oTreeNode3 = new TreeNode();
                oTreeNode3.Name = "chgTelManage";
                oTreeNode3.ToolTipText = "手机号码管理";
                oTreeNode3.Text = "手机号码管理";
                oTreeNode3.ImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_xgmm.bmp");
                oTreeNode3.SelectedImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_xgmm.bmp");

                TreeNode oTreeNode4 = new TreeNode();
                oTreeNode4.Name = "chgTelForget";
                oTreeNode4.ToolTipText = "忘记电话密码";
                oTreeNode4.Text = "忘记电话密码";
                oTreeNode4.ImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_xgmm.bmp");
                oTreeNode4.SelectedImageIndex = util.ThreadStartAddNodes.CreateDeptImageList(this.treeView.ImageList, "images/t_xgmm.bmp");

                this.treeView.Nodes.Add(oTreeNode1);
                this.treeView.Nodes.Add(oTreeNode2);

                //交易员才有电话交易
                if (Global.Plugins.IdentityType == "0")
                {
                    this.treeView.Nodes.Add(oTreeNode3);
                    this.treeView.Nodes.Add(oTreeNode4);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }

        }

        #endregion


        #endregion

        #region 处理键盘的操作
        /// <summary>
        /// Arrow keys are intercepted before child controls get them. The docked form is found at
        /// index 0, or at index 1 behind ProgressCtrl. If it lacks focus, the key is processed
        /// normally; if it is an HQClientForm, its public KDown method receives the key through
        /// reflection. In every other case the arrow key is consumed by returning true.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            try
            {
                if (keyData == System.Windows.Forms.Keys.Up || keyData == System.Windows.Forms.Keys.Down || keyData == System.Windows.Forms.Keys.Right || keyData == System.Windows.Forms.Keys.Left)
                {
                    if (this.splitContainerForm.Panel1.Controls.Count > 0)
                    {
                        System.Windows.Forms.Form oMainForm = null;
                        if (splitContainerForm.Panel1.Controls[0].Name.CompareTo("ProgressCtrl") == 0)
                        {
                            // 窗体未挂上时（如代理权限的会员）只有进度条，与没有窗体时一样
                            if (this.splitContainerForm.Panel1.Controls.Count < 2)
                            {
                                return true;
                            }
                            oMainForm = (System.Windows.Forms.Form)this.splitContainerForm.Panel1.Controls[1];
                        }
                        else
                        {
                            oMainForm = (System.Windows.Forms.Form)this.splitContainerForm.Panel1.Controls[0];
                        }
                        if (!oMainForm.Focused)
                        {
                            return base.ProcessCmdKey(ref msg, keyData);
                        }
                        Type t = oMainForm.GetType();
                        if (t.Name.Equals("HQClientForm"))
                        {
                            System.Windows.Forms.KeyEventArgs e = new System.Windows.Forms.KeyEventArgs(keyData);
                            t.InvokeMember("KDown", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, oMainForm, new object[] { e });
                        }
                    }
                    return true;
                }

                return base.ProcessCmdKey(ref msg, keyData);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
                return false;
            }
        }

        #endregion

        #region 供子窗口调用的方法

        /// <summary>
        ///  插件之间的通讯机制
        /// </summary>
        private void Plugins_PluginCommunicateInfoEvent(object sender, PluginCommunicateInfoEventArgs e)
        {
            // A LockTradeForm request shrinks Panel2 to a thin strip. Its first form is detached
            // into curForm, its height is saved, and the splitter is fixed 10 pixels above the
            // bottom. With a container 600 high and the splitter at 400, panel2Height becomes 200
            // and SplitterDistance 590. A request while the splitter is already fixed does
            // nothing.
            try
            {
                //锁定交易界面，不可任意调整分割条位置
                if (e.PluginCommunicateInfo.InfoType == PluginInterface.PluginInfoType.LockTradeSplitterDistance)
                {
                    if (e.PluginCommunicateInfo.InfoName.Equals("LockTradeForm"))
                    {
                        if (!this.splitContainerForm.IsSplitterFixed)
                        {
                            if (splitContainerForm.Panel2.Controls.Count > 0)
                            {
                                curForm = (Form)this.splitContainerForm.Panel2.Controls[0];
                                splitContainerForm.Panel2.Controls.Clear();
                            }
                            panel2Height = this.splitContainerForm.Height - this.splitContainerForm.SplitterDistance;
                            this.splitContainerForm.IsSplitterFixed = true;
                            this.splitContainerForm.SplitterDistance = this.splitContainerForm.Height - 10;
                            this.splitContainerForm.SplitterWidth = 1;
                            this.splitContainerForm.BorderStyle = BorderStyle.FixedSingle;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        private void splitContainerForm_Panel2_Click(object sender, EventArgs e)
        {
        }

        private void splitContainerForm_Panel2_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // The outline in pt covers Panel2 apart from its chamfered top corners, so almost
                // any click on the strip restores the panel.
                if (PointInFences(new Point(e.X, e.Y), pt))
                {
                    renewPanel2();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }
        /// <summary>
        /// 重置Panel2里面的窗口
        /// </summary>
        private void renewPanel2()
        {
            try
            {
                // Acts only while the splitter is fixed. It restores the splitter size and border
                // and reattaches the detached form; Invokelogout also calls it.
                if (splitContainerForm.IsSplitterFixed)
                {
                    splitContainerForm.IsSplitterFixed = false;
                    // If the window has shrunk to the saved height or below, a third of the height
                    // is used instead. For example, Height 240 with panel2Height 280 gives 80.
                    if (splitContainerForm.Height > panel2Height)
                    {
                        splitContainerForm.SplitterDistance = splitContainerForm.Height - panel2Height;
                    }
                    else
                    {
                        splitContainerForm.SplitterDistance = (splitContainerForm.Height / 3);
                    }
                    splitContainerForm.SplitterWidth = 2;
                    splitContainerForm.BorderStyle = BorderStyle.Fixed3D;
                    if (curForm != null)
                    {
                        this.splitContainerForm.Panel2.Controls.Add(this.curForm);
                        curForm = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }

        }
        /// <summary>
        /// 判断鼠标点击点是不是在多边形内
        /// </summary>
        /// <param name="pnt1">鼠标点击位置</param>
        /// <param name="fencePnts">多边形控制点</param>
        /// <returns>返回鼠标是不是在多边形内</returns>
        private bool PointInFences(Point pnt1, Point[] fencePnts)
        {
            // Even-odd ray test. For each edge from vertex i to the next one (j wraps to 0 after
            // the last), horizontal edges are skipped. Edges whose Y range [low, high) contains
            // the point's Y count when their crossing X, computed with integer division, lies
            // right of the point. An odd count means the point is inside.
            int j = 0;
            int k = 0;
            try
            {
                // Example: with Panel2 300 wide and 10 high, the click (150, 5) meets the left
                // edge at X 0 and the right edge at X 300. Only 150 < 300 counts, so k is 1 and
                // the point is inside.
                for (int i = 0; i < fencePnts.Length; i++)
                {
                    j = (i == (fencePnts.Length - 1) ? 0 : (j + 1));
                    if (fencePnts[i].Y != fencePnts[j].Y)
                        if (((pnt1.Y >= fencePnts[i].Y) && (pnt1.Y < fencePnts[j].Y)) ||
                            ((pnt1.Y >= fencePnts[j].Y) && (pnt1.Y < fencePnts[i].Y)))
                            if (pnt1.X < ((fencePnts[j].X - fencePnts[i].X) * (pnt1.Y - fencePnts[i].Y)) /
                                (fencePnts[j].Y - fencePnts[i].Y) + fencePnts[i].X)
                                k++;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
                return (k % 2 > 0);
            }
            return (k % 2 > 0);
        }

        private void splitContainerForm_Panel2_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Draws only while the splitter is locked and a form is detached. The text width
                // plus 32 pixels is centred: a Panel2 600 wide with text 100 wide gives strWidth
                // 132 and x 234, so the icon goes at 238 and the text at 262. The outline with
                // 3-pixel chamfered top corners is also kept in pt for click testing.
                if (curForm != null && splitContainerForm.IsSplitterFixed)
                {
                    Graphics g = e.Graphics;
                    Font cf = new Font("宋体", 13, FontStyle.Bold);
                    SolidBrush cb = new SolidBrush(Color.Brown);
                    Icon cIcon = curForm.Icon;
                    string cText = curForm.Text;
                    int height = this.splitContainerForm.Panel2.Height;
                    int strWidth = (int)g.MeasureString(cText, cf).Width + 16 + 16;
                    int Panel2Width = this.splitContainerForm.Panel2.Width;
                    int x = (this.splitContainerForm.Panel2.Width - strWidth) / 2;
                    pt[0] = new Point(0, height);
                    pt[1] = new Point(0, 3);
                    pt[2] = new Point(3, 0);
                    pt[3] = new Point(Panel2Width - 3, 0);
                    pt[4] = new Point(Panel2Width, 3);
                    pt[5] = new Point(Panel2Width, height);
                    pt[6] = new Point(0, height);
                    Brush solidBrush = SystemBrushes.ButtonHighlight;
                    g.FillPolygon(solidBrush, pt);
                    g.DrawIcon(cIcon, new Rectangle(x + 4, 2, 20, 20));
                    g.DrawString(cText, cf, cb, x + 24 + 4, 3);
                    cb.Dispose();
                    cf.Dispose();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }

        }

        #endregion
        /// <summary>
        /// 重写WndProc方法，用来处理映射给AgencyTraner插件注册
        /// </summary>
        /// <param name="m"></param>
        protected override void DefWndProc(ref System.Windows.Forms.Message m)
        {
            // For WM_COPYDATA, the structure is read from LParam, and the reply is 1 only when
            // logged in with a str field equal to the current trader ID; otherwise it is 0.
            // Message 1125 sets m_Ismessage and closes the window, so Frame_FormClosing skips its
            // confirmation. All other messages go to the base handler.
            try
            {
                switch (m.Msg)
                {
                    case 0x004A: // WM_COPYDATA
                        util.CopyDataStruct cds = new util.CopyDataStruct();
                        cds = (util.CopyDataStruct)m.GetLParam(cds.GetType());
                        if (m_bIsLogin && Global.Plugins.SysLogonInfo.TraderID.Equals(cds.str))
                        {
                            m.Result = new System.IntPtr(1);
                        }
                        else
                        {
                            m.Result = new System.IntPtr(0);
                        }
                        break;
                    case 1125:
                        this.m_Ismessage = true;
                        Close();
                        break;
                    default:
                        base.DefWndProc(ref m);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }

        private void Frame_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // KeyPreview is on, so the form sees these keys before its children. Alt+D hides
                // the tree and maximizes within the primary screen's working area. Alt+X shows the
                // tree and restores normal size, and Alt+Z toggles the tree like the collapse
                // label does.
                if (e.Alt && e.KeyCode == System.Windows.Forms.Keys.D)
                {
                    splitContainer1.Panel1Collapsed = true;
                    lbMinTreeView.Image = global::SysFrame.Properties.Resources.right;
                    this.MaximumSize = new Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
                    this.WindowState = FormWindowState.Maximized;
                }
                else if (e.Alt && e.KeyCode == System.Windows.Forms.Keys.X)
                {
                    splitContainer1.Panel1Collapsed = false;
                    lbMinTreeView.Image = global::SysFrame.Properties.Resources.left;
                    this.WindowState = FormWindowState.Normal;
                }
                else if (e.Alt && e.KeyCode == System.Windows.Forms.Keys.Z)
                {
                    if (splitContainer1.Panel1Collapsed)
                    {
                        splitContainer1.Panel1Collapsed = false;
                        lbMinTreeView.Image = global::SysFrame.Properties.Resources.left;
                    }
                    else
                    {
                        splitContainer1.Panel1Collapsed = true;
                        lbMinTreeView.Image = global::SysFrame.Properties.Resources.right;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }
        /// <summary>
        /// 登录超时
        /// </summary>
        private void InvokeFrameLogOut()
        {
            // Registered with LoginForm through SetFrameLogOut. It clears the panels, queues the
            // logout, resets encryption to None and marks the next Trade load as the first.
            try
            {

                this.splitContainerForm.Panel2Collapsed = true;
                RefreshPanel();
                logout();
                GlobalInfo.g_enIsEncrypt = enEncryptType.None;
                bfirst = true;
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }

        }

        /// <summary>
        /// 委托函数，用于重新加载系统
        /// </summary>
        private void InvokeReloding()
        {
            // Runs on the UI thread through ThreadReloading. After the notice, the session is
            // logged out, including the agency session.
            try
            {
                MessageBox.Show("交易日变更需重新登录，点击确定后注销！", "注销提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                this.splitContainerForm.Panel2Collapsed = true;
                RefreshPanel();
                logout();
                bfirst = true;
                SetAgencyLogOut();
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }
        }

        /// <summary>
        /// 线程，实现调用重新加载系统功能
        /// </summary>
        /// <param name="obj"></param>
        private void ThreadReloading(object obj)
        {
            // Runs on a pool thread, waits 100 ms, then runs InvokeReloding on the UI thread with
            // Invoke and blocks until it finishes.
            try
            {
                ReLoadHanlder reload = new ReLoadHanlder(InvokeReloding);
                if (reload != null)
                {
                    Thread.Sleep(100);
                    this.Invoke(reload);
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }
        }

        /// <summary>
        /// 重新配置界面
        /// </summary>
        private void ReLoading()
        {
            // Plugin reload callback; it returns at once and leaves the work to a pool thread.
            WaitCallback thSet = new WaitCallback(ThreadReloading);
            ThreadPool.QueueUserWorkItem(thSet, null);
        }

        /// <summary>
        /// 强制注销客户端
        /// </summary>
        private void LogOutUser()
        {
            // Forced logout, used by the plugin logout callback and by a failed first load. It
            // stops message blinking, clears the panels, queues the full logout and logs out
            // agency trading.
            ResetMessageTimer(this.m_oMessageTreeNode);
            this.splitContainerForm.Panel2Collapsed = true;
            RefreshPanel();
            logout();
            bfirst = true;
            SetAgencyLogOut();
        }

        private void LogOutThread(object obj)
        {
            InvokerefreshPanel killer = new InvokerefreshPanel(this.LogOutInvoke);
            this.Invoke(killer, new object[0]);
        }

        private void LogOutInvoke()
        {
            // Stops blinking and clears the panels. The full logout happens only when the selected
            // node is AgencyTrade, while the agency logout always runs.
            try
            {
                ResetMessageTimer(this.m_oMessageTreeNode);
                Logger.wirte(MsgType.INFOMATION, "注销1");
                this.splitContainerForm.Panel2Collapsed = true;
                RefreshPanel();
                Logger.wirte(MsgType.INFOMATION, "注销2");
                if (treeView.SelectedNode.Name.Equals("AgencyTrade"))
                {
                    logout();
                    bfirst = true;
                }
                Logger.wirte(MsgType.INFOMATION, "注销3");
                SetAgencyLogOut();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }
        /// <summary>
        /// 重绘事件
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // Minimized is never recorded, so m_oWindowState keeps the last visible state for
            // restoring.
            base.OnResize(e);
            if (WindowState == FormWindowState.Maximized)
            {
                this.m_oWindowState = FormWindowState.Maximized;
            }
            else if (WindowState == FormWindowState.Normal)
            {
                this.m_oWindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// 打开右下角的提示菜单
        /// </summary>
        private void OPenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // While messages blink, opening from the tray shows the Message view, and
            // SystemMessage also restores the window. Otherwise the window is only restored and
            // raised.
            EventArgs g_e = new EventArgs();
            if (timerMessage.Enabled)
            {
                SystemMessage(this, g_e);
            }
            else
            {
                WindowState = m_oWindowState;
                TopMost = true;
                TopMost = false;
            }
        }

        /// <summary>
        /// 退出客户端 菜单
        /// </summary>
        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing from the tray menu still goes through Frame_FormClosing and its
            // confirmation.
            this.Close();
        }

        /// <summary>
        /// 双击系统托盘打开客户端
        /// </summary>
        private void notifyIconSysFrame_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            EventArgs eve = new EventArgs();
            OPenToolStripMenuItem_Click(this, eve);
        }
        /// <summary>
        /// 正在加载中右下角 旋转图标显示
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="enable"></param>
        private void CheckUserLoading(int x, int y, bool enable)
        {
            // Moves the spinner to (x, y), shows and animates it when enable is true, and disables
            // the tree while it spins; callers hide it with (0, 0, false). The call is ignored
            // while the tree is locked.
            if (IsCheckUserLoading)
            {
                this.loadingCircle1.SetBounds(x, y, this.loadingCircle1.Width, this.loadingCircle1.Height);
                this.loadingCircle1.Visible = enable;
                this.loadingCircle1.Active = enable;
                this.treeView.Enabled = !enable;
            }
        }

        private void HandleCreated()
        {
            // Polls every 100 ms until the window handle exists. Pool threads call it before
            // BeginInvoke, which needs a handle.
            while (!this.IsHandleCreated)
            {
                Thread.Sleep(100);
            }
        }

        private void tShowEmergencyProclamation_Tick(object sender, EventArgs e)
        {
            // A new announcement form is created only while the static flag says none is showing,
            // so ticks do not stack windows.
            if (!EmergencyProclamationForm.s_bShowEmergencyProclamation)
            {
                EmergencyProclamationForm emergencyProclamationForm = new EmergencyProclamationForm(this.m_szAddress, this.m_bVisiblekey);
                emergencyProclamationForm.Icon = this.Icon;
                emergencyProclamationForm.Instance();
            }
        }

        /// <summary>
        /// 客户端更新信息统计
        /// </summary>
        /// <param name="type">logon(登录)-----logout(退出)</param>
        /// <param name="flag">bfirst:是否第一次加载  true:第一次登陆</param>
        private void ClientUpdateInfo(string type, bool flag)
        {
            try
            {
                #region 客户端更新信息
                // A true flag skips reporting entirely. The Systems section is read again for
                // ClientUpdateVisible (default false) and ClientUpdateServerAddress (default
                // empty). The report carries the trader ID, version info, environment name, server
                // version and identity type. A logon also sends the automatic link switch when
                // GlobalInfo.g_AutoLink is set. Errors are only logged, so closing and logout
                // carry on.
                if (!flag)
                {
                    bool bClientUpdateVisible = false;
                    string szClientUpdateServerAddress = string.Empty;
                    if (Global.Plugins.ConfigurationInfo.getSection("Systems").ContainsKey("ClientUpdateVisible"))
                    {
                        bClientUpdateVisible = bool.Parse(Global.Plugins.ConfigurationInfo.getSection("Systems")["ClientUpdateVisible"].ToString());
                    }
                    if (Global.Plugins.ConfigurationInfo.getSection("Systems").ContainsKey("ClientUpdateServerAddress"))
                    {
                        szClientUpdateServerAddress = Global.Plugins.ConfigurationInfo.getSection("Systems")["ClientUpdateServerAddress"].ToString();
                    }
                    ClientUpdate oClientUpdate = new ClientUpdate(szClientUpdateServerAddress, bClientUpdateVisible, Global.Plugins.SysLogonInfo.TraderID.ToString(),
                                        Global.Plugins.SysLogonInfo.VersionInfo.ToString(), Global.Plugins.SysLogonInfo.EnvironmentName.ToString(),
                                        GlobalInfo.g_oServerVersion.Version.ToString(), Global.Plugins.IdentityType.ToString()
                                        );
                    oClientUpdate.Instance(type);
                    if (type == "logon")
                    {
                        // 登录时同时上报客户端机器信息
                        oClientUpdate.InstanceClientInfo();
                    }
                    //客户端自动联网切换
                    if (type == "logon" && GlobalInfo.g_AutoLink)
                    {
                        oClientUpdate.InstanceAutoLink();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.ERROR, ex.Message);
            }
        }
        /// <summary>
        /// 退出客户端时，删除客户自定义网络设置
        /// </summary>
        private void DeleteCustomNet()
        {
            try
            {
                // Removes every child of CONFIG/COMPONENT except CurServer and CurEnvironmentKey,
                // then saves the file. Iterating backward keeps unvisited indices valid:
                // [CurServer, A, CurEnvironmentKey, B] loses B, then A.
                string szFile = "Config/SetNetWork.xml";
                if (File.Exists(szFile))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(szFile);
                    XmlNode xmlNode = xmlDoc.SelectSingleNode("CONFIG/COMPONENT");
                    XmlNodeList nodelist = xmlNode.ChildNodes;
                    for (int i = nodelist.Count - 1; i >= 0; i--)
                    {
                        XmlElement xe = (XmlElement)nodelist[i];
                        if (xe.Name != "CurServer" && xe.Name != "CurEnvironmentKey")
                        {
                            xmlNode.RemoveChild(xe);
                            nodelist = xmlNode.ChildNodes;
                        }
                    }
                    xmlDoc.Save(szFile);
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.ERROR, "删除客户自定义网络设置失败！--" + ex.Message);
            }
        }


        /// <summary>
        /// Minimizing while Panel1 has a single child arms m_bFirstActivated; ProgressCtrl alone
        /// while the first Trade form loads is one such case. Once ProgressCtrl is at index 0 with
        /// the form at index 1 and the window is normal or maximized again, message 0x8E9 is sent
        /// to that form once and the flag is cleared.
        /// </summary>
        private void Frame_SizeChanged(object sender, EventArgs e)
        {
            //窗体最小化时，恢复为初始状态
            if (splitContainerForm.Panel1.Controls.Count == 1 && this.WindowState == FormWindowState.Minimized)
            {
                this.m_bFirstActivated = true;
            }
            //加载进度显示期间窗体状态改变后，通知主窗体
            if (splitContainerForm.Panel1.Controls.Count > 1 && splitContainerForm.Panel1.Controls[0].Name.CompareTo("ProgressCtrl") == 0 && m_bFirstActivated)
            {
                if (this.WindowState == FormWindowState.Normal || this.WindowState == FormWindowState.Maximized)
                {
                    if (this.m_bFirstActivated)
                    {
                        System.Windows.Forms.Form showForm = (System.Windows.Forms.Form)this.splitContainerForm.Panel1.Controls[1];
                        SendMessage(showForm.Handle, 0x8E9, 0, 0);
                        this.m_bFirstActivated = false;
                    }
                }
            }
        }

        /// <summary>
        /// Carries the form and plugin from DisplayPluginForm through the worker's Argument and
        /// Result to RunWorkerCompleted.
        /// </summary>
        private class FormandPlugin
        {
            public System.Windows.Forms.Form form;
            public PluginInterface.IPlugin plugin;
        }

        private delegate void Del_ResetMessageTimerEvent(TreeNode treeNode);
        private delegate void Del_TreeLock(bool lockflag);
        public delegate void ReLoadHanlder();
        private delegate void del_ShowBox_Err(string msg);
        /// <summary>
        /// Returns object so that ShowBox_Notice's answer can come back through Invoke.
        /// </summary>
        private delegate object del_ShowBox_Notice();


        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// The timers, tray icon and tray menu are created with this container, so Dispose releases
        /// them together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label lbMinTreeView;
        private TreeViewEx treeView;
        private System.Windows.Forms.Timer zcjsTimer;
        /// <summary>
        /// WorkerReportsProgress is turned on in InitializeComponent, which the ReportProgress call
        /// in ShowProgress requires.
        /// </summary>
        private System.ComponentModel.BackgroundWorker LoginProgressWorker;
        private TradePlugin.ProgressControl ProgressCtrl;
        /// <summary>
        /// Panel1 hosts the docked plugin forms and ProgressCtrl. Panel2 starts collapsed and hosts
        /// the secondary form, which a plugin can lock down to a strip.
        /// </summary>
        private CustomSplitContainer splitContainerForm;
        private System.Windows.Forms.NotifyIcon notifyIconSysFrame;
        private System.Windows.Forms.ContextMenuStrip notifyIconSysFrameMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem OPenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem ExitToolStripMenuItem;
        private ToolsLibrary.LoadingCircle loadingCircle1;
        private System.Windows.Forms.Label zcjsLabel;
        private System.Windows.Forms.Panel zcjsPanel;
        private System.Windows.Forms.Timer timerMessage;
        private System.Windows.Forms.Timer timerStorageController;
        private System.Windows.Forms.Timer tShowEmergencyProclamation;
        private System.Windows.Forms.Timer t_update_timeout;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the window. splitContainer1's fixed left panel holds the tree and spinner, and
        /// its right panel holds splitContainerMain. That container's 6-pixel fixed left panel
        /// carries the collapse label, and its right panel holds the horizontal splitContainerForm.
        /// It also sets the timer intervals (blink 400 ms, statistics 60000 ms, update timeout 1000
        /// ms) and wires the form, tree, tray and worker events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Frame));
            splitContainerMain = new System.Windows.Forms.SplitContainer();
            lbMinTreeView = new System.Windows.Forms.Label();
            ProgressCtrl = new TradePlugin.ProgressControl();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.loadingCircle1 = new ToolsLibrary.LoadingCircle();
            zcjsTimer = new System.Windows.Forms.Timer(this.components);
            LoginProgressWorker = new System.ComponentModel.BackgroundWorker();
            notifyIconSysFrame = new System.Windows.Forms.NotifyIcon(this.components);
            notifyIconSysFrameMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            OPenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            ExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            zcjsLabel = new System.Windows.Forms.Label();
            zcjsPanel = new System.Windows.Forms.Panel();
            timerMessage = new System.Windows.Forms.Timer(this.components);
            timerStorageController = new System.Windows.Forms.Timer(this.components);
            tShowEmergencyProclamation = new System.Windows.Forms.Timer(this.components);
            t_update_timeout = new System.Windows.Forms.Timer(this.components);
            treeView = new SysFrame.TreeViewEx();
            splitContainerForm = new SysFrame.CustomSplitContainer();
            splitContainerMain.Panel1.SuspendLayout();
            splitContainerMain.Panel2.SuspendLayout();
            splitContainerMain.SuspendLayout();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            notifyIconSysFrameMenuStrip.SuspendLayout();
            zcjsPanel.SuspendLayout();
            splitContainerForm.SuspendLayout();
            SuspendLayout();
            //
            // splitContainerMain
            //
            splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainerMain.IsSplitterFixed = true;
            splitContainerMain.Location = new System.Drawing.Point(0, 0);
            splitContainerMain.Margin = new System.Windows.Forms.Padding(0);
            splitContainerMain.Name = "splitContainerMain";
            //
            // splitContainerMain.Panel1
            //
            splitContainerMain.Panel1.BackColor = System.Drawing.Color.Transparent;
            splitContainerMain.Panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            splitContainerMain.Panel1.Controls.Add(lbMinTreeView);
            splitContainerMain.Panel1.Resize += splitContainerMain_Panel1_Resize;
            splitContainerMain.Panel1MinSize = 0;
            //
            // splitContainerMain.Panel2
            //
            splitContainerMain.Panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            splitContainerMain.Panel2.Controls.Add(splitContainerForm);
            splitContainerMain.Size = new System.Drawing.Size(670, 603);
            splitContainerMain.SplitterDistance = 6;
            splitContainerMain.SplitterWidth = 1;
            splitContainerMain.TabIndex = 1;
            //
            // lbMinTreeView
            //
            lbMinTreeView.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            lbMinTreeView.Image = global::SysFrame.Properties.Resources.left;
            lbMinTreeView.Location = new System.Drawing.Point(1, 208);
            lbMinTreeView.Name = "lbMinTreeView";
            lbMinTreeView.Size = new System.Drawing.Size(6, 200);
            lbMinTreeView.TabIndex = 2;
            lbMinTreeView.MouseLeave += lbMinTreeView_MouseLeave;
            lbMinTreeView.Click += lbMinTreeView_Click;
            lbMinTreeView.MouseEnter += lbMinTreeView_MouseEnter;
            //
            // ProgressCtrl
            //
            ProgressCtrl.BackColor = System.Drawing.Color.Transparent;
            ProgressCtrl.Dock = System.Windows.Forms.DockStyle.Bottom;
            ProgressCtrl.Location = new System.Drawing.Point(0, 565);
            ProgressCtrl.Name = "ProgressCtrl";
            ProgressCtrl.Size = new System.Drawing.Size(651, 34);
            ProgressCtrl.TabIndex = 0;
            ProgressCtrl.Visible = false;
            //
            // splitContainer1
            //
            splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainer1.Location = new System.Drawing.Point(9, 28);
            splitContainer1.Margin = new System.Windows.Forms.Padding(0);
            splitContainer1.Name = "splitContainer1";
            //
            // splitContainer1.Panel1
            //
            splitContainer1.Panel1.Controls.Add(this.loadingCircle1);
            splitContainer1.Panel1.Controls.Add(treeView);
            //
            // splitContainer1.Panel2
            //
            splitContainer1.Panel2.BackColor = System.Drawing.Color.Transparent;
            splitContainer1.Panel2.Controls.Add(splitContainerMain);
            splitContainer1.Size = new System.Drawing.Size(864, 603);
            splitContainer1.SplitterDistance = 192;
            splitContainer1.SplitterWidth = 2;
            splitContainer1.TabIndex = 1;
            // 
            // loadingCircle1
            // 
            this.loadingCircle1.Active = false;
            this.loadingCircle1.BackColor = System.Drawing.Color.SteelBlue;
            this.loadingCircle1.Color = System.Drawing.Color.DarkOrange;
            this.loadingCircle1.InnerCircleRadius = 5;
            this.loadingCircle1.Location = new System.Drawing.Point(159, 497);
            this.loadingCircle1.Name = "loadingCircle1";
            this.loadingCircle1.NumberSpoke = 12;
            this.loadingCircle1.OuterCircleRadius = 11;
            this.loadingCircle1.RotationSpeed = 100;
            this.loadingCircle1.Size = new System.Drawing.Size(56, 36);
            this.loadingCircle1.SpokeThickness = 2;
            this.loadingCircle1.StylePreset = ToolsLibrary.LoadingCircle.StylePresets.MacOSX;
            this.loadingCircle1.TabIndex = 21;
            this.loadingCircle1.Visible = false;
            //
            // LoginProgressWorker
            //
            this.LoginProgressWorker.WorkerReportsProgress = true;
            this.LoginProgressWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.LoginProgressWorker_DoWork);
            this.LoginProgressWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.LoginProgressWorker_RunWorkerCompleted);
            this.LoginProgressWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.LoginProgressWorker_ProgressChanged);
            //
            // NotifyIcon
            //
            this.notifyIconSysFrame.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIconSysFrame.ContextMenuStrip = this.notifyIconSysFrameMenuStrip;
            this.notifyIconSysFrame.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIconSysFrame.Icon")));
            this.notifyIconSysFrame.Text = "notifyIcon1";
            this.notifyIconSysFrame.Visible = true;
            this.notifyIconSysFrame.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIconSysFrame_MouseDoubleClick);
            //
            // notifyIconSysFrameMenuStrip系统托盘菜单
            //
            this.notifyIconSysFrameMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OPenToolStripMenuItem,
            this.toolStripSeparator1,
            this.ExitToolStripMenuItem});
            this.notifyIconSysFrameMenuStrip.Name = "notifyIconSysFrameMenuStrip";
            this.notifyIconSysFrameMenuStrip.Size = new System.Drawing.Size(101, 54);
            //
            //OPenToolStripMenuItem ：打开
            //
            this.OPenToolStripMenuItem.Name = "OPenToolStripMenuItem";
            this.OPenToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.OPenToolStripMenuItem.Text = "打开";
            this.OPenToolStripMenuItem.Click += new System.EventHandler(this.OPenToolStripMenuItem_Click);
            //
            //toolStripSeparator1 ：分割线
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(97, 6);
            //
            //ExitToolStripMenuItem ：退出
            //
            this.ExitToolStripMenuItem.Name = "ExitToolStripMenuItem";
            this.ExitToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.ExitToolStripMenuItem.Text = "退出";
            this.ExitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_Click);
            //
            // zcjsLabel
            //
            zcjsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            zcjsLabel.AutoSize = true;
            zcjsLabel.ForeColor = System.Drawing.Color.Lime;
            zcjsLabel.Location = new System.Drawing.Point(783, 6);
            zcjsLabel.Name = "zcjsLabel";
            zcjsLabel.Size = new System.Drawing.Size(0, 14);
            zcjsLabel.TabIndex = 0;
            //
            // zcjsPanel
            //
            zcjsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            zcjsPanel.BackColor = System.Drawing.SystemColors.ControlText;
            zcjsPanel.Controls.Add(zcjsLabel);
            zcjsPanel.ForeColor = System.Drawing.Color.Blue;
            zcjsPanel.Location = new System.Drawing.Point(7, 610);
            zcjsPanel.Name = "zcjsPanel";
            zcjsPanel.Size = new System.Drawing.Size(866, 24);
            zcjsPanel.TabIndex = 7;
            zcjsPanel.Visible = false;
            //
            // timerMessage
            //
            timerMessage.Interval = 400;
            timerMessage.Tick += timerMessage_Tick;
            //
            // timerStorageController
            //
            timerStorageController.Interval = 60000;
            timerStorageController.Tick += StorageControllerSave_Tick;
            //
            // tShowEmergencyProclamation
            //
            tShowEmergencyProclamation.Tick += tShowEmergencyProclamation_Tick;
            t_update_timeout.Interval = 1000;
            t_update_timeout.Tick += t_update_timeout_Tick;
            //
            // treeView
            //
            treeView.BackColor = System.Drawing.Color.SteelBlue;
            treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            treeView.Font = new System.Drawing.Font("宋体", 10.75F);
            treeView.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            treeView.Indent = 20;
            treeView.ItemHeight = 30;
            treeView.LineColor = System.Drawing.Color.White;
            treeView.Location = new System.Drawing.Point(0, 0);
            treeView.Name = "treeView";
            treeView.ShowNodeToolTips = true;
            treeView.Size = new System.Drawing.Size(192, 603);
            treeView.TabIndex = 3;
            treeView.AfterSelect += treeView_AfterSelect;
            treeView.NodeMouseClick += treeView_NodeMouseClick;
            treeView.BeforeSelect += treeView_BeforeSelect;
            //
            // splitContainerForm
            //
            splitContainerForm.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            splitContainerForm.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerForm.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitContainerForm.Location = new System.Drawing.Point(0, 0);
            splitContainerForm.Name = "splitContainerForm";
            splitContainerForm.Orientation = System.Windows.Forms.Orientation.Horizontal;
            //
            // splitContainerForm.Panel1
            //
            splitContainerForm.Panel1.BackColor = System.Drawing.SystemColors.Control;
            splitContainerForm.Panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            //
            // splitContainerForm.Panel2
            //
            splitContainerForm.Panel2.Paint += splitContainerForm_Panel2_Paint;
            splitContainerForm.Panel2.MouseClick += splitContainerForm_Panel2_MouseClick;
            splitContainerForm.Panel2Collapsed = true;
            splitContainerForm.Size = new System.Drawing.Size(663, 603);
            splitContainerForm.SplitterDistance = 323;
            splitContainerForm.SplitterWidth = 2;
            splitContainerForm.TabIndex = 0;
            //
            // Frame
            //
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(880, 640);
            ControlBox = false;
            Controls.Add(splitContainer1);
            Controls.Add(zcjsPanel);
            Font = new System.Drawing.Font("宋体", 10F);
            KeyPreview = true;
            Name = "Frame";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Frame";
            Load += Frame_Load;
            SizeChanged += Frame_SizeChanged;
            FormClosed += Frame_FormClosed;
            FormClosing += Frame_FormClosing;
            KeyDown += Frame_KeyDown;
            Controls.SetChildIndex(zcjsPanel, 0);
            Controls.SetChildIndex(splitContainer1, 0);
            splitContainerMain.Panel1.ResumeLayout(false);
            splitContainerMain.Panel2.ResumeLayout(false);
            splitContainerMain.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            notifyIconSysFrameMenuStrip.ResumeLayout(false);
            zcjsPanel.ResumeLayout(false);
            zcjsPanel.PerformLayout();
            splitContainerForm.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
