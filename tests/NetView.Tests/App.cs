using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace NetView.Tests
{
    /// <summary>
    /// Starts the program once for all tests, as its users start it, on a UI thread of its own with its settings
    /// in a fresh home directory; tests run their steps on that thread through Run.
    /// </summary>
    public static class App
    {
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
            string home = Path.Combine(Path.GetTempPath(), "netview-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            ManualResetEvent shown = new ManualResetEvent(false);
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    Form f = TORTAVIA.NetView.Program.Start(new string[0]);
                    f.Shown += delegate { shown.Set(); };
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
    }
}
