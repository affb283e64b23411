/*
 * Runs the trading client's login dialog: it fills the environment list from the "Systems"
 * configuration section, restores the remembered account, obtains a captcha and, on login, hands
 * the entered credentials to the plugin's Logon on a thread-pool thread. The captcha source
 * depends on the global server protocol version: when it is unknown the version is queried first,
 * the old protocol gets a locally drawn four-digit image, and newer protocols fetch an image and
 * UUID from TradeLibrary. Background work runs through delegate BeginInvoke or ThreadPool, and
 * results come back to the UI thread by BeginInvoke or Invoke only once the window handle exists.
 * After a successful Logon, the agreement form, the settlement page and a forced password change
 * can each still refuse the login before DialogResult becomes OK. Environment changes save the
 * chosen key, reinitialize the plugins and refresh the captcha, but only after the Load event has
 * cleared _IsFirstLoad.
 */
namespace SysFrame
{
    using HttpTrade.Zenvovel.MEBS.Lib;
    using Microsoft.Win32;
    using PluginInterface;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Management;
    using System.Net;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using ToolsLibrary;
    using TradeInterface.Zenvovel.DataVO;

    /// <summary>
    /// Fields written by background work (m_szmessage, m_oVeriRespVO) are read by the UI-thread
    /// methods that are posted after EndInvoke returns, so each write finishes before its read.
    /// </summary>
    public class LoginForm : Form
    {
        //登录窗口坐标
        private const double labUsernameX = 0.043771043419837952d;
        private const double labUsernameY = 0.30102041363716125d;
        private const double labUsernameCX = 0.043771043419837952d;
        private const double labUsernameCY = 0.0714285746216774d;

        private const double labPasswordX = 0.043771043419837952d;
        private const double labPasswordY = 0.45918366312980652d;
        private const double labPasswordCX = 0.23905724287033081d;
        private const double labPasswordCY = 0.0714285746216774d;

        private const double lbVerifyCodeX = 0.043771043419837952d;
        private const double lbVerifyCodeY = 0.60714286565780640d;
        private const double lbVerifyCodeCX = 0.20202019810676575d;
        private const double lbVerifyCodeCY = 0.0714285746216774d;

        private const double usernameX = 0.31986531615257263d;
        private const double usernameY = 0.29081633687019348d;
        private const double usernameCX = 0.37037035822868347d;
        private const double usernameCY = 0.10714285820722580d;

        private const double passwordX = 0.31986531615257263d;
        private const double passwordY = 0.44897958636283875d;
        private const double passwordCX = 0.37162160873413086d;
        private const double passwordCY = 0.10714285820722580d;

        private const double tbVerifyCodeX = 0.31986531615257263d;
        private const double tbVerifyCodeY = 0.60204082727432251d;
        private const double tbVerifyCodeCX = 0.37037035822868347d;
        private const double tbVerifyCodeCY = 0.10714285820722580d;

        private const double buttonLoginX = 0.16161616146564484d;
        private const double buttonLoginY = 0.78061223030090332d;
        private const double buttonLoginCX = 0.17845118045806885d;
        private const double buttonLoginCY = 0.096938773989677429d;

        private const double buttonExitX = 0.43771043419837952d;
        private const double buttonExitY = 0.78061223030090332d;
        private const double buttonExitCX = 0.17845118045806885d;
        private const double buttonExitCY = 0.096938773989677429d;

        private const double userMemoryX = 0.74410772323608398d;
        private const double userMemoryY = 0.27551019191741943d;
        private const double userMemoryCX = 0.24242424964904785d;
        private const double userMemoryCY = 0.081632651388645172d;

        private const double userProtectX = 0.74410772323608398d;
        private const double userProtectY = 0.37244898080825806d;
        private const double userProtectCX = 0.24242424964904785d;
        private const double userProtectCY = 0.081632651388645172d;

        private const double pbVerifyCodeX = 0.71380472183227539d;
        private const double pbVerifyCodeY = 0.58673471212387085d;

        private const double loadingCircle1X = 0.85185188055038452d;
        private const double loadingCircle1Y = 0.015306122601032257d;

        private const double btSetNetWorkX = 0.71380472183227539d;
        private const double btSetNetWorkY = 0.78061223030090332d;
        private const double btSetNetWorkCX = 0.17845118045806885d;
        private const double btSetNetWorkCY = 0.096938773989677429d;

        /// <summary>
        /// Number of digits in the locally drawn captcha, and the length SetControlText allows in
        /// tbVerifyCode.
        /// </summary>
        private const int CODELENGTH = 4;

        /// <summary>
        /// Win32 values used by LoginForm_MouseDown: sending WM_SYSCOMMAND with SC_MOVE plus
        /// HTCAPTION starts a window move as though the caption bar were dragged, which this form
        /// lacks because its border style is None.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;

        #region 委托声明
        /// <summary>
        /// BooleanCallback matches EnableControls so Connect can Invoke it from the pool thread;
        /// the parameterless delegates let methods run through BeginInvoke/EndInvoke or Invoke.
        /// </summary>
        private delegate void BooleanCallback(bool enable, string info);
        private delegate void DelUpdatapic();
        private delegate void Del_GetVeriData();
        private delegate void Del_GetVersion();
        private delegate void DisPlayBalanceCallBack();
        private delegate void DisPlayCommitCallBack();
        public delegate void EventFrameLogOut();
        #endregion

        #region 变量声明
        /// <summary>
        /// 窗体退出前，触发的事件
        /// </summary>
        private EventFrameLogOut _EventFrameLogOut;

        /// <summary>
        /// Created in LoginForm_Load; Connect's failure path Invokes it, so a login attempt depends
        /// on Load having run first.
        /// </summary>
        private BooleanCallback enableControls;
        /// <summary>
        /// Read once when the form is built; supplies CurEnvironmentKey, UsernameMaxLength,
        /// ForceChangePassword, the commit and balance switches and ReportUrl.
        /// </summary>
        private Hashtable htConfig = Global.Plugins.ConfigurationInfo.getSection("Systems");
        private bool isUpdata;
        private PluginInterface.IPlugin myPlugin;
        /// <summary>
        /// Selects which resource string SetControlText loads for the password label; starts true.
        /// </summary>
        private bool bpasswordflag = true;
        /// <summary>
        /// Set only by the two-plugin constructor; when present it is initialized alongside or
        /// instead of myPlugin after network or environment changes.
        /// </summary>
        private PluginInterface.IPlugin tradePlugin;

        //登录框多加两个文本框 经纪商代码和经纪商密码
        private TextBox txBroker = new TextBox();
        /// <summary>
        /// Enabled and disabled together with the other inputs, and masked along with username
        /// while userProtect is checked.
        /// </summary>
        private TextBox txBrokerPassWord = new TextBox();
        //增加两个label跟文本框相对应
        private Label labBroker = new Label();
        private Label labBrokerPassWord = new Label();

        private ServerProtocolVersion m_oServerProtocolVersion = new ServerProtocolVersion();
        #endregion

        #region 控件声明
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.Button buttonLogin;
        private System.Windows.Forms.TextBox password;
        private System.Windows.Forms.TextBox username;
        private System.Windows.Forms.Label labPassword;
        private System.Windows.Forms.Label labUsername;
        private System.Windows.Forms.CheckBox userProtect;
        private System.Windows.Forms.CheckBox userMemory;
        private System.Windows.Forms.PictureBox pbVerifyCode;
        private System.Windows.Forms.TextBox tbVerifyCode;
        private System.Windows.Forms.Label lbVerifyCode;
        private ToolsLibrary.LoadingCircle loadingCircle1;
        private System.Windows.Forms.Button btSetNetWork;
        private System.Windows.Forms.ComboBox cbEnvrionment;
        private System.Windows.Forms.Label labEnvrionment;
        private ToolsLibrary.LoadingCircle lc_image;
        private System.Windows.Forms.Label forgePwd;
        #endregion

        //指定登录机构类型
        private bool _IsAgency = false;

        #region 函数
        /// <summary>
        /// The order is required: InitEnvrionment fills cbEnvrionment before BindEnvironment
        /// selects the saved environment, and both run while _IsFirstLoad is still true, so the
        /// selection events only reload auto-link settings. The handle is then forced so that
        /// updatePic's callbacks can post back. Agency logins initialize the plugin at the end;
        /// BindEnvironment may already have done so when the saved key was not found.
        /// </summary>
        public LoginForm(IPlugin plugin, bool isAgencyLogin)
        {
            InitializeComponent();
            _IsAgency = isAgencyLogin;
            // BindEnvironment initializes myPlugin again when the saved key matches no item.
            myPlugin = plugin;
            InitEnvrionment();
            BindEnvironment();
            // 先创建窗口句柄：验证码查询的回调只在句柄存在时更新界面，本机服务器应答很快
            CreateHandle();
            updatePic();
            if (_IsAgency)
            {
                myPlugin.Initialize();
            }
        }

        /// <summary>
        /// Loads a captcha according to GlobalInfo.g_oServerVersion.enumVersion. A visible lc_image
        /// means a version query is still pending, so calling again in that state does nothing.
        /// None shows the spinner, locks the environment list and network button and queries the
        /// version in the background, and UpdateVersion later picks the captcha. Old draws a local
        /// code. New or higher fetches the server image in the background. Errors are shown and
        /// logged.
        /// </summary>
        private void updatePic()
        {
            try
            {
                if (!lc_image.Visible)
                {
                    //先获取版本，版本控制
                    if (GlobalInfo.g_oServerVersion.enumVersion == emServerProtocolVersion.None)
                    {
                        // The old image is cleared first, so the login check sees no captcha until
                        // a new one arrives.
                        pbVerifyCode.Image = null;
                        lc_image.Visible = true;
                        lc_image.Active = true;

                        //联网获取服务器信息
                        cbEnvrionment.Enabled = false;
                        btSetNetWork.Enabled = false;

                        Del_GetVersion eventDelegate2 = new Del_GetVersion(Del_GetVersionMethd);//当网络没有配置正确时，线程起动会花很长时间，而在线程外起动则不会
                        // The callback runs on a pool thread after the query and only posts
                        // UpdateVersion to the UI thread.
                        eventDelegate2.BeginInvoke(new AsyncCallback(Del_GetVersionMethd_CallBack), eventDelegate2);
                    }
                    else if (GlobalInfo.g_oServerVersion.enumVersion == emServerProtocolVersion.Old)
                    {
                        pbVerifyCode.Image = null;
                        //2008柜台旧协议
                        randomCode = CreateRandomCode(CODELENGTH);
                        // The digits go into the randomCode field and into the bitmap shown in
                        // pbVerifyCode.
                        CreateImage(randomCode);
                    }
                    else if (GlobalInfo.g_oServerVersion.enumVersion >= emServerProtocolVersion.New)
                    {
                        pbVerifyCode.Image = null;
                        //2010 柜台用CapchaUtil获取的接口
                        Del_GetVeriData eventDelegatetbs = new Del_GetVeriData(Del_GetVeriMethd);
                        // Del_GetVeriMethd stores the response in m_oVeriRespVO; the callback then
                        // shows its image.
                        eventDelegatetbs.BeginInvoke(new AsyncCallback(Del_GetVeriMethd_CallBack), eventDelegatetbs);
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }

        }

        //查询连接版本线程
        private void Del_GetVersionMethd()
        {
            // Runs on a pool thread. m_szmessage is cleared first so that text from an earlier
            // query is not shown again; GetProtocolVersion can write error text into it through
            // ref. When IsGetVersion is false no query is made, and UpdateVersion goes on with
            // whatever version the global already holds.
            TradeLibrary tradeLib = TradeLibrary.GetInstance();
            //查询连接版本
            m_szmessage = string.Empty;
            if (GlobalInfo.g_oAnalyzeVersion.IsGetVersion)
            {
                tradeLib.GetProtocolVersion(ref m_szmessage);
            }
        }

        //查询连接版本回调
        private void Del_GetVersionMethd_CallBack(IAsyncResult async)
        {
            Del_GetVersion eventDelegate = (Del_GetVersion)async.AsyncState;
            // EndInvoke completes the asynchronous call, and any exception thrown by the worker is
            // rethrown here on the pool thread.
            eventDelegate.EndInvoke(async);

            // Without a handle there is no window for BeginInvoke to post to, so UpdateVersion is
            // skipped.
            if (this.IsHandleCreated)
            {
                //更新界面
                this.BeginInvoke(new MethodInvoker(UpdateVersion));
            }
        }

        /// <summary>
        /// Error text from the version query, written on the worker thread and read by
        /// UpdateVersion on the UI thread.
        /// </summary>
        private string m_szmessage = string.Empty;
        /// <summary>
        /// Runs on the UI thread after the version query. It first undoes updatePic's busy state
        /// and then reports any error text. With a null global version the captcha stays empty; Old
        /// draws the local code, and New or higher starts the server fetch. If the version is still
        /// None, neither branch runs and no captcha appears, so a non-agency login stops at the
        /// captcha check.
        /// </summary>
        private void UpdateVersion()
        {
            lc_image.Visible = false;
            lc_image.Active = false;

            cbEnvrionment.Enabled = true;
            btSetNetWork.Enabled = true;

            if (m_szmessage.Length != 0)
            {
                MessageBox.Show(m_szmessage, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            //未获取到服务器版本
            if (GlobalInfo.g_oServerVersion == null)
            {
                pbVerifyCode.Image = null;
                return;
            }
            if (GlobalInfo.g_oServerVersion.enumVersion == emServerProtocolVersion.Old)
            {
                //2008柜台旧协议
                pbVerifyCode.Image = null;
                randomCode = CreateRandomCode(CODELENGTH);
                CreateImage(randomCode);
            }
            else if (GlobalInfo.g_oServerVersion.enumVersion >= emServerProtocolVersion.New)
            {
                //2010 柜台用CapchaUtil获取的接口
                pbVerifyCode.Image = null;
                Del_GetVeriData eventDelegatetbs = new Del_GetVeriData(Del_GetVeriMethd);
                eventDelegatetbs.BeginInvoke(new AsyncCallback(Del_GetVeriMethd_CallBack), eventDelegatetbs);
            }
        }


        //查询验证码线程
        private void Del_GetVeriMethd()
        {
            // Runs on a pool thread; the result replaces m_oVeriRespVO, which Connect later reads
            // for VALID_UUID.
            TradeLibrary tradeLib = TradeLibrary.GetInstance();
            //查询验证码
            m_oVeriRespVO = tradeLib.GetVerificationCode();
        }

        //查询验证码--回调
        private void Del_GetVeriMethd_CallBack(IAsyncResult async)
        {
            Del_GetVeriData eventDelegate = (Del_GetVeriData)async.AsyncState;
            // Same pattern as the version callback: the call completes on the pool thread, and the
            // UI update is posted only when a handle exists.
            eventDelegate.EndInvoke(async);

            if (this.IsHandleCreated)
            {
                //更新界面验证码
                this.BeginInvoke(new MethodInvoker(UpdatePicByServerData));
            }
        }


        /// <summary>
        /// Latest server captcha response, written by Del_GetVeriMethd; UpdatePicByServerData shows
        /// its image, and Connect sends its VALID_UUID with the typed code.
        /// </summary>
        private VerificationCodeResponseVO m_oVeriRespVO = new VerificationCodeResponseVO();

        //根据服务器的图片刷新验证码
        private void UpdatePicByServerData()
        {
            // A missing response or image leaves the box empty, which buttonLogin_Click treats as
            // a captcha failure for non-agency logins.
            if (m_oVeriRespVO == null || m_oVeriRespVO.m_VerificationCode == null)
            {
                pbVerifyCode.Image = null;
                return;
            }

            pbVerifyCode.Image = m_oVeriRespVO.m_VerificationCode;

        }

        //登录时使用
        public LoginForm(IPlugin plugin, IPlugin plugin2)
            : this(plugin, false)
        {
            // Runs after the main constructor, so the first captcha request and any initialization
            // in BindEnvironment have already happened with myPlugin alone; tradePlugin matters
            // only for later network or environment changes.
            tradePlugin = plugin2;
        }

        /// <summary>
        /// 窗体退出前，触发的事件
        /// </summary>
        /// <param name="eventFrameLogOut"></param>
        public void SetFrameLogOut(EventFrameLogOut eventFrameLogOut)
        {
            this._EventFrameLogOut = eventFrameLogOut;
        }

        /// <summary>
        /// 生成验证码字符
        /// </summary>
        /// <param name="length">要生成的验证码位数</param>
        /// <returns></returns>
        private string CreateRandomCode(int length)
        {
            string randomCode = string.Empty;
            try
            {
                var rand = new Random();
                // A length of zero or less skips the loop and returns an empty string.
                for (int i = 0; i < length; i++)
                {
                    int k = rand.Next();
                    // Random.Next() is never negative, so k % 10 lies in 0 to 9 and is added to
                    // '0'. Example: k = 1234567 gives 7, appended as '7'; a length of 4 yields
                    // four such digits.
                    char chr = (char)('0' + (ushort)(k % 10));
                    randomCode += chr;
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
            return randomCode;
        }

        /// <summary>
        /// Digits last drawn by CreateImage in the old-protocol path.
        /// </summary>
        private string randomCode = "";

        /// <summary>
        /// 创建图片验证码
        /// </summary>
        private void CreateImage(string randomCode)
        {
            const int MAX_ANGLE = 45;  //正负45度变化

            try
            {
                int rndAngle;
                // Width is 21 pixels per character and height 28, so a four-digit code gives an 84
                // by 28 bitmap.
                int imgLen = randomCode.Length * 21; //图片验证码的宽度取值为21*验证码的位数  

                Bitmap imgCode = new Bitmap(imgLen, 28);
                Graphics g = Graphics.FromImage(imgCode);

                g.Clear(Color.AliceBlue); //绘制背景图  

                //画图片的边框线  
                using (Pen penBorder = new Pen(Color.Black, 0))
                    g.DrawRectangle(penBorder, 0, 0, imgCode.Width - 1, imgCode.Height - 1);

                //设置抗锯齿
                g.SmoothingMode = SmoothingMode.AntiAlias;

                Random rand = new Random();

                //给图片加干扰点
                Pen pneGreen = new Pen(Color.LightGray, 0);//当width设置为0时，这条线的宽像素为1，所以特别细。  
                // Fifty 1-by-1 light-gray rectangles at random positions act as noise; Next's
                // upper bound is exclusive, so every point starts inside the bitmap.
                for (int i = 0; i < 50; i++)
                {
                    int randx = rand.Next(0, imgCode.Width);
                    int randy = rand.Next(0, imgCode.Height);
                    g.DrawRectangle(pneGreen, randx, randy, 1, 1);
                }
                pneGreen.Dispose();

                char[] chars = randomCode.ToCharArray();  //将字符串转换成字符数组  
                //文字水平排列方式   
                StringFormat format = new StringFormat(StringFormatFlags.NoClip);
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                //定义颜色   
                Color[] c ={ Color.Black, Color.Red, Color.DarkBlue, Color.Green,
          Color.Orange, Color.Brown, Color.DarkCyan, Color.Purple };
                //定义字体  
                string[] fonts ={ "Verdana", "Microsoft Sans Serif", "Comic Sans MS", "Arial", "宋体" };

                //随机输出字符  
                for (int i = 0; i < chars.Length; i++)
                {
                    // cindex ranges from 0 to 6 and findex from 0 to 4, both picked again for each
                    // character.
                    int cindex = rand.Next(7);
                    int findex = rand.Next(5);

                    Font f = new System.Drawing.Font(fonts[findex], 13, System.Drawing.FontStyle.Bold);   //字体   
                    Brush b = new System.Drawing.SolidBrush(c[cindex]);   //颜色   

                    // Each character is drawn in its own rotated frame: translate by (16,16),
                    // rotate, draw centred at (1,1), rotate back, then translate by (2,-16). The
                    // net shift per character is (18,0), so four centres fall near x = 17, 35, 53
                    // and 71 at y = 17, all inside the 84-pixel width.
                    Point dot = new Point(16, 16);

                    // Next(-45, 45) excludes the upper bound, so the tilt runs from -45 to 44
                    // degrees.
                    rndAngle = rand.Next(-MAX_ANGLE, MAX_ANGLE); //角度  

                    g.TranslateTransform(dot.X, dot.Y);
                    g.RotateTransform(rndAngle);

                    g.DrawString(chars[i].ToString(), f, b, 1, 1, format); //在指定位置画字符串  

                    g.RotateTransform(-rndAngle);
                    g.TranslateTransform(2, -dot.Y);
                    f.Dispose();
                    b.Dispose();
                }
                g.Dispose();
                format.Dispose();

                // The bitmap is not disposed here because pbVerifyCode keeps displaying it.
                pbVerifyCode.Image = imgCode;
            }
            catch (ArgumentException)
            {
                // Only ArgumentException is handled; GDI+ raises it, among other cases, for a
                // zero-width bitmap built from an empty code.
                MessageBox.Show("创建图片错误。");
                Logger.wirte(MsgType.Error, "创建图片错误。");
                return;
            }
        }

        private void pbVerifyCode_Click(object sender, EventArgs e)
        {
            // Clicking the image requests a new captcha; the click does nothing while a version
            // query is pending.
            updatePic();
        }

        private void LoginForm_Load(object sender, EventArgs e)
        {
            try
            {
                GlobalInfo.g_bIsBroker = false;

                // Turns off the HTTP "Expect: 100-continue" handshake for later requests made
                // through ServicePointManager, so request bodies are sent without waiting for an
                // interim reply.
                System.Net.ServicePointManager.Expect100Continue = false;
                this.enableControls = new BooleanCallback(this.EnableControls);
                SetControlText(bpasswordflag);
                // From here on, an environment change saves the key, reinitializes the plugins and
                // refreshes the captcha.
                _IsFirstLoad = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Selects the environment whose key matches the saved CurEnvironmentKey, ignoring case;
        /// this raises SelectedIndexChanged. Example: a saved "prod" matches an item keyed "PROD".
        /// When no item matches, or htConfig is null, the first item chosen by InitEnvrionment
        /// stays selected, its key is written back to the configuration and myPlugin is initialized
        /// for it.
        /// </summary>
        private void BindEnvironment()
        {
            bool EnvFind = false;
            string urlAdd = string.Empty;
            if (htConfig != null)
            {
                string curKey = htConfig["CurEnvironmentKey"].ToString();
                for (int i = 0; i < cbEnvrionment.Items.Count; i++)
                {
                    EnvCBListItem listItem = (EnvCBListItem)cbEnvrionment.Items[i];
                    if (listItem.Key.ToLower().CompareTo(curKey.ToLower()) == 0)
                    {
                        cbEnvrionment.SelectedIndex = i;
                        urlAdd = listItem.Value;
                        EnvFind = true;
                        break;
                    }
                }
            }
            //防止配置文件错误，默认配置第一个。
            if (!EnvFind)
            {
                string curKey = ((EnvCBListItem)cbEnvrionment.SelectedItem).Key;
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurEnvironmentKey", curKey);
                //切换环境，调用一次插件初始化。
                if (myPlugin != null)
                {
                    myPlugin.Initialize();
                }
            }
        }

        /// <summary>
        /// Parses the Envrionment setting: entries are separated by '|', empty ones are dropped,
        /// and each entry is split on ':' into key, value and an optional version. Version "2"
        /// makes a New item; any other version, or none, makes an Old item. Example:
        /// "A:First:2|B:Second" gives A as New and B as Old. Index 0 is then selected, which raises
        /// SelectedIndexChanged.
        /// </summary>
        private void InitEnvrionment()
        {
            try
            {
                cbEnvrionment.Items.Clear();

                //获取环境配置
                Hashtable hashTable = Global.Plugins.ConfigurationInfo.getSection("Systems");

                string szEnvrionmentString = hashTable["Envrionment"].ToString();
                //将环境配置转化为数组
                string[] envrionments = szEnvrionmentString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var ev in envrionments)
                {
                    //分割名称和Key值
                    string[] kvs = ev.Split(':');
                    // An entry without ':' has one part, so kvs[1] throws; the catch only logs it,
                    // so the items added before remain and the default selection is skipped.
                    string key = kvs[0];
                    string value = kvs[1];
                    string version = "1";
                    if (kvs.Length > 2)
                    {
                        version = kvs[2];
                    }
                    EnvCBListItem cBListItem = null;
                    if (version == "2")
                    {
                        cBListItem = new EnvCBListItem(value, key, enServerVersion.New);
                    }
                    else
                    {
                        cBListItem = new EnvCBListItem(value, key, enServerVersion.Old);
                    }
                    cbEnvrionment.Items.Add(cBListItem);
                }
                //第一个为默认选中
                cbEnvrionment.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Logger.wirte(ex);
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: account, password, captcha
        /// availability, then the typed code. Agency logins skip both captcha checks. When all
        /// checks pass, it records environment, output folder and tick time in SysLogonInfo,
        /// removes an old message file and hands the rest to Connect on a pool thread, leaving the
        /// inputs disabled until Connect reports back.
        /// </summary>
        private void buttonLogin_Click(object sender, EventArgs e)
        {
            try
            {

                bool pass = true;
                if (username.Text.Trim().Equals(""))
                {
                    MessageBox.Show("请输入交易账号！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    username.Focus();
                    pass = false;
                }
                else if (password.Text.Trim().Equals(""))
                {
                    MessageBox.Show("请输入密码！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    password.Focus();
                    pass = false;
                }
                else if (pbVerifyCode.Image == null || m_oVeriRespVO == null )
                {
                    //机构端不需要验证验证码 直接登录
                    if (!_IsAgency)
                    {
                        MessageBox.Show("验证码获取失败,请点击刷新！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        pass = false;
                    }
                }
                else if (tbVerifyCode.Text.Trim().Equals("") && !_IsAgency)
                {
                    MessageBox.Show("请输入验证码！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    tbVerifyCode.Focus();
                    pass = false;
                }

                if (!pass)
                {
                    return;
                }

                LogonInfo oInfo = Global.Plugins.SysLogonInfo;
                oInfo.UserOutPath = Environment.CurrentDirectory + "\\UserFile\\" + cbEnvrionment.Text.Trim() + "\\" + username.Text.Trim();
                Global.Plugins.SysLogonInfo.EnvironmentName = cbEnvrionment.Text.Trim(); //所在环境 
                Global.Plugins.SysLogonInfo.DateTimeTicks = DateTime.Now.Ticks.ToString();
                if (File.Exists(Global.Plugins.SysLogonInfo.UserOutPath + "\\yjmessage" + username.Text.Trim() + ".xml"))
                {
                    File.Delete(Global.Plugins.SysLogonInfo.UserOutPath + "\\yjmessage" + username.Text.Trim() + ".xml"); //删除文件
                }
                // The "null" text matches neither special message in EnableControls, so no field
                // is cleared.
                EnableControls(false, "null");
                WaitCallback thdMethod = new WaitCallback(Connect);
                ThreadPool.QueueUserWorkItem(thdMethod);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                EnableControls(true, "null");
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            // buttonExit also carries DialogResult.Cancel from the designer, so a modal caller
            // sees Cancel.
            this.Close();
        }

        private void LoginForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void CloseForm()
        {
            Close();
            base.Dispose();
        }

        /// <summary>
        /// Applies skin and texts after load: when the background resource exists, the bitmap goes
        /// to BitmapRegion.CreateControlRegion; label and button texts come from resources; then
        /// the login and exit buttons are sized 53 by 19 with image backgrounds and empty text.
        /// readUsername restores the remembered account and both checkboxes, and the captcha box is
        /// limited to CODELENGTH characters.
        /// </summary>
        private void SetControlText(bool b)
        {
            try
            {
                BitmapRegion oBmpRegion = new BitmapRegion();
                string bitmapKey = "TradeImg_TradeLoginBG";
                object myObject = Global.Plugins.SysResourceManager.GetObject(bitmapKey);
                if (myObject != null)
                {
                    Bitmap bitmapBG = new Bitmap((Image)myObject);
                    BitmapRegion.CreateControlRegion(this, bitmapBG);
                }

                labUsername.Text = "交易账号";
                if (bpasswordflag)
                {
                    labPassword.Text = GlobalInfo.g_oMELNOTORResourceManager.GetString("PMESStr_LF_LABPASSWORD");
                }
                else
                {
                    labPassword.Text = Global.Plugins.SysResourceManager.GetString("TradeStr_LAB_PASSWORD");
                }
                labPassword.Text = "密码";
                buttonLogin.Text = Global.Plugins.SysResourceManager.GetString("TradeStr_BUTTON_LOGIN");
                buttonExit.Text = Global.Plugins.SysResourceManager.GetString("TradeStr_BUTTON_EXIT");
                readUsername();
                buttonLogin.Height = 19;
                buttonLogin.Width = 53;
                buttonLogin.Text = "";
                buttonExit.Height = 19;
                buttonExit.Width = 53;
                buttonExit.Text = "";
                buttonLogin.BackgroundImage = (Image)Global.Plugins.SysResourceManager.GetObject("TradeImg_dl_btn");
                buttonExit.BackgroundImage = (Image)Global.Plugins.SysResourceManager.GetObject("TradeImg_tc_btn");
                btSetNetWork.BackgroundImage = (Image)ToolsLibrary.GlobalInfo.g_oMELNOTORResourceManager.GetObject("wlsz_btn.gif");

                Icon = Global.Plugins.SystemIcon;
                username.MaxLength = Tools.ObjToInt(htConfig["UsernameMaxLength"]);

                loadingCircle1.Visible = false;

                //验证码长度
                tbVerifyCode.MaxLength = CODELENGTH;
                forgePwd.Visible = true;
                username.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Blocks the calling thread, polling every 100 ms, until the window handle exists; Connect
        /// calls it from the pool thread because the Invoke calls that follow need a handle.
        /// </summary>
        private void HandleCreated()
        {
            while (!IsHandleCreated)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Toggles all inputs as a group and shows loadingCircle1 exactly while they are disabled.
        /// The info text is compared with two exact server messages: a wrong password clears
        /// password and code and focuses the password box, and an unknown account clears account
        /// and code and focuses the account box. Any other text, such as "null", changes no field.
        /// </summary>
        private void EnableControls(bool enable, string info)
        {
            try
            {
                //经纪商代码和经纪商密码 登录成功不成功时候便于回显
                txBroker.Enabled = enable;
                txBrokerPassWord.Enabled = enable;

                this.username.Enabled = enable;
                this.password.Enabled = enable;
                tbVerifyCode.Enabled = enable;
                userMemory.Enabled = enable;
                userProtect.Enabled = enable;
                pbVerifyCode.Enabled = enable;

                buttonLogin.Enabled = enable;

                loadingCircle1.Visible = !enable;
                loadingCircle1.Active = !enable;
                btSetNetWork.Enabled = enable;
                cbEnvrionment.Enabled = enable;
                if (info.Equals("登录失败！交易密码输入有误！"))
                {
                    password.Text = "";
                    tbVerifyCode.Text = "";
                    password.Focus();
                }
                else if (info.Equals("登录失败！交易代码不存在！"))
                {
                    username.Text = "";
                    tbVerifyCode.Text = "";
                    username.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Runs on a pool thread. It copies the typed account, password, code and captcha UUID,
        /// plus the global version string, into SysLogonInfo, then calls myPlugin.Logon, which
        /// returns a message through ref. On success the account is remembered, the agreement form
        /// and, for the "Trade" plugin, the settlement page run on the UI thread, and a password
        /// change is required when ChgPWD is "1". Setting DialogResult ends a modal dialog: No for
        /// any refusal, OK when every step passes.
        /// </summary>
        public void Connect(object obj)
        {
            Global.Plugins.SysLogonInfo.TraderID = username.Text.Trim();
            Global.Plugins.SysLogonInfo.Password = password.Text.Trim();
            Global.Plugins.SysLogonInfo.m_szVeridCode = tbVerifyCode.Text.Trim();
            Global.Plugins.SysLogonInfo.m_szVeridUUID = m_oVeriRespVO == null ? string.Empty : m_oVeriRespVO.VALID_UUID;
            Global.Plugins.SysLogonInfo.VersionInfo = GlobalInfo.g_szSystemVersion;

            bool flag = false;
            string loginRespMsg = string.Empty;

            flag = myPlugin.Logon(ref loginRespMsg);


            Logger.wirte(MsgType.Normal, "登录返回信息：" + flag + "  " + loginRespMsg);
            if (flag)
            {
                // The account is remembered as soon as Logon succeeds, before the agreement and
                // settlement steps get a chance to refuse.
                recordUsername(username.Text.Trim());
                try
                {
                    //弹出协议框
                    DisPlayCommitCallBack disCommitDelegate = new DisPlayCommitCallBack(displayCommit);
                    // Invoke waits for displayCommit to finish on the UI thread, so commitAgree is
                    // already set when it is tested below.
                    this.Invoke(disCommitDelegate);
                    if (!commitAgree)
                    {
                        this.DialogResult = DialogResult.No;
                        return;
                    }
                    //弹出结算单
                    if (myPlugin.Name == "Trade")
                    {
                        DisPlayBalanceCallBack disBalanceDelegate = new DisPlayBalanceCallBack(displayBalance);
                        this.Invoke(disBalanceDelegate);
                        if (!balanceAgree)
                        {
                            this.DialogResult = DialogResult.No;
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    // An exception from either step counts as a refusal.
                    this.DialogResult = DialogResult.No;
                    return;
                }
                if (Global.Plugins.SysLogonInfo.ChgPWD.Equals("1"))
                {
                    MessageBox.Show("您还未修改原始密码，为了您的交易安全，请及时修改！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The ForceChangePassword setting is passed to ChangePW; closing that dialog
                    // with No logs the user off below.
                    ChangePW loginChangePW = new ChangePW(myPlugin, Tools.StrToBool((string)htConfig["ForceChangePassword"], false));
                    loginChangePW.ShowDialog();
                    if (loginChangePW.DialogResult == DialogResult.No)
                    {
                        MessageBox.Show("对不起您没有修改密码，系统注销", "无法连接", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        myPlugin.Dispose();
                        this.DialogResult = DialogResult.No;
                        return;
                    }
                }

                this.DialogResult = DialogResult.OK;

            }
            else
            {
                if (loginRespMsg == "")
                {
                    // An empty message is replaced with a general network-or-service failure text.
                    loginRespMsg = "登录失败，可能网络配置有误或者服务已停止！";
                }
                MessageBox.Show(loginRespMsg, "无法连接", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // Waits for the handle so the Invoke calls below have a target; EnableControls
                // then re-enables the inputs and clears fields for the known failure texts.
                HandleCreated();
                this.Invoke(enableControls, new object[] { true, loginRespMsg });
                //登录失败则刷新验证码
                this.Invoke(new DelUpdatapic(updatePic));
                // None keeps the form open for another attempt.
                this.DialogResult = DialogResult.None;
            }
        }


        /// <summary>
        /// True only for a non-empty string whose bytes all lie in 48 to 57, the ASCII digits.
        /// ASCIIEncoding turns non-ASCII characters into '?', which also fails, so a full-width
        /// digit returns false. Example: "4096" is true, "12a" false, and null or empty false.
        /// </summary>
        private static bool IsNumeric(string str)
        {
            try
            {
                if (str == null || str.Length == 0)    //验证这个参数是否为空 
                    return false;                           //是，就返回False 
                ASCIIEncoding ascii = new ASCIIEncoding();//new ASCIIEncoding 的实例 
                byte[] bytestr = ascii.GetBytes(str);         //把string类型的参数保存到数组里 

                foreach (byte c in bytestr)                   //遍历这个数组里的内容 
                {
                    if (c < 48 || c > 57)                          //判断是否为数字 
                        return false;                              //不是，就返回False 
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
                return false;
            }
            return true;                                          //都是数字，就返回True 
        }

        /// <summary>
        /// Accepts only ASCII letters, bytes 65 to 90 ('A' to 'Z') and 97 to 122 ('a' to 'z'); the
        /// second test rejects 91 to 96, the symbols between the two ranges. Example: "Ab" is true,
        /// while "A_b" is false because '_' is 95.
        /// </summary>
        private static bool IsAlphabet(string str)
        {
            try
            {
                if (str == null || str.Length == 0)    //验证这个参数是否为空 
                {
                    return false;                           //是，就返回False 
                }
                ASCIIEncoding ascii = new ASCIIEncoding();//new ASCIIEncoding 的实例 
                byte[] bytestr = ascii.GetBytes(str);         //把string类型的参数保存到数组里 

                foreach (byte c in bytestr)                   //遍历这个数组里的内容 
                {
                    if (c < 65 || c > 122)                         //判断是否为字母 
                    {
                        return false;
                    }
                    if (c > 90 && c < 97)//判断是否为字母 
                    {
                        return false;                              //不是，就返回False 
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
                return false;
            }
            return true;                                          //都是字母，就返回True 
        }

        /// <summary>
        /// Set to false when the agreement is declined; Connect reads it after displayCommit
        /// returns.
        /// </summary>
        private bool commitAgree = true;
        /// <summary>
        /// Shows CommitForm only when IsDisplayCommit is true, FirstLogon is true (its default) and
        /// IsDisplayCommitday differs from today's short date string. Declining with No disposes
        /// myPlugin and clears commitAgree; any other result, or not showing the form, leaves the
        /// flag as it was.
        /// </summary>
        private void displayCommit()
        {
            try
            {
                bool isDisplayCommit = Tools.StrToBool((string)htConfig["IsDisplayCommit"], false);
                bool firstLogin = Tools.StrToBool((string)htConfig["FirstLogon"], true);
                string commitday = (string)htConfig["IsDisplayCommitday"];
                if (isDisplayCommit)
                {
                    if (firstLogin)
                    {
                        if (!commitday.Equals(DateTime.Now.Date.ToShortDateString()))
                        {
                            CommitForm commitForm = new CommitForm();
                            commitForm.ShowDialog();
                            if (commitForm.DialogResult == DialogResult.No)
                            {
                                myPlugin.Dispose();
                                this.commitAgree = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }
        /// <summary>
        /// Set to false when the settlement page is declined; Connect reads it for the "Trade"
        /// plugin only.
        /// </summary>
        private bool balanceAgree = true;
        private void displayBalance()
        {
            try
            {
                bool isDisplayBalance = Tools.StrToBool((string)htConfig["IsDisplayBalance"], false);
                if (isDisplayBalance)
                {
                    //结算单
                    string loadAddress = "http://" + myPlugin.IpAddress + ":" + myPlugin.Port;
                    string reportUrl = (string)htConfig["ReportUrl"];
                    loadAddress = loadAddress + reportUrl;
                    BalanceForm oBF = new BalanceForm();
                    oBF.Url = new Uri(loadAddress);
                    oBF.ShowDialog();
                    if (oBF.DialogResult == DialogResult.No)
                    {
                        this.balanceAgree = false;
                        myPlugin.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Masks the account and broker boxes with '#' while checked; '\0' restores plain text. It
        /// then rewrites the memory file through userMemory_Click, so the new protect state is
        /// saved.
        /// </summary>
        private void userProtect_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (userProtect.Checked)
                {
                    username.PasswordChar = '#';
                    txBroker.PasswordChar = '#';
                }
                else
                {
                    username.PasswordChar = '\0';
                    txBroker.PasswordChar = '\0';
                }
                userMemory_Click(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Saves the checkbox states. When the account box is empty, the name loaded by
        /// readUsername (t_name) is written instead, so clearing the box does not erase the
        /// remembered name.
        /// </summary>
        private void userMemory_Click(object sender, EventArgs e)
        {
            try
            {
                if (username.Text.Trim() != "")
                {
                    recordUsername(username.Text.Trim());//记录用户名
                }
                else
                {
                    recordUsername(t_name);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Relative paths, resolved against the current directory; investor and agency logins keep
        /// separate files.
        /// </summary>
        private string userNameFile = "UserFile/user.memory";
        private string agencyUserNameFile = "UserFile/agencyUser.memory";

        //记忆交易账号
        private void recordUsername(string username)
        {
            // File layout: the userMemory flag, the userProtect flag, then the encoded name only
            // when userMemory is checked. FileMode.Create truncates the old file, so unchecking
            // memory drops the stored name. BinaryWriter writes the string length-prefixed as
            // big-endian UTF-16. Failures are logged, and the streams are closed afterwards in
            // either case.
            FileStream fs = null;
            BinaryWriter bw = null;
            try
            {
                if (!Directory.Exists("UserFile"))
                {
                    Directory.CreateDirectory("UserFile");
                }
                //投资端与机构端记忆用户名分开
                if (_IsAgency)
                {
                    fs = new FileStream(agencyUserNameFile, FileMode.Create);
                }
                else
                {
                    fs = new FileStream(userNameFile, FileMode.Create);
                }
                bw = new BinaryWriter(fs, Encoding.BigEndianUnicode);
                bw.Write(userMemory.Checked);
                bw.Write(userProtect.Checked);
                if (userMemory.Checked)
                {
                    bw.Write(encode(username));
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, ex.Message);
            }
            //关闭打开的文件和二进制元素
            if (bw != null)
            {
                bw.Close();
            }
            if (fs != null)
            {
                fs.Close();
            }
        }
        /// <summary>
        /// Name read from the memory file; userMemory_Click uses it when the account box is empty.
        /// </summary>
        private string t_name = string.Empty;
        //读取记忆交易账号
        private void readUsername()
        {
            // Reads the layout written by recordUsername from the file for the current login kind.
            // When memory was off the name is absent, so ReadString throws and the inner catch
            // leaves the account empty, while the two flags already read stay applied. t_name then
            // mirrors the account shown.
            try
            {
                //判断投资端机构端 记忆的不同的文件
                if (_IsAgency)
                {
                    if (File.Exists(agencyUserNameFile))
                    {
                        FileStream fs = new FileStream(agencyUserNameFile, FileMode.Open);
                        BinaryReader br = new BinaryReader(fs, Encoding.BigEndianUnicode);
                        try
                        {
                            this.userMemory.Checked = br.ReadBoolean();
                            this.userProtect.Checked = br.ReadBoolean();

                            username.Text = decode(br.ReadString());
                        }
                        catch
                        {
                            username.Text = "";
                        }
                        
                        t_name = username.Text.Trim();
                        br.Close();
                        fs.Close();
                    }
                }
                else
                {
                    if (File.Exists(userNameFile))
                    {
                        FileStream fs = new FileStream(userNameFile, FileMode.Open);
                        BinaryReader br = new BinaryReader(fs, Encoding.BigEndianUnicode);
                        try
                        {
                            this.userMemory.Checked = br.ReadBoolean();
                            this.userProtect.Checked = br.ReadBoolean();
                            username.Text = decode(br.ReadString());
                        }
                        catch
                        {
                            username.Text = "";
                        }
                        t_name = username.Text.Trim();
                        br.Close();
                        fs.Close();
                    }
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        //字符串加密方法
        public string encode(string str)
        {
            // Shifts each character by 12 - 2*i, where i is its position. Example: "ab" becomes
            // 'm' (97+12) and 'l' (98+12-2). decode applies the opposite shift, so
            // decode(encode(s)) returns s for ordinary text.
            string encoded = "";
            try
            {
                for (int i = 0; i < str.Length; i++)
                {
                    encoded += (char)((int)str[i] + 12 - i * 2);
                }
            }catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
            return encoded;
        }
        //字符串解密方法
        public string decode(string str)
        {
            // Inverse of encode: subtracts 12 and adds 2*i at each position. Example: "ml" gives
            // 'a' (109-12) and 'b' (108-12+2).
            string dncoded = "";
            try
            {
                for (int i = 0; i < str.Length; i++)
                {
                    dncoded += (char)((int)str[i] - 12 + i * 2);
                }
            }catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
            return dncoded;
        }

        #region 鼠标事件
        /// <summary>
        /// user32 imports used by LoginForm_MouseDown.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        private static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        #endregion

        /// <summary>
        /// Dragging anywhere on the form moves it: mouse capture is released, then the move system
        /// command is sent to this window. Double clicks and a maximized window are ignored.
        /// </summary>
        private void LoginForm_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.WindowState != FormWindowState.Maximized && e.Clicks == 1)
                {
                    ReleaseCapture();
                    SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        private void username_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Full-width forms U+FF01 to U+FF5D map to ASCII by subtracting 0xFEE0 (65248).
                // Example: full-width '１' is 65297, which becomes 49, '1'.
                if (e.KeyChar >= 65281 && e.KeyChar <= 65373)
                {
                    e.KeyChar = (Char)(e.KeyChar - 65248);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        private void tbVerifyCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Same full-width to ASCII mapping as username_KeyPress, so digits typed with a
                // full-width input method still compare as plain digits.
                if (e.KeyChar >= 65281 && e.KeyChar <= 65373)
                {
                    e.KeyChar = (Char)(e.KeyChar - 65248);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Opens the network settings for the selected environment key. On OK it rebuilds the
        /// global web proxy, falling back to the system proxy when GetWebProxy returns null and to
        /// null when either call throws. It then reinitializes tradePlugin if set, or myPlugin
        /// otherwise, runs the link test when both auto-link flags are set, and refreshes the
        /// captcha. Any other dialog result changes nothing.
        /// </summary>
        private void btSetNetWork_Click(object sender, EventArgs e)
        {
            try
            {
                SetNetWorkNew frmSetNetWork = new SetNetWorkNew(((EnvCBListItem)cbEnvrionment.SelectedItem).Key);
                DialogResult result = frmSetNetWork.ShowDialog();
                if (result == DialogResult.OK)
                {
                    try
                    {
                        //设置WebProxy
                        GlobalInfo.g_oWebProxy = GlobalInfo.GetWebProxy();
                        if (GlobalInfo.g_oWebProxy == null)
                        {
                            GlobalInfo.g_oWebProxy = WebRequest.GetSystemWebProxy();
                            GlobalInfo.g_oWebProxy.ToString();
                        }
                    }
                    catch
                    {
                        GlobalInfo.g_oWebProxy = null;
                    }
                    (tradePlugin ?? myPlugin).Initialize();
                    if (GlobalInfo.g_AutoLink && GlobalInfo.g_IsShowAutoLink)
                    {
                        AutoTestLinks test = new AutoTestLinks();
                        test.BeginTest();
                    }
                    updatePic();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        /// <summary>
        /// True until LoginForm_Load finishes, so the selections made while the constructor fills
        /// the list do not save the key or reinitialize the plugins.
        /// </summary>
        private bool _IsFirstLoad = true;
        /// <summary>
        /// For investor logins with version querying on, every selection replaces the global server
        /// version with a new ServerProtocolVersion before updatePic reads it. After load, the key
        /// is saved, tradePlugin is initialized first when myPlugin's name is not "trade" in any
        /// case, then myPlugin; the auto-link settings reload and the captcha is refreshed. During
        /// construction only the auto-link settings reload. Investor logins also publish the item's
        /// key and value as the selected service environment.
        /// </summary>
        private void cbEnvrionment_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnvCBListItem cvi = cbEnvrionment.SelectedItem as EnvCBListItem;
            if (cvi != null)
            {
                if (!_IsAgency)
                {
                    if (GlobalInfo.g_oAnalyzeVersion.IsGetVersion)
                    {
                        GlobalInfo.g_oServerVersion = new ServerProtocolVersion();
                    }
                }
                if (!_IsFirstLoad)
                {
                    string curKey = cvi.Key;
                    Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurEnvironmentKey", curKey);
                    if (!myPlugin.Name.ToLower().Equals("trade") && tradePlugin != null)
                    {
                        tradePlugin.Initialize();
                    }
                    myPlugin.Initialize();
                    IsShowAutoLink(cvi.Key);
                    if (GlobalInfo.g_AutoLink && GlobalInfo.g_IsShowAutoLink)
                    {
                        AutoTestLinks test = new AutoTestLinks();
                        test.BeginTest();
                    }
                    updatePic();
                }
                else
                {
                    IsShowAutoLink(cvi.Key);
                    if (GlobalInfo.g_AutoLink && GlobalInfo.g_IsShowAutoLink)
                    {
                        AutoTestLinks test = new AutoTestLinks();
                        test.BeginTest();
                    }
                }
                if (!_IsAgency)
                {
                    GlobalInfo.g_oSelServiceEnvrionment.m_szServiceKey = cvi.Key;
                    GlobalInfo.g_oSelServiceEnvrionment.m_szServiceName = cvi.Value;
                }

            }
        }

        //投资端自动链接测试功能
        private void IsShowAutoLink(string key)
        {
            // Both flags are cleared first, so a missing file or any failure below leaves
            // auto-link off. g_IsShowAutoLink becomes true when any child of CONFIG/Environments
            // has text equal to the key, and g_AutoLink only for the exact text "True". A missing
            // Environments or IsAutoLink node throws, and the catch logs it, skipping the color
            // and refresh settings after it.
            try
            {
                GlobalInfo.g_IsShowAutoLink = false;
                GlobalInfo.g_AutoLink = false;
                string path = "Config/SysConfig.xml";
                if (File.Exists(path))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(path);
                    XmlNode xmlnode = xmldoc.SelectSingleNode("CONFIG/Environments");
                    XmlNodeList nodelist = xmlnode.ChildNodes;
                    foreach (XmlNode node in nodelist)
                    {
                        if (node.InnerText == key)
                        {
                            GlobalInfo.g_IsShowAutoLink = true;
                        }
                    }
                    XmlNode xn = xmldoc.SelectSingleNode("CONFIG/IsAutoLink");
                    if (xn.InnerText == "True")
                    {
                        GlobalInfo.g_AutoLink = true;
                    }
                    else
                    {
                        GlobalInfo.g_AutoLink = false;
                    }
                    //重购项显示颜色
                    XmlNode xnYes = xmldoc.SelectSingleNode("CONFIG/ISRepurchase/Yes");
                    if (xnYes != null && !xnYes.InnerText.Equals(string.Empty))
                    {
                        // Colors are "r,g,b" integers; for example "255,0,0" gives red. Fewer than
                        // three parts, or a part that is not a number, throws into the catch.
                        string[] yesColor = xnYes.InnerText.Split(new char[] { ',' });
                        GlobalInfo.g_YesRepurchaseColor = Color.FromArgb(int.Parse(yesColor[0]), int.Parse(yesColor[1]), int.Parse(yesColor[2]));
                    }
                    xnYes = xmldoc.SelectSingleNode("CONFIG/ISRepurchase/No");
                    if (xnYes != null && !xnYes.InnerText.Equals(string.Empty))
                    {
                        string[] yesColor = xnYes.InnerText.Split(new char[] { ',' });
                        GlobalInfo.g_NoRepurchaseColor = Color.FromArgb(int.Parse(yesColor[0]), int.Parse(yesColor[1]), int.Parse(yesColor[2]));
                    }
                    //金额信息刷新时间
                    XmlNode acctInfoRefreshTime = xmldoc.SelectSingleNode("CONFIG/AcctInfoRefreshTime");
                    // AcctInfoRefreshTime must parse as an integer; a failure is logged by the
                    // catch.
                    GlobalInfo.g_AcctInfoRefreshTime = int.Parse(acctInfoRefreshTime.InnerText);

                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, "IsShowAutoLink错误！" + ex.ToString());
            }
        }

        public bool IsUpdata
        {
            get { return isUpdata; }
        }

        /// <summary>
        /// Opens the password-reset dialog with the account currently typed.
        /// </summary>
        private void forgePwd_Click(object sender, EventArgs e)
        {
            LogPassWordMod lpwm = new LogPassWordMod(username.Text.Trim());
            lpwm.ShowDialog();
        }
        #endregion

        #region 窗体设计器生成的代码
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: lc_image sits inside pbVerifyCode so its spinner covers the captcha
        /// area, userMemory starts checked, Enter triggers buttonLogin through AcceptButton, and
        /// the form has no border, which is why LoginForm_MouseDown handles dragging.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.userProtect = new System.Windows.Forms.CheckBox();
            this.userMemory = new System.Windows.Forms.CheckBox();
            this.labUsername = new System.Windows.Forms.Label();
            this.labPassword = new System.Windows.Forms.Label();
            this.buttonExit = new System.Windows.Forms.Button();
            this.username = new System.Windows.Forms.TextBox();
            this.buttonLogin = new System.Windows.Forms.Button();
            this.password = new System.Windows.Forms.TextBox();
            this.pbVerifyCode = new System.Windows.Forms.PictureBox();
            this.tbVerifyCode = new System.Windows.Forms.TextBox();
            this.lbVerifyCode = new System.Windows.Forms.Label();
            this.btSetNetWork = new System.Windows.Forms.Button();
            this.cbEnvrionment = new System.Windows.Forms.ComboBox();
            this.labEnvrionment = new System.Windows.Forms.Label();
            this.forgePwd = new System.Windows.Forms.Label();
            this.loadingCircle1 = new ToolsLibrary.LoadingCircle();
            this.lc_image = new ToolsLibrary.LoadingCircle();
            ((System.ComponentModel.ISupportInitialize)(this.pbVerifyCode)).BeginInit();
            this.pbVerifyCode.SuspendLayout();
            this.SuspendLayout();
            // 
            // userProtect
            // 
            resources.ApplyResources(this.userProtect, "userProtect");
            this.userProtect.BackColor = System.Drawing.Color.Transparent;
            this.userProtect.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.userProtect.Name = "userProtect";
            this.userProtect.UseVisualStyleBackColor = false;
            this.userProtect.CheckedChanged += new System.EventHandler(this.userProtect_CheckedChanged);
            // 
            // userMemory
            // 
            resources.ApplyResources(this.userMemory, "userMemory");
            this.userMemory.BackColor = System.Drawing.Color.Transparent;
            this.userMemory.Checked = true;
            this.userMemory.CheckState = System.Windows.Forms.CheckState.Checked;
            this.userMemory.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.userMemory.Name = "userMemory";
            this.userMemory.UseVisualStyleBackColor = false;
            this.userMemory.Click += new System.EventHandler(this.userMemory_Click);
            // 
            // labUsername
            // 
            resources.ApplyResources(this.labUsername, "labUsername");
            this.labUsername.BackColor = System.Drawing.Color.Transparent;
            this.labUsername.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.labUsername.Name = "labUsername";
            // 
            // labPassword
            // 
            resources.ApplyResources(this.labPassword, "labPassword");
            this.labPassword.BackColor = System.Drawing.Color.Transparent;
            this.labPassword.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.labPassword.Name = "labPassword";
            // 
            // buttonExit
            // 
            this.buttonExit.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            resources.ApplyResources(this.buttonExit, "buttonExit");
            this.buttonExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonExit.FlatAppearance.BorderSize = 0;
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.UseVisualStyleBackColor = false;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // username
            // 
            resources.ApplyResources(this.username, "username");
            this.username.Name = "username";
            this.username.Tag = "false";
            this.username.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.username_KeyPress);
            // 
            // buttonLogin
            // 
            this.buttonLogin.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            resources.ApplyResources(this.buttonLogin, "buttonLogin");
            this.buttonLogin.FlatAppearance.BorderSize = 0;
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.UseVisualStyleBackColor = false;
            this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
            // 
            // password
            // 
            resources.ApplyResources(this.password, "password");
            this.password.Name = "password";
            this.password.Tag = "false";
            // 
            // pbVerifyCode
            // 
            resources.ApplyResources(this.pbVerifyCode, "pbVerifyCode");
            this.pbVerifyCode.Controls.Add(this.lc_image);
            this.pbVerifyCode.Name = "pbVerifyCode";
            this.pbVerifyCode.TabStop = false;
            this.pbVerifyCode.Click += new System.EventHandler(this.pbVerifyCode_Click);
            // 
            // tbVerifyCode
            // 
            resources.ApplyResources(this.tbVerifyCode, "tbVerifyCode");
            this.tbVerifyCode.Name = "tbVerifyCode";
            this.tbVerifyCode.Tag = "false";
            this.tbVerifyCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbVerifyCode_KeyPress);
            // 
            // lbVerifyCode
            // 
            resources.ApplyResources(this.lbVerifyCode, "lbVerifyCode");
            this.lbVerifyCode.BackColor = System.Drawing.Color.Transparent;
            this.lbVerifyCode.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.lbVerifyCode.Name = "lbVerifyCode";
            // 
            // btSetNetWork
            // 
            this.btSetNetWork.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            resources.ApplyResources(this.btSetNetWork, "btSetNetWork");
            this.btSetNetWork.Name = "btSetNetWork";
            this.btSetNetWork.UseVisualStyleBackColor = false;
            this.btSetNetWork.Click += new System.EventHandler(this.btSetNetWork_Click);
            // 
            // cbEnvrionment
            // 
            this.cbEnvrionment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbEnvrionment, "cbEnvrionment");
            this.cbEnvrionment.FormattingEnabled = true;
            this.cbEnvrionment.Name = "cbEnvrionment";
            this.cbEnvrionment.SelectedIndexChanged += new System.EventHandler(this.cbEnvrionment_SelectedIndexChanged);
            // 
            // labEnvrionment
            // 
            resources.ApplyResources(this.labEnvrionment, "labEnvrionment");
            this.labEnvrionment.BackColor = System.Drawing.Color.Transparent;
            this.labEnvrionment.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.labEnvrionment.Name = "labEnvrionment";
            // 
            // forgePwd
            // 
            resources.ApplyResources(this.forgePwd, "forgePwd");
            this.forgePwd.BackColor = System.Drawing.Color.Transparent;
            this.forgePwd.Name = "forgePwd";
            this.forgePwd.Click += new System.EventHandler(this.forgePwd_Click);
            // 
            // loadingCircle1
            // 
            this.loadingCircle1.Active = false;
            this.loadingCircle1.BackColor = System.Drawing.Color.Transparent;
            this.loadingCircle1.Color = System.Drawing.Color.DarkOrange;
            this.loadingCircle1.InnerCircleRadius = 5;
            resources.ApplyResources(this.loadingCircle1, "loadingCircle1");
            this.loadingCircle1.Name = "loadingCircle1";
            this.loadingCircle1.NumberSpoke = 12;
            this.loadingCircle1.OuterCircleRadius = 11;
            this.loadingCircle1.RotationSpeed = 100;
            this.loadingCircle1.SpokeThickness = 2;
            this.loadingCircle1.StylePreset = ToolsLibrary.LoadingCircle.StylePresets.MacOSX;
            // 
            // lc_image
            // 
            this.lc_image.Active = false;
            this.lc_image.BackColor = System.Drawing.Color.Transparent;
            this.lc_image.Color = System.Drawing.Color.DarkOrange;
            this.lc_image.InnerCircleRadius = 5;
            resources.ApplyResources(this.lc_image, "lc_image");
            this.lc_image.Name = "lc_image";
            this.lc_image.NumberSpoke = 12;
            this.lc_image.OuterCircleRadius = 11;
            this.lc_image.RotationSpeed = 100;
            this.lc_image.SpokeThickness = 2;
            this.lc_image.StylePreset = ToolsLibrary.LoadingCircle.StylePresets.MacOSX;
            // 
            // LoginForm
            // 
            this.AcceptButton = this.buttonLogin;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.forgePwd);
            this.Controls.Add(this.username);
            this.Controls.Add(this.tbVerifyCode);
            this.Controls.Add(this.password);
            this.Controls.Add(this.cbEnvrionment);
            this.Controls.Add(this.labEnvrionment);
            this.Controls.Add(this.btSetNetWork);
            this.Controls.Add(this.loadingCircle1);
            this.Controls.Add(this.pbVerifyCode);
            this.Controls.Add(this.userProtect);
            this.Controls.Add(this.lbVerifyCode);
            this.Controls.Add(this.labPassword);
            this.Controls.Add(this.userMemory);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.labUsername);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.Load += new System.EventHandler(this.LoginForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LoginForm_FormClosed);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginForm_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.pbVerifyCode)).EndInit();
            this.pbVerifyCode.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
