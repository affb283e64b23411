/*
 * A dialog that loads an agreement's title, text and answer options from a business service, shows
 * them, and sends back the option the user picks. On Load it disables itself behind a loading
 * spinner, opens a Terminal connection and sends query 45008. Replies arrive on the Terminal's
 * event and are passed to the UI thread with BeginInvoke, where MsgResponse handles them by
 * message id. A successful 45008 reply fills m_dirAgreementOP, and SetOption maps those entries
 * onto up to three buttons. A button click stores its Tag in m_szOption and sends request 45009,
 * whose reply shows a result and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ToolsLibrary;
using PMESMessage;

namespace SysFrame
{
    public class SignAgreementForm : Form
    {
        /// <summary>
        /// Created in SignAgreementForm_Load; GetAgreement and Signgreement send through it, so
        /// they need Load to have run first.
        /// </summary>
        private Terminal m_oTerminal = null;
        /// <summary>
        /// The form's type name and window handle joined by "_"; it is the Sender of every request
        /// and the Identity of m_oTerminal.
        /// </summary>
        private string m_szIdentity = String.Empty;

        /// <summary>
        /// Action code of the last clicked button, as text. Signgreement closes the form without a
        /// request on "0", and the 45009 handler picks its success message by "1" or "2".
        /// </summary>
        private string m_szOption = String.Empty;

        /// <summary>
        /// Options keyed by the numeric action code, or by row position when the code is not an
        /// integer. Being sorted, enumeration runs in ascending key order, which sets button
        /// placement: actions 2 and 1 put action 1 on btOption1 and action 2 on btOption3.
        /// </summary>
        SortedDictionary<int, AgreementInfo> m_dirAgreementOP = new SortedDictionary<int, AgreementInfo>();

        /// <summary>
        /// One option row from the 45008 reply; all three values are kept as text.
        /// </summary>
        public class AgreementInfo
        {
            private string OPTION_SORT;

            private string OPTION_NAME;

            private string OPTION_ACTION;

            public string OptionSort
            {
                get
                {
                    return OPTION_SORT;
                }
                set
                {
                    OPTION_SORT = value;
                }
            }

            public string OptionName
            {
                get
                {
                    return OPTION_NAME;
                }
                set
                {
                    OPTION_NAME = value;
                }
            }

            public string OptionAction
            {
                get
                {
                    return OPTION_ACTION;
                }
                set
                {
                    OPTION_ACTION = value;
                }
            }
        }
        #region 界面接口
        /// <summary>
        /// 设置标题
        /// </summary>
        /// <param name="szTitle">标题</param>
        public void SetTitle(string szTitle)
        {
            // An empty title keeps the current caption, which is "加载中" from InitializeComponent.
            if (szTitle.Length > 0)
            {
                this.Text = szTitle;
            }            
        }
        /// <summary>
        /// 设置协议内容
        /// </summary>
        /// <param name="szContent">协议内容</param>
        public void SetContent(string szContent)
        {
            this.rtbContent.Text = szContent;
        }

        /// <summary>
        /// 设置按钮选项
        /// </summary>
        public void SetOption()
        {
            int count = m_dirAgreementOP.Count;
            // The dictionary is keyed by action code, not by position, so its values are copied in
            // key order into a list that can be indexed 0 to 2.
            List<AgreementInfo> AgreemenList = new List<AgreementInfo>();

            foreach (var index in m_dirAgreementOP)
            {
                AgreemenList.Add(index.Value);
            }
            

            if(m_dirAgreementOP != null)
            {
                // 1 option fills the middle button, 2 fill the left and right buttons, and 3 fill
                // all three. With 0 or more than 3 options, only the middle button is shown, as a
                // close button.
                switch(count)
                {
                    case 0:
                        btOption2.Text = "关闭";
                        // btOption2_Click reads the tag -1 as a plain close and sends nothing.
                        btOption2.Tag = -1;
                        btOption2.Visible = true;
                        break;
                    case 1:
                        btOption2.Text = AgreemenList[0].OptionName;
                        btOption2.Tag = AgreemenList[0].OptionAction;
                        btOption2.Visible = true;
                        break;
                    case 2:
                        btOption1.Text = AgreemenList[0].OptionName;
                        btOption1.Tag = AgreemenList[0].OptionAction;
                        btOption1.Visible = true;
                        btOption3.Text = AgreemenList[1].OptionName;
                        btOption3.Tag = AgreemenList[1].OptionAction;
                        btOption3.Visible = true;
                        break;
                    case 3:
                        btOption1.Text = AgreemenList[0].OptionName;
                        btOption1.Tag = AgreemenList[0].OptionAction;
                        btOption1.Visible = true;
                        btOption2.Text = AgreemenList[1].OptionName;
                        btOption2.Tag = AgreemenList[1].OptionAction;
                        btOption2.Visible = true;
                        btOption3.Text = AgreemenList[2].OptionName;
                        btOption3.Tag = AgreemenList[2].OptionAction;
                        btOption3.Visible = true;
                        break;
                    default:
                        btOption2.Text = "关闭";
                        btOption2.Tag = -1;
                        btOption2.Visible = true;
                        break;
                }
            }
        }

        /// <summary>
        /// 关闭处理
        /// </summary>
        public void ClickEnd()
        {
            this.Close();
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public SignAgreementForm()
        {
            InitializeComponent();
        }

        private void SignAgreementForm_Load(object sender, EventArgs e)
        {
            // The spinner overlays the group box and the form stays disabled until the first reply
            // has gone through MsgResponse.
            loadingCircle.Visible = true;
            this.Enabled = false;
            // 构造连接标识串
            m_szIdentity = this.ToString() + "_" + this.Handle.ToString();
            // 创建通讯实例
            m_oTerminal = new Terminal();
            m_oTerminal.Identity = m_szIdentity;
            m_oTerminal.ServiceSite = TransferStation.ServerSite;
            // The handler is attached before Connect and before GetAgreement sends, so the reply
            // to the query has a receiver.
            m_oTerminal.MessageReceived += new EventHandler<MessageEventArgs>(this.Message_MessageReceived);
            // 连接到服务器
            m_oTerminal.Connect(TransferStation.ServerSite);

            //获取签转协议内容
            GetAgreement();
        }

        /// <summary>
        /// Runs on whatever thread raises the Terminal event, so it must not touch controls itself.
        /// It posts MsgResponse to the UI thread asynchronously. If the window handle is not
        /// created, for example after the form has closed, the message is dropped. Errors are
        /// logged and not rethrown.
        /// </summary>
        private void Message_MessageReceived(object sender, MessageEventArgs e)
        {
            try
            {
                // If Annex is not a MessageStruct, this cast throws, and the catch below logs it.
                MessageStruct msg = (MessageStruct)(e.Message.Annex);
                GlobalInfo.Del_MessageResponse method = MsgResponse;
                if (this.IsHandleCreated)
                {
                    this.BeginInvoke(method, new object[] { msg });
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, ex.Message);
            }
        }

        private void MsgResponse(MessageStruct msg)
        {
            try
            {
                // Only ids 45008 (agreement query) and 45009 (sign request) are handled. Any other
                // id falls through to the re-enable steps at the end.
                switch (msg.MsgId)
                {
                    #region 查询签转协议
                    case 45008:
                        {
                            if (msg.MsgType == enClientMessageType.Success)
                            {
                                // The options are cleared only on a successful reply, so each
                                // successful reply replaces the earlier set.
                                m_dirAgreementOP.Clear();

                                MyDictionary<string, object> dirList = msg.Content as MyDictionary<string, object>;
                                if (dirList != null)
                                {
                                    string szTitle = dirList.GetTypeData<string>(SystemKey.Key_SignturnAgreementQuey_Title);
                                    SetTitle(szTitle);
                                    string szContent = dirList.GetTypeData<string>(SystemKey.Key_SignturnAgreementQuey_Content);
                                    SetContent(szContent);

                                    //选项集合 
                                    DataTable resultset = dirList[SystemKey.xml_resp_resultlist] as DataTable;
                                    // index counts every row, whether or not its action parses. It
                                    // is the key for rows whose action is not an integer.
                                    int index = 0;  //排序计数
                                    int optionaction = 0;
                                    if (resultset != null)
                                    {
                                        DataRow[] foundRows;
                                        // The filter "1=1" matches every row, so foundRows holds
                                        // the whole table in table order.
                                        string szFilter = "1=1";
                                        foundRows = resultset.Select(szFilter);
                                        if (foundRows != null && foundRows.Length > 0)
                                        {
                                            foreach (DataRow selrow in foundRows)
                                            {
                                                AgreementInfo AgreementIndex = new AgreementInfo();
                                                AgreementIndex.OptionAction = selrow[SystemKey.Key_SignturnAgreementQuey_Action].ToString();
                                                AgreementIndex.OptionName = selrow[SystemKey.Key_SignturnAgreementQuey_Name].ToString();
                                                AgreementIndex.OptionSort = selrow[SystemKey.Key_SignturnAgreementQuey_Action].ToString();
                                                // An action of "3" gives key 3. A non-numeric action
                                                // on the second row gives key 1. If two rows produce
                                                // the same key, Add throws; the outer catch logs it,
                                                // SetOption is skipped, and the form is still
                                                // re-enabled.
                                                bool sortflag = int.TryParse(selrow[SystemKey.Key_SignturnAgreementQuey_Action].ToString(), out optionaction);
                                                if (sortflag)
                                                {
                                                    m_dirAgreementOP.Add(optionaction, AgreementIndex);
                                                }
                                                else
                                                {
                                                    m_dirAgreementOP.Add(index, AgreementIndex);
                                                }
                                                index = index + 1;
                                            }
                                        }
                                    } 
                                }

                                // Runs even when the content is not a dictionary or has no rows.
                                // The count is then 0 and only the close button appears.
                                SetOption();
                            }
                            else
                            {
                                // The failure content is either a ServiceMsgHead with a code and
                                // message, or any other object described by its ToString. Yes
                                // resends the query and No closes the dialog.
                                string szMsg = "操作失败";
                                ServiceMsgHead head = msg.Content as ServiceMsgHead;
                                if (head != null)
                                {
                                    szMsg = string.Format("获取签转协议失败: {0} [{1}]，是否重试？", head.RetMessage, head.RetCode);
                                    Logger.wirte(MsgType.Error, head.RetMessage);
                                }
                                else
                                {
                                    szMsg = string.Format("获取签转协议失败: {0}，是否重试？", msg.Content.ToString());
                                }

                                // The message box is modal on the UI thread, so later replies
                                // queued by BeginInvoke wait until it is dismissed.
                                DialogResult result = MessageBox.Show(szMsg, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                                if (result == DialogResult.Yes)
                                {
                                    GetAgreement();
                                }
                                else
                                {
                                    this.Close();
                                }
                            }
                            
                            break;
                        }
                    #endregion
                    #region 申请签转
                    case 45009:
                        {
                            loadingCircle.Visible = false;
                            if (msg.MsgType == enClientMessageType.Success)
                            {
                                
                                // Only codes "1" and "2" show a confirmation. Any other code
                                // closes the dialog silently.
                                if (m_szOption.Equals("1"))
                                {
                                    MessageBox.Show("签转申请已提交成功，请等待会员处理。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                                else if (m_szOption.Equals("2"))
                                {
                                    MessageBox.Show("拒绝成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                                ClickEnd();
                            }
                            else
                            {
                                // On failure the dialog stays open with its buttons, so the user
                                // can choose again once the form is re-enabled below.
                                string szMsg = "操作失败";
                                ServiceMsgHead head = msg.Content as ServiceMsgHead;
                                if (head != null)
                                {
                                    szMsg = string.Format("操作失败: {0} [{1}]", head.RetMessage, head.RetCode);
                                }
                                else
                                {
                                    szMsg = string.Format("操作失败: {0}", msg.Content.ToString());
                                }

                                MessageBox.Show(szMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            break;
                        }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, ex.Message);
            }

            // Reached after every reply, including one whose handling threw, so a reply always
            // leaves the form enabled and the spinner hidden. This holds unless the form was
            // closed above.
            loadingCircle.Visible = false;
            this.Enabled = true;
        }

        #region 获取签约协议
        /// <summary>
        /// Builds a request with the trader id and session id. It stamps Sign with id 45008 and the
        /// current ticks through the shared format, then sends it to the business service. The
        /// answer comes back through Message_MessageReceived as MsgId 45008.
        /// </summary>
        private void GetAgreement()
        {
            Dictionary<string, object> agreementReq = new Dictionary<string, object>();
            agreementReq.Add(SystemKey.Key_SignturnAgreementQuey_UserId, Global.Plugins.SysLogonInfo.TraderID);//主账户
            agreementReq.Add(SystemKey.Key_SignturnAgreementQuey_Session, GlobalInfo.g_szSessionID);
            MessageStruct msg = new MessageStruct();
            msg.Sign = String.Format(GlobalInfo.g_MsgFormat, 45008, 0, DateTime.Now.Ticks);
            msg.Sender = m_szIdentity;
            msg.Receiver = GlobalInfo.g_szBizServiceIdentity;
            msg.Content = agreementReq;
            m_oTerminal.Notify(msg.Receiver, msg.oMessageDocument);
        }
        #endregion
        #region 签约协议
        /// <summary>
        /// Disables the form before anything else. A real request keeps the form disabled until its
        /// 45009 reply reaches MsgResponse.
        /// </summary>
        private void Signgreement()
        {
            loadingCircle.Visible = true;
            this.Enabled = false;

            // Code "0" is treated as a close option and contacts no server.
            if (m_szOption.Equals("0"))
            {
                this.Close();
                return;
            }

            // Same shape as the query, plus the chosen action code, sent with id 45009.
            Dictionary<string, object> signReq = new Dictionary<string, object>();
            signReq.Add(SystemKey.Key_SignturnAgreement_UserId, Global.Plugins.SysLogonInfo.TraderID);//主账户
            signReq.Add(SystemKey.Key_SignturnAgreement_Session, GlobalInfo.g_szSessionID);
            signReq.Add(SystemKey.Key_SignturnAgreement_Action, m_szOption);
            MessageStruct msg = new MessageStruct();
            msg.Sign = String.Format(GlobalInfo.g_MsgFormat, 45009, 0, DateTime.Now.Ticks);
            msg.Sender = m_szIdentity;
            msg.Receiver = GlobalInfo.g_szBizServiceIdentity;
            msg.Content = signReq;
            m_oTerminal.Notify(msg.Receiver, msg.oMessageDocument);
        }
        #endregion 

        private void btOption1_Click(object sender, EventArgs e)
        {
            // The Tag was set by SetOption to the option's action text.
            m_szOption = btOption1.Tag.ToString();

            Signgreement();
        }

        private void btOption2_Click(object sender, EventArgs e)
        {
            // The close tag -1 becomes "-1" and parses to -1. A non-numeric action fails to parse,
            // leaves 0, and is sent like any other option.
            int orderid = 0;
            int.TryParse(btOption2.Tag.ToString(), out orderid);
            if(orderid==-1)
            {
                ClickEnd();
            }
            else
            {
                m_szOption = btOption2.Tag.ToString();

                Signgreement();
            }
        }

        private void btOption3_Click(object sender, EventArgs e)
        {
            // Like btOption1, it sends whatever action text SetOption placed in the tag.
            m_szOption = btOption3.Tag.ToString();

            Signgreement();
        }

        #region 界面布局
        private IContainer components = null;
        private Button btOption2;
        private Button btOption3;
        private Button btOption1;
        private GroupBox groupBox1;
        private RichTextBox rtbContent;
        private LoadingCircle loadingCircle;

        /// <summary>
        /// Releases the designer's component container, if there is one, before the base form
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. All three buttons start hidden until SetOption shows them. The
        /// spinner covers the whole group box, and equal minimum and maximum sizes keep the window
        /// from being resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.btOption2 = new Button();
            this.btOption3 = new Button();
            this.btOption1 = new Button();
            this.groupBox1 = new GroupBox();
            this.loadingCircle = new LoadingCircle();
            this.rtbContent = new RichTextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOption2
            // 
            this.btOption2.Location = new Point(202, 385);
            this.btOption2.Name = "btOption2";
            this.btOption2.Size = new Size(87, 23);
            this.btOption2.TabIndex = 1;
            this.btOption2.UseVisualStyleBackColor = true;
            this.btOption2.Visible = false;
            this.btOption2.Click += new EventHandler(this.btOption2_Click);
            // 
            // btOption3
            // 
            this.btOption3.Location = new Point(400, 385);
            this.btOption3.Name = "btOption3";
            this.btOption3.Size = new Size(87, 23);
            this.btOption3.TabIndex = 2;
            this.btOption3.UseVisualStyleBackColor = true;
            this.btOption3.Visible = false;
            this.btOption3.Click += new EventHandler(this.btOption3_Click);
            // 
            // btOption1
            // 
            this.btOption1.Location = new Point(4, 385);
            this.btOption1.Name = "btOption1";
            this.btOption1.Size = new Size(87, 23);
            this.btOption1.TabIndex = 3;
            this.btOption1.UseVisualStyleBackColor = true;
            this.btOption1.Visible = false;
            this.btOption1.Click += new EventHandler(this.btOption1_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.loadingCircle);
            this.groupBox1.Controls.Add(this.rtbContent);
            this.groupBox1.Location = new Point(4, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(484, 367);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // loadingCircle
            // 
            this.loadingCircle.Active = true;
            this.loadingCircle.Color = Color.DarkGray;
            this.loadingCircle.InnerCircleRadius = 5;
            this.loadingCircle.Location = new Point(0, 0);
            this.loadingCircle.Name = "loadingCircle";
            this.loadingCircle.NumberSpoke = 12;
            this.loadingCircle.OuterCircleRadius = 11;
            this.loadingCircle.RotationSpeed = 100;
            this.loadingCircle.Size = new Size(484, 408);
            this.loadingCircle.SpokeThickness = 2;
            this.loadingCircle.StylePreset = LoadingCircle.StylePresets.MacOSX;
            this.loadingCircle.TabIndex = 12;
            this.loadingCircle.Visible = false;
            // 
            // rtbContent
            // 
            this.rtbContent.Dock = DockStyle.Fill;
            this.rtbContent.Location = new Point(3, 17);
            this.rtbContent.Name = "rtbContent";
            this.rtbContent.ReadOnly = true;
            this.rtbContent.Size = new Size(478, 347);
            this.rtbContent.TabIndex = 0;
            this.rtbContent.Text = "";
            // 
            // SignAgreementForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(490, 420);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btOption3);
            this.Controls.Add(this.btOption2);
            this.Controls.Add(this.btOption1);
            this.MaximumSize = new Size(506, 458);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(506, 458);
            this.Name = "SignAgreementForm";
            this.Text = "加载中";
            this.Load += new EventHandler(this.SignAgreementForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
