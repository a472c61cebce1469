// Stand-in for the dialog-panel and status-bar types of ICSharpCode.SharpDevelop (SharpDevelop's workbench),
// written from the callers in this repository.
using System;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop
{
    public enum DialogMessage
    {
        OK,
        Activated,
        SettingForm,
        Load
    }

    public interface IDialogPanel
    {
        object CustomizationObject { get; set; }
        Control Control { get; }
        bool EnableFinish { get; }
        event EventHandler EnableFinishChanged;
        bool ReceiveDialogMessage(DialogMessage message);
    }

    public interface IProgressMonitor
    {
        void BeginTask(string name, int totalWork, bool allowCancel);
        int WorkDone { get; set; }
        void Done();
    }

    /// <summary>The workbench's status bar: a message, the user name and a progress bar.</summary>
    public static class StatusBarService
    {
        class ProgressMonitorImpl : IProgressMonitor
        {
            ToolStripProgressBar Bar
            {
                get { return WorkbenchSingleton.Instance == null ? null : WorkbenchSingleton.Instance.ProgressBar; }
            }

            public void BeginTask(string name, int totalWork, bool allowCancel)
            {
                SetMessage(name);
                if (Bar == null) return;
                Bar.Maximum = Math.Max(totalWork, 1);
                Bar.Value = 0;
                Bar.Visible = true;
            }

            public int WorkDone
            {
                get { return Bar == null ? 0 : Bar.Value; }
                set { if (Bar != null) Bar.Value = Math.Max(Bar.Minimum, Math.Min(value, Bar.Maximum)); }
            }

            public void Done()
            {
                if (Bar != null) Bar.Visible = false;
            }
        }

        static readonly IProgressMonitor monitor = new ProgressMonitorImpl();

        public static IProgressMonitor ProgressMonitor
        {
            get { return monitor; }
        }

        /// <summary>
        /// The message is shown exactly as given, whereas SharpDevelop's StatusBarService first
        /// expands ${res:...} tags with StringParser.
        /// </summary>
        public static void SetMessage(string message)
        {
            if (WorkbenchSingleton.Instance != null) WorkbenchSingleton.Instance.MessageLabel.Text = message;
        }

        public static void SetUserName(string userName)
        {
            if (WorkbenchSingleton.Instance != null) WorkbenchSingleton.Instance.UserLabel.Text = userName ?? "";
        }
    }
}

namespace ICSharpCode.SharpDevelop.Util
{
    /// <summary>The entries of the command line that are not options (starting with - or /).</summary>
    public static class CommandLineArgs
    {
        static string[] files = new string[0];

        public static void Initialize(string[] args)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            foreach (string a in args)
                if (!a.StartsWith("-") && !a.StartsWith("/")) list.Add(a);
            files = list.ToArray();
        }

        public static string[] GetRequestedFileList()
        {
            return files;
        }
    }
}
