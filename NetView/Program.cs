using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Util;

namespace TORTAVIA.NetView
{
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form mainForm = Start(args);
            if (!mainForm.IsDisposed)
                Application.Run(mainForm);
            PropertyService.Save();
        }

        /// <summary>
        /// Loads the settings and the add-in tree, creates the main window and, once it is shown, runs the
        /// commands at /Zxvnms/Workbench/AutoStart.
        /// </summary>
        public static Form Start(string[] args)
        {
            CommandLineArgs.Initialize(args);
            string exeDirectory = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            PropertyService.InitializeService(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".netview"),
                Path.Combine(exeDirectory, "data"), "NetViewProperties");
            PropertyService.Load();
            AddInTree.Load(Path.Combine(exeDirectory, "NetView.addin"));
            Form mainForm = WorkbenchSingleton.InitializeWorkbench("/Zxvnms/Workbench");
            // The commands (the login dialog among them) run once the main window is up, after its Shown handlers.
            mainForm.Shown += delegate
            {
                mainForm.BeginInvoke((MethodInvoker)delegate
                {
                    foreach (ICommand command in AddInTree.BuildItems<ICommand>("/Zxvnms/Workbench/AutoStart", null, false))
                        command.Run();
                    // Under X without a window manager Mono gives the keyboard back to no window when the login dialog
                    // closes; the main window takes it, so that its shortcuts (Ctrl+L 锁定) work.
                    mainForm.Focus();
                });
            };
            return mainForm;
        }
    }
}
