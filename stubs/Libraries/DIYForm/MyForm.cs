// 替身：产品库 DIYForm 的窗体类（原库不在本仓库）：主窗体基类、右下角提示窗、紧急公告窗。
using System;
using System.Drawing;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ToolsLibrary;

namespace DIYForm
{
    /// <summary>
    /// 主窗体的基类
    /// </summary>
    public class MyForm : Form
    {
        public MyForm()
        {
            DoubleBuffered = true;
        }
    }

    /// <summary>
    /// 右下角的提示窗：背景图上画标题、内容和关闭按钮
    /// </summary>
    public class TaskbarNotifier : Form
    {
        private Image m_oCloseBitmap;
        private Point m_oClosePosition;
        private string m_szTitle = string.Empty;
        private string m_szContent = string.Empty;
        private readonly System.Windows.Forms.Timer m_oHideTimer = new System.Windows.Forms.Timer();

        public TaskbarNotifier()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.LightSteelBlue;
            Size = new Size(200, 100);
            TitleRectangle = new Rectangle(5, 0, 150, 20);
            ContentRectangle = new Rectangle(5, 25, 190, 70);
            m_oHideTimer.Tick += delegate
            {
                m_oHideTimer.Stop();
                Close();
            };
        }

        public Rectangle TitleRectangle { get; set; }
        public Rectangle ContentRectangle { get; set; }
        /// <summary>
        /// 停留时间过后自动关闭
        /// </summary>
        public bool AutoHide { get; set; }

        public void SetBackgroundBitmap(Image bmp, Color transparencyColor)
        {
            BackgroundImage = bmp;
            Size = bmp.Size;
            TransparencyKey = transparencyColor;
        }

        public void SetCloseBitmap(Image bmp, Color transparencyColor, Point position)
        {
            m_oCloseBitmap = bmp;
            m_oClosePosition = position;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// 显示提示；时间单位为毫秒，出现与隐藏不做动画，只计入停留时间
        /// </summary>
        public void Show(string title, string content, int timeToShow, int timeToStay, int timeToHide)
        {
            m_szTitle = title;
            m_szContent = content;
            Rectangle oArea = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(oArea.Right - Width, oArea.Bottom - Height);
            Show();
            if (AutoHide)
            {
                m_oHideTimer.Interval = Math.Max(1, timeToShow + timeToStay + timeToHide);
                m_oHideTimer.Start();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Font oFont = new Font(Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, m_szTitle, oFont, TitleRectangle, Color.Black, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            TextRenderer.DrawText(e.Graphics, m_szContent, Font, ContentRectangle, Color.Black, TextFormatFlags.WordBreak);
            if (m_oCloseBitmap != null)
            {
                e.Graphics.DrawImage(m_oCloseBitmap, m_oClosePosition);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (m_oCloseBitmap != null && new Rectangle(m_oClosePosition, m_oCloseBitmap.Size).Contains(e.Location))
            {
                Close();
            }
        }
    }

    /// <summary>
    /// 紧急公告：从公告服务器地址取公告文本，有新内容时显示
    /// </summary>
    public class EmergencyProclamationForm : Form
    {
        private static string s_szLastProclamation = string.Empty;
        private readonly string m_szServerAddress;
        private readonly bool m_bVisible;
        private readonly TextBox m_tbContent = new TextBox();

        /// <summary>
        /// 是否有公告窗正在显示
        /// </summary>
        public static bool s_bShowEmergencyProclamation { get; private set; }

        public EmergencyProclamationForm(string serverAddress, bool visible)
        {
            m_szServerAddress = serverAddress;
            m_bVisible = visible;
            Text = "紧急公告";
            Size = new Size(420, 300);
            StartPosition = FormStartPosition.CenterScreen;
            m_tbContent.Multiline = true;
            m_tbContent.ReadOnly = true;
            m_tbContent.ScrollBars = ScrollBars.Vertical;
            m_tbContent.Dock = DockStyle.Fill;
            Controls.Add(m_tbContent);
            FormClosed += delegate { s_bShowEmergencyProclamation = false; };
        }

        /// <summary>
        /// 在后台取公告，内容非空且与上次显示的不同则显示
        /// </summary>
        public void Instance()
        {
            if (!m_bVisible || string.IsNullOrEmpty(m_szServerAddress))
            {
                Dispose();
                return;
            }
            IntPtr hHandle = Handle;
            ThreadPool.QueueUserWorkItem(delegate
            {
                string szText = string.Empty;
                try
                {
                    using (WebClient oClient = new WebClient())
                    {
                        oClient.Proxy = GlobalInfo.g_oWebProxy;
                        oClient.Encoding = Encoding.UTF8;
                        szText = oClient.DownloadString(m_szServerAddress).Trim();
                    }
                }
                catch (Exception ex)
                {
                    Logger.wirte(MsgType.ERROR, "获取紧急公告失败：" + ex.Message);
                }
                BeginInvoke(new MethodInvoker(delegate { ShowProclamation(szText); }));
            });
        }

        private void ShowProclamation(string text)
        {
            if (text.Length == 0 || text == s_szLastProclamation || s_bShowEmergencyProclamation)
            {
                Dispose();
                return;
            }
            s_szLastProclamation = text;
            s_bShowEmergencyProclamation = true;
            m_tbContent.Text = text;
            Show();
        }
    }
}
