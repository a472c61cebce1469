using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace NetView.Tests
{
    /// <summary>
    /// Starts the program once for all tests as its users start it, logged in on the command line as admin,
    /// on a UI thread of its own, with a fresh settings folder; tests run their steps on that thread.
    /// </summary>
    public static class App
    {
        public const string User = "admin", Password = "888888";
        static Form mainForm;
        static readonly object sync = new object();

        public static Form MainForm
        {
            get
            {
                lock (sync)
                {
                    if (mainForm == null) Start();
                    return mainForm;
                }
            }
        }

        static void Start()
        {
            string config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".netview");
            if (Directory.Exists(config)) Directory.Delete(config, true);
            ManualResetEvent shown = new ManualResetEvent(false);
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    Form f = TORTAVIA.NetView.Program.Start(new[] { User, Password });
                    f.Shown += delegate { f.BeginInvoke((MethodInvoker)delegate { shown.Set(); }); };
                    mainForm = f;
                    Application.Run(f);
                }
                catch (Exception ex)
                {
                    error = ex;
                    shown.Set();
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            shown.WaitOne(TimeSpan.FromSeconds(60));
            if (error != null) throw new InvalidOperationException("start failed", error);
            // The command-line login runs once the window is shown; tests begin when it has loaded the offices.
            if (!WaitFor(() => TORTAVIA.NetView.Module.ModuleManager.Instance.Context.LoginState == TORTAVIA.NetView.Module.LoginState.Logined
                && TORTAVIA.NetView.Module.ModuleManager.Instance.RootOffice != null
                && TORTAVIA.NetView.Module.ModuleManager.Instance.RootOffice.Items.Count > 0, 60))
                throw new InvalidOperationException("the command-line login did not finish");
        }

        /// <summary>Runs a step on the UI thread and returns its result.</summary>
        public static T Run<T>(Func<T> step)
        {
            return (T)MainForm.Invoke(step);
        }

        public static void Run(Action step)
        {
            MainForm.Invoke(step);
        }

        /// <summary>Waits, letting the UI thread work, until the condition (checked on the UI thread) holds.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (Run(condition)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>The main menu item found by the ids of its path, e.g. Menu("System", "Logout").</summary>
        public static ToolStripMenuItem Menu(params string[] ids)
        {
            ToolStripItemCollection items = MainForm.Controls.OfType<MenuStrip>().Single().Items;
            ToolStripMenuItem item = null;
            foreach (string id in ids)
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Name == id);
                items = item.DropDownItems;
            }
            return item;
        }

        /// <summary>
        /// Clicks a menu item (on the UI thread, without waiting for a modal dialog it opens) and hands the first
        /// open form of type T to the step, on the UI thread; returns the step's result.
        /// </summary>
        public static TResult ClickAndHandle<T, TResult>(ToolStripItem item, Func<T, TResult> step, int seconds = 30) where T : Form
        {
            return Handle(() => item.PerformClick(), step, seconds);
        }

        /// <summary>Starts an action that may open a modal form of type T, and runs the step on that form.</summary>
        public static TResult Handle<T, TResult>(Action open, Func<T, TResult> step, int seconds = 30) where T : Form
        {
            MainForm.BeginInvoke(open);
            T form = null;
            if (!WaitFor(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)) != null, seconds))
                throw new TimeoutException("no " + typeof(T).Name + " opened");
            return Run(() => step(form));
        }

        /// <summary>The open forms whose type name is the given one (e.g. Mono's message box form).</summary>
        public static Form[] OpenForms(string typeName)
        {
            return Run(() => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == typeName).ToArray());
        }
    }
}
