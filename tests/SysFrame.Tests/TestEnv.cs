/*
 * Provides the shared fixture and the WinForms driver for UI tests. TestEnv starts one in-process
 * trade server over a temporary copy of its XML data and captures its output through a
 * lock-guarded writer. Reset deletes per-user files, clears global client state and reloads
 * plugins. Ui.Run runs each test body on a fresh STA thread whose 100 ms timer closes message
 * boxes with queued answers and fires handlers registered through When; the test thread joins it
 * for up to two minutes and rethrows the first error. Run clears answers and handlers before
 * starting, so Answer and When must be called from inside the body.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SysFrame.Tests
{
    /// <summary>
    /// 测试环境：程序目录为当前目录，交易服务器替身在配置的本机端口上运行（数据为临时副本）
    /// </summary>
    public static class TestEnv
    {
        /// <summary>
        /// Null until Server is first read; after that the same instance serves every test in the
        /// process.
        /// </summary>
        private static TradeServer.TradeServer s_oServer;
        public static readonly StringWriter ServerOutput = new LockedWriter();

        /// <summary>
        /// 服务器线程写、测试线程读的控制台输出，读写都加锁
        /// </summary>
        private class LockedWriter : StringWriter
        {
            /// <summary>
            /// Each override locks on the writer itself, so ToString on the test thread never sees
            /// a half-finished write from the server thread.
            /// </summary>
            public override void Write(char value) { lock (this) base.Write(value); }
            public override void Write(string value) { lock (this) base.Write(value); }
            public override void Write(char[] buffer, int index, int count) { lock (this) base.Write(buffer, index, count); }
            public override string ToString() { lock (this) return base.ToString(); }
        }

        public static string Dir
        {
            // The test output directory, which holds TradeServer.xml and the Plugins folder used
            // below.
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// 启动（一次）交易服务器替身
        /// </summary>
        public static TradeServer.TradeServer Server
        {
            get
            {
                // The check is not locked; it relies on test parallelization being disabled.
                if (s_oServer == null)
                {
                    // A GUID in "N" format is 32 hex digits without dashes, so each run writes to
                    // its own copy and the TradeServer.xml in the output directory stays
                    // unchanged.
                    string szData = Path.Combine(Path.GetTempPath(), "TradeServer-" + Guid.NewGuid().ToString("N") + ".xml");
                    File.Copy(Path.Combine(Dir, "TradeServer.xml"), szData);
                    s_oServer = new TradeServer.TradeServer(szData);
                    s_oServer.Output = TextWriter.Synchronized(ServerOutput);
                    s_oServer.Start(new[] { 18080, 18081, 18082, 18083, 18090, 18091 });
                }
                return s_oServer;
            }
        }

        /// <summary>
        /// 新用户的客户端：无自定义配置、无记忆账号、插件重新加载；可指定当前环境
        /// </summary>
        public static void Reset(string environment = null)
        {
            // The relative paths below resolve against the current directory, so it is set first.
            Environment.CurrentDirectory = Dir;
            // Reading Server starts it here if no earlier test has.
            Assert.NotNull(Server);
            foreach (string szFile in new[] { "Config/SetNetWork.xml", "Proxy.ini" })
            {
                // File.Delete raises no error when the file is absent, as long as its directory
                // exists.
                File.Delete(szFile);
            }
            if (Directory.Exists("UserFile"))
            {
                // Recursive delete removes any remembered accounts and per-user files along with
                // the folder.
                Directory.Delete("UserFile", true);
            }
            // Clearing the protocol version and session id keeps one test's login from carrying
            // into the next.
            ToolsLibrary.GlobalInfo.g_oServerVersion = new ToolsLibrary.ServerProtocolVersion();
            ToolsLibrary.GlobalInfo.g_szSessionID = string.Empty;
            ToolsLibrary.GlobalInfo.g_oAnalyzeVersion.LoadProtocolVersionInfoFile();
            // The environment key is written into the fresh configuration before FindPlugins runs.
            Global.Plugins = new PluginServices();
            if (environment != null)
            {
                Global.Plugins.ConfigurationInfo.updateValue("Systems", "CurEnvironmentKey", environment);
            }
            Global.Plugins.FindPlugins(Path.Combine(Dir, "Plugins"));
        }

        /// <summary>
        /// 私有成员
        /// </summary>
        public static T Get<T>(object target, string name)
        {
            // Only instance fields declared on the runtime type are searched; a missing name makes
            // GetField return null and GetValue throw, and a wrong T throws InvalidCastException.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>
        /// 调用私有方法（界面事件处理）
        /// </summary>
        public static object Call(object target, string name, params object[] args)
        {
            // An overloaded name makes GetMethod throw AmbiguousMatchException; exceptions from
            // the called method arrive wrapped in TargetInvocationException.
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }
    }

    /// <summary>
    /// 界面驱动：在独立的 STA 线程上运行，消息框按预定的回答关闭
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Its lock also guards Messages and the reset in Run.
        /// </summary>
        private static readonly Queue<DialogResult> s_queAnswer = new Queue<DialogResult>();
        /// <summary>
        /// The timer fires every 100 ms until a box closes, so this list keeps each box from taking
        /// a second answer.
        /// </summary>
        private static readonly List<Form> s_lstAnswered = new List<Form>();
        /// <summary>
        /// Only the first exception is kept; later ones are dropped.
        /// </summary>
        private static Exception s_exHandler;
        /// <summary>
        /// Pending handlers; each is removed once it fires.
        /// </summary>
        private static readonly List<KeyValuePair<Type, Action<Form>>> s_lstHandler = new List<KeyValuePair<Type, Action<Form>>>();

        /// <summary>
        /// 弹出过的消息框文字
        /// </summary>
        public static readonly List<string> Messages = new List<string>();

        /// <summary>
        /// 在新的界面线程上运行测试体（主窗体关闭时会结束所在线程的消息循环，所以每个测试一个线程）
        /// </summary>
        public static void Run(Action body)
        {
            lock (s_queAnswer)
            {
                s_queAnswer.Clear();
                s_lstHandler.Clear();
                s_lstAnswered.Clear();
                s_exHandler = null;
                Messages.Clear();
            }
            // Written on the UI thread and read only after Join returns.
            Exception oError = null;
            Thread th = new Thread(delegate ()
            {
                // 与 Application.Run 一样，后台任务的完成回到界面线程。Mono 的 WindowsFormsSynchronizationContext
                // 把投递交给一个静态控件，它属于最先建立该上下文的线程，所以换成本线程的控件
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                // The control is created on this thread so posted work runs here; if the field is
                // not found, the replacement is skipped.
                Control oMarshal = new Control();
                oMarshal.CreateControl();
                FieldInfo fiMarshal = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic);
                if (fiMarshal != null)
                {
                    fiMarshal.SetValue(null, oMarshal);
                }
                System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer();
                oTimer.Interval = 100;
                // Ticks only run while this thread pumps messages, through WaitFor, Pump or a
                // modal loop.
                oTimer.Tick += delegate { AnswerMessageBox(); RunHandlers(); };
                oTimer.Start();
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    oError = ex;
                }
                // A handler or UI-thread exception takes precedence over one thrown by the body.
                oError = s_exHandler ?? oError;
                // Leftover forms are disposed so the next test's thread starts with none open.
                foreach (Form f in OpenForms())
                {
                    // 紧急公告关闭时记下已不再显示
                    if (f is DIYForm.EmergencyProclamationForm)
                    {
                        f.Close();
                    }
                    f.Dispose();
                }
                oTimer.Dispose();
            });
            th.SetApartmentState(ApartmentState.STA);
            // A background thread left hanging after a timeout does not keep the process alive.
            th.IsBackground = true;
            th.Start();
            if (!th.Join(120000))
            {
                throw new TimeoutException("界面线程两分钟内没有结束：" + Dump());
            }
            if (oError != null)
            {
                // The original exception stays as InnerException, keeping its stack trace.
                throw new Exception(oError.Message, oError);
            }
        }

        /// <summary>
        /// 界面线程上未处理的异常记为测试失败
        /// </summary>
        static Ui()
        {
            // Runs once per process; ThreadException reports exceptions left unhandled in the
            // message loop.
            Application.ThreadException += (sender, e) => s_exHandler = s_exHandler ?? e.Exception;
        }

        /// <summary>
        /// 下一个消息框的回答
        /// </summary>
        public static void Answer(DialogResult result)
        {
            lock (s_queAnswer)
            {
                // Answers are used in the order boxes appear; leftovers are cleared by the next
                // Run.
                s_queAnswer.Enqueue(result);
            }
        }

        /// <summary>
        /// 某类窗体出现（包括模态对话框）时执行一次
        /// </summary>
        public static void When<T>(Action<T> action) where T : Form
        {
            s_lstHandler.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => action((T)f)));
        }

        /// <summary>
        /// 动作在窗体自己的线程上、在计时器事件之外执行（登录框的提示可能在工作线程上弹出）
        /// </summary>
        private static void RunHandlers()
        {
            // Iterates a copy because matching entries are removed inside the loop.
            foreach (KeyValuePair<Type, Action<Form>> kvp in s_lstHandler.ToList())
            {
                // Requires a created handle because BeginInvoke needs one.
                Form f = OpenForms().FirstOrDefault(o => kvp.Key.IsInstanceOfType(o) && o.Visible && o.IsHandleCreated);
                if (f != null)
                {
                    // Removed before posting so a later tick cannot run the same handler again.
                    s_lstHandler.Remove(kvp);
                    // BeginInvoke returns at once and runs the action on the form's own thread, so
                    // an action that opens a modal dialog does not block the tick.
                    f.BeginInvoke(new MethodInvoker(delegate
                    {
                        try
                        {
                            kvp.Value(f);
                        }
                        catch (Exception ex)
                        {
                            // 失败时关掉窗体，免得模态框一直等下去
                            s_exHandler = s_exHandler ?? ex;
                            f.Close();
                        }
                    }));
                }
            }
        }

        public static string Dump()
        {
            // For messages "A" and "B" and one visible form Form1 with a handle this gives "A|B
            // forms: Form1:True:True".
            return string.Join("|", Messages) + " forms: " + string.Join(",", OpenForms().Select(f => f.GetType().Name + ":" + f.Visible + ":" + f.IsHandleCreated));
        }

        private static List<Form> OpenForms()
        {
            // Returns a snapshot so callers can close or dispose forms while looping.
            lock (Application.OpenForms)
            {
                return Application.OpenForms.Cast<Form>().ToList();
            }
        }

        private static void AnswerMessageBox()
        {
            foreach (Form f in OpenForms())
            {
                if (f.GetType().Name != "MessageBoxForm" || !f.Visible || !f.IsHandleCreated || s_lstAnswered.Contains(f))
                {
                    continue;
                }
                s_lstAnswered.Add(f);
                // Takes the first non-empty private string field that differs from the caption as
                // the message text, falling back to the caption.
                string szText = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(fi => fi.FieldType == typeof(string)).Select(fi => (string)fi.GetValue(f)).FirstOrDefault(s => !string.IsNullOrEmpty(s) && s != f.Text);
                lock (s_queAnswer)
                {
                    Messages.Add(szText ?? f.Text);
                    // With no queued answer the box is closed with OK.
                    DialogResult enAnswer = s_queAnswer.Count > 0 ? s_queAnswer.Dequeue() : DialogResult.OK;
                    // Setting DialogResult on a modal form closes it; it is posted to the form's
                    // own thread.
                    f.BeginInvoke(new MethodInvoker(() => f.DialogResult = enAnswer));
                }
            }
        }

        /// <summary>
        /// 处理界面消息直到条件成立，超时返回 false
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // A condition already true returns at once without pumping.
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                // DoEvents lets timer ticks and posted callbacks run; the 20 ms sleep paces the
                // loop.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// 处理界面消息一段时间
        /// </summary>
        public static void Pump(int milliseconds)
        {
            // The condition is never true, so this always waits the full time and the false result
            // is discarded.
            WaitFor(() => false, milliseconds);
        }

        /// <summary>
        /// 打开的某类窗体
        /// </summary>
        public static T Find<T>() where T : Form
        {
            // Returns null when no form of type T is open.
            return Application.OpenForms.OfType<T>().FirstOrDefault();
        }
    }
}
