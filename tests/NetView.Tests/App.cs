using System;
using System.IO;
using System.Windows.Forms;

namespace NetView.Tests
{
    /// <summary>Starts the program once for all tests, with its settings in a fresh home directory.</summary>
    public static class App
    {
        static Form mainForm;

        public static Form MainForm
        {
            get
            {
                if (mainForm == null)
                {
                    string home = Path.Combine(Path.GetTempPath(), "netview-tests-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(home);
                    Environment.SetEnvironmentVariable("HOME", home);
                    mainForm = TORTAVIA.NetView.Program.Start(new string[0]);
                }
                return mainForm;
            }
        }
    }
}
