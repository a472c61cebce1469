// Stand-in for the services of ICSharpCode.Core (SharpDevelop's add-in core), written from the callers in this
// repository: resources, logging, message boxes, global properties, file and clipboard helpers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace ICSharpCode.Core
{
    /// <summary>
    /// Strings and images from the registered resource files; the key itself for an unknown string and a
    /// blank placeholder for an unknown image.
    /// </summary>
    public static class ResourceService
    {
        static readonly List<ResourceManager> strings = new List<ResourceManager>();
        static readonly List<ResourceManager> images = new List<ResourceManager>();
        static string language = "cn-gb";

        public static event EventHandler LanguageChanged;

        /// <summary>
        /// Setting Language here only raises LanguageChanged. Lookups still go through each
        /// ResourceManager for the current UI culture, whereas ICSharpCode.Core loads the resources
        /// of the chosen language.
        /// </summary>
        public static string Language
        {
            get { return language; }
            set
            {
                if (language == value) return;
                language = value;
                if (LanguageChanged != null) LanguageChanged(null, EventArgs.Empty);
            }
        }

        public static void RegisterStrings(string baseResourceName, Assembly assembly)
        {
            lock (strings) strings.Add(new ResourceManager(baseResourceName, assembly));
        }

        public static void RegisterImages(string baseResourceName, Assembly assembly)
        {
            lock (images) images.Add(new ResourceManager(baseResourceName, assembly));
        }

        static object Find(List<ResourceManager> managers, string name)
        {
            lock (managers)
            {
                foreach (ResourceManager m in managers)
                {
                    try
                    {
                        object o = m.GetObject(name);
                        if (o != null) return o;
                    }
                    catch (MissingManifestResourceException) { }
                }
            }
            return null;
        }

        /// <summary>
        /// ICSharpCode.Core throws ResourceNotFoundException for an unknown string name instead of
        /// returning the name.
        /// </summary>
        public static string GetString(string name)
        {
            return Find(strings, name) as string ?? name;
        }

        /// <summary>
        /// ICSharpCode.Core throws ResourceNotFoundException for an unknown image name instead of
        /// returning a blank 16x16 bitmap.
        /// </summary>
        public static Bitmap GetBitmap(string name)
        {
            Bitmap b = Find(images, name) as Bitmap;
            return b != null ? b : new Bitmap(16, 16);
        }

        public static Icon GetIcon(string name)
        {
            Icon i = Find(images, name) as Icon;
            if (i != null) return i;
            using (Bitmap b = GetBitmap(name))
                return Icon.FromHandle(b.GetHicon());
        }
    }

    public static class LoggingService
    {
        static readonly object sync = new object();

        public static string LogFile
        {
            get { return Path.Combine(PropertyService.ConfigDirectory ?? Path.GetTempPath(), "NetView.log"); }
        }

        /// <summary>
        /// Messages are appended straight to a text file and IOException is dropped, whereas
        /// ICSharpCode.Core hands them to log4net.
        /// </summary>
        static void Write(string level, object message, Exception ex)
        {
            try
            {
                lock (sync)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                    File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + message
                        + (ex != null ? Environment.NewLine + ex : "") + Environment.NewLine);
                }
            }
            catch (IOException) { }
        }

        public static void Debug(object message) { Write("DEBUG", message, null); }
        public static void Info(object message) { Write("INFO", message, null); }
        public static void Warn(object message) { Write("WARN", message, null); }
        public static void Warn(object message, Exception ex) { Write("WARN", message, ex); }
        public static void Error(object message) { Write("ERROR", message, null); }
        public static void Error(object message, Exception ex) { Write("ERROR", message, ex); }
        public static void Fatal(object message) { Write("FATAL", message, null); }
        public static void Fatal(object message, Exception ex) { Write("FATAL", message, ex); }
    }

    public static class MessageService
    {
        static IWin32Window Owner
        {
            get { Form f = Form.ActiveForm; return f; }
        }

        public static void ShowError(string message)
        {
            LoggingService.Error(message);
            MessageBox.Show(Owner, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowError(Exception ex)
        {
            LoggingService.Error(ex);
            MessageBox.Show(Owner, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string message)
        {
            LoggingService.Warn(message);
            MessageBox.Show(Owner, message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowMessage(string message)
        {
            LoggingService.Info(message);
            MessageBox.Show(Owner, message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static bool AskQuestion(string question)
        {
            return MessageBox.Show(Owner, question, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>The entered text, or null when the dialog is cancelled.</summary>
        public static string ShowInputBox(string caption, string text, string defaultValue)
        {
            using (Form f = new Form())
            {
                f.Text = caption;
                f.FormBorderStyle = FormBorderStyle.FixedDialog;
                f.ClientSize = new Size(320, 96);
                f.StartPosition = FormStartPosition.CenterParent;
                Label l = new Label { Text = text, Location = new Point(8, 8), AutoSize = true };
                TextBox t = new TextBox { Text = defaultValue, Location = new Point(8, 30), Width = 304 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(156, 62) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 62) };
                f.Controls.AddRange(new Control[] { l, t, ok, cancel });
                f.AcceptButton = ok;
                f.CancelButton = cancel;
                return f.ShowDialog(Owner) == DialogResult.OK ? t.Text : null;
            }
        }
    }

    /// <summary>Global settings kept as an XML file in the config directory.</summary>
    public static class PropertyService
    {
        static Properties properties = new Properties();
        static string propertiesName;

        public static string ConfigDirectory { get; private set; }
        public static string DataDirectory { get; private set; }

        public static void InitializeService(string configDirectory, string dataDirectory, string propertiesName)
        {
            ConfigDirectory = configDirectory;
            DataDirectory = dataDirectory;
            PropertyService.propertiesName = propertiesName;
        }

        static string FileName
        {
            get { return Path.Combine(ConfigDirectory, propertiesName + ".xml"); }
        }

        public static void Load()
        {
            Directory.CreateDirectory(ConfigDirectory);
            properties = Properties.Load(FileName) ?? new Properties();
        }

        public static void Save()
        {
            if (ConfigDirectory != null) properties.Save(FileName);
        }

        public static T Get<T>(string key, T defaultValue)
        {
            return properties.Get(key, defaultValue);
        }

        public static void Set<T>(string key, T value)
        {
            properties.Set(key, value);
        }
    }

    public static class FileUtility
    {
        public static string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }
    }

    public static class ClipboardWrapper
    {
        public static void SetText(string text)
        {
            Clipboard.SetText(text);
        }
    }
}
