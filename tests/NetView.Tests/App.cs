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

        /// <summary>The first control of type T (matching f) under the control, depth first.</summary>
        public static T Find<T>(Control c, Func<T, bool> f = null) where T : Control
        {
            foreach (Control k in c.Controls)
            {
                T t = k as T;
                if (t != null && (f == null || f(t))) return t;
                T r = Find<T>(k, f);
                if (r != null) return r;
            }
            return null;
        }

        public static System.Collections.Generic.IEnumerable<TreeNode> Flatten(TreeNode node)
        {
            return new[] { node }.Concat(node.Nodes.Cast<TreeNode>().SelectMany(Flatten));
        }

        /// <summary>Runs the item of the control's context menu (the conditions of each menu on its way updated first, as opening them does), on the UI thread.</summary>
        public static void ContextItem(Control owner, string id)
        {
            App.Run(() =>
            {
                ContextMenuStrip menu = owner.ContextMenuStrip;
                ToolStripItem item = Item(menu.Items, id);
                if (item == null || !item.Available || !item.Enabled) throw new InvalidOperationException("no menu item " + id + " in " + string.Join(",", menu.Items.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Name)));
                item.PerformClick();
            });
        }

        /// <summary>The item of that id in the items or their submenus (null when there is none), their conditions updated first.</summary>
        public static ToolStripItem Item(ToolStripItemCollection items, string id)
        {
            ICSharpCode.Core.MenuService.UpdateStatus(items);
            foreach (ToolStripItem i in items)
            {
                ToolStripDropDownItem menu = i as ToolStripDropDownItem;
                ToolStripItem found = i.Name == id ? i : menu == null ? null : Item(menu.DropDownItems, id);
                if (found != null) return found;
            }
            return null;
        }
    }
}
