// Stand-in for the workbench of ICSharpCode.SharpDevelop (SharpDevelop's main window), written from the callers
// in this repository: a plain main window with the main menu and toolbar from the add-in tree, pads docked at
// the side, view contents in tabs and a status bar.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbenchWindow
    {
        IViewContent ActiveViewContent { get; }
        void SelectWindow();
        void CloseWindow(bool force);
        event EventHandler WindowSelected;
    }

    public interface IBaseViewContent : IDisposable
    {
        Control Control { get; }
        IWorkbenchWindow WorkbenchWindow { get; set; }
        void RedrawContent();
    }

    public interface IViewContent : IBaseViewContent
    {
        string TitleName { get; set; }
    }

    public interface IWorkbench
    {
        List<IViewContent> ViewContentCollection { get; }
        IWorkbenchWindow ActiveWorkbenchWindow { get; }
        void ShowView(IViewContent content);
    }

    public abstract class AbstractViewContent : IViewContent
    {
        string titleName = "";

        public abstract Control Control { get; }

        public IWorkbenchWindow WorkbenchWindow { get; set; }

        public string TitleName
        {
            get { return titleName; }
            set
            {
                titleName = value;
                if (TitleNameChanged != null) TitleNameChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler TitleNameChanged;

        public virtual void RedrawContent()
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public abstract class AbstractPadContent : IDisposable
    {
        public abstract Control Control { get; }

        public virtual void Dispose()
        {
        }
    }

    public class AbstractOptionPanel : UserControl, IDialogPanel
    {
        public object CustomizationObject { get; set; }

        public Control Control
        {
            get { return this; }
        }

        public virtual bool EnableFinish
        {
            get { return true; }
        }

        public event EventHandler EnableFinishChanged;

        protected void OnEnableFinishChanged()
        {
            if (EnableFinishChanged != null) EnableFinishChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// This returns true for every message and does nothing else. SharpDevelop's option panel
        /// instead loads its contents on the first Activated message and stores them on OK. The
        /// panels here override this method and handle Activated and OK themselves.
        /// </summary>
        public virtual bool ReceiveDialogMessage(DialogMessage message)
        {
            return true;
        }
    }

    /// <summary>The property grid of the workbench; null until the workbench is created.</summary>
    public static class PropertyPad
    {
        public static PropertyGrid Grid
        {
            get { return WorkbenchSingleton.Instance == null ? null : WorkbenchSingleton.Instance.PropertyGrid; }
        }
    }

    public static class WorkbenchSingleton
    {
        internal static DefaultWorkbench Instance { get; private set; }

        public static IWorkbench Workbench
        {
            get { return Instance; }
        }

        public static Form MainForm
        {
            get { return Instance; }
        }

        /// <summary>Creates the main window from the add-in tree paths under the given root, e.g. /Zxvnms/Workbench.</summary>
        public static Form InitializeWorkbench(string root)
        {
            Instance = new DefaultWorkbench(root);
            Instance.BuildFromAddInTree();
            return Instance;
        }
    }

    class WorkbenchWindow : IWorkbenchWindow
    {
        readonly DefaultWorkbench workbench;
        internal readonly TabPage Page;
        readonly IViewContent content;

        public WorkbenchWindow(DefaultWorkbench workbench, IViewContent content)
        {
            this.workbench = workbench;
            this.content = content;
            Page = new TabPage(content.TitleName);
            Page.Tag = this;
            Control c = content.Control;
            if (c != null)
            {
                c.Dock = DockStyle.Fill;
                Page.Controls.Add(c);
            }
            AbstractViewContent avc = content as AbstractViewContent;
            if (avc != null) avc.TitleNameChanged += delegate { Page.Text = content.TitleName; };
        }

        public IViewContent ActiveViewContent
        {
            get { return content; }
        }

        public event EventHandler WindowSelected;

        internal void OnWindowSelected()
        {
            if (WindowSelected != null) WindowSelected(this, EventArgs.Empty);
        }

        public void SelectWindow()
        {
            workbench.Tabs.SelectedTab = Page;
        }

        /// <summary>
        /// The force flag is ignored, so the view always closes. SharpDevelop's workbench window
        /// does not: when force is false, it can ask about unsaved content and keep the window
        /// open.
        /// </summary>
        public void CloseWindow(bool force)
        {
            workbench.CloseView(content);
        }
    }

    class DefaultWorkbench : Form, IWorkbench
    {
        readonly string root;
        readonly List<IViewContent> views = new List<IViewContent>();
        internal readonly TabControl Tabs = new TabControl();
        internal readonly TabControl PadTabs = new TabControl();
        internal readonly MenuStrip MainMenu = new MenuStrip();
        internal readonly ToolStripPanel ToolBarPanel = new ToolStripPanel();
        internal readonly StatusStrip StatusBar = new StatusStrip();
        internal readonly ToolStripStatusLabel MessageLabel = new ToolStripStatusLabel();
        internal readonly ToolStripStatusLabel UserLabel = new ToolStripStatusLabel();
        internal readonly ToolStripProgressBar ProgressBar = new ToolStripProgressBar();
        internal readonly PropertyGrid PropertyGrid = new PropertyGrid();
        readonly List<ToolStrip> toolBars = new List<ToolStrip>();
        readonly Timer updateTimer = new Timer();

        public DefaultWorkbench(string root)
        {
            this.root = root;
            Text = ResourceService.GetString("MainWindow.DialogName");
            Size = new Size(1024, 768);
            Tabs.Dock = DockStyle.Fill;
            Tabs.SelectedIndexChanged += delegate
            {
                WorkbenchWindow w = Tabs.SelectedTab == null ? null : Tabs.SelectedTab.Tag as WorkbenchWindow;
                if (w != null) w.OnWindowSelected();
            };
            PadTabs.Dock = DockStyle.Fill;
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.FixedPanel = FixedPanel.Panel1;
            Load += delegate { split.SplitterDistance = 260; };
            split.Panel1.Controls.Add(PadTabs);
            split.Panel2.Controls.Add(Tabs);
            MessageLabel.Spring = true;
            MessageLabel.TextAlign = ContentAlignment.MiddleLeft;
            ProgressBar.Visible = false;
            StatusBar.Items.AddRange(new ToolStripItem[] { MessageLabel, ProgressBar, UserLabel });
            ToolBarPanel.Dock = DockStyle.Top;
            Controls.Add(split);
            Controls.Add(ToolBarPanel);
            Controls.Add(MainMenu);
            Controls.Add(StatusBar);
            MainMenuStrip = MainMenu;
            updateTimer.Interval = 500;
            updateTimer.Tick += delegate
            {
                // the top-level menus and the toolbars follow their conditions (e.g. the user's role after login)
                MenuService.UpdateStatus(MainMenu.Items);
                foreach (ToolStrip t in toolBars) ToolbarService.UpdateToolbar(t);
            };
        }

        internal void BuildFromAddInTree()
        {
            MenuService.AddItemsToMenu(MainMenu.Items, this, root + "/MainMenu");
            MenuService.UpdateStatus(MainMenu.Items);
            foreach (ToolStrip t in ToolbarService.CreateToolbars(this, root + "/ToolBar"))
            {
                toolBars.Add(t);
                ToolBarPanel.Join(t);
            }
            foreach (Codon codon in AddInTree.GetTreeNode(root + "/Pads").Codons)
            {
                AbstractPadContent pad = codon.AddIn.CreateObject(codon.Properties["class"]) as AbstractPadContent;
                if (pad == null || pad.Control == null) continue;
                TabPage page = new TabPage(ResourceService.GetString(codon.Properties["title"]));
                pad.Control.Dock = DockStyle.Fill;
                page.Controls.Add(pad.Control);
                PadTabs.TabPages.Add(page);
            }
            updateTimer.Start();
        }

        public List<IViewContent> ViewContentCollection
        {
            get { return new List<IViewContent>(views); }
        }

        public IWorkbenchWindow ActiveWorkbenchWindow
        {
            get { return Tabs.SelectedTab == null ? null : Tabs.SelectedTab.Tag as IWorkbenchWindow; }
        }

        public void ShowView(IViewContent content)
        {
            WorkbenchWindow window = new WorkbenchWindow(this, content);
            content.WorkbenchWindow = window;
            views.Add(content);
            Tabs.TabPages.Add(window.Page);
            window.SelectWindow();
            window.OnWindowSelected();
        }

        internal void CloseView(IViewContent content)
        {
            if (!views.Remove(content)) return;
            WorkbenchWindow window = content.WorkbenchWindow as WorkbenchWindow;
            if (window != null)
            {
                window.Page.Controls.Clear();
                Tabs.TabPages.Remove(window.Page);
                window.Page.Dispose();
            }
            content.Dispose();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            updateTimer.Stop();
            base.OnFormClosed(e);
        }
    }
}

namespace ICSharpCode.SharpDevelop.Gui.OptionPanels
{
    /// <summary>The general options page: the interface language.</summary>
    public class IDEOptionPanel : AbstractOptionPanel
    {
        readonly ComboBox language = new ComboBox();

        public IDEOptionPanel()
        {
            language.DropDownStyle = ComboBoxStyle.DropDownList;
            language.Items.AddRange(new object[] { "cn-gb", "en" });
            language.Location = new Point(8, 8);
            Controls.Add(language);
            Size = new Size(400, 300);
        }

        public override bool ReceiveDialogMessage(DialogMessage message)
        {
            if (message == DialogMessage.Activated)
                language.SelectedItem = ResourceService.Language;
            else if (message == DialogMessage.OK && language.SelectedItem != null)
                ResourceService.Language = (string)language.SelectedItem;
            return true;
        }
    }
}

namespace ICSharpCode.SharpDevelop.Gui.OptionPanels
{
    /// <summary>
    /// The external tools page: a list of tools (title, command, arguments) kept in the global setting
    /// "ExternalTools", one tool a line with its fields separated by tabs.
    /// </summary>
    public class ExternalToolPane : AbstractOptionPanel
    {
        readonly ListBox list = new ListBox();
        readonly TextBox title = new TextBox();
        readonly TextBox command = new TextBox();
        readonly TextBox arguments = new TextBox();
        readonly Button add = new Button();
        readonly Button remove = new Button();
        bool updating;

        class Tool
        {
            public string Title = "", Command = "", Arguments = "";

            public override string ToString()
            {
                return Title.Length > 0 ? Title : Command;
            }
        }

        public ExternalToolPane()
        {
            list.Location = new Point(8, 8);
            list.Size = new Size(180, 200);
            list.SelectedIndexChanged += delegate { ShowSelected(); };
            add.Text = "+";
            add.Location = new Point(8, 212);
            add.Click += delegate { list.Items.Add(new Tool { Title = "Tool" }); list.SelectedIndex = list.Items.Count - 1; };
            remove.Text = "-";
            remove.Location = new Point(90, 212);
            remove.Click += delegate { if (list.SelectedIndex >= 0) list.Items.RemoveAt(list.SelectedIndex); };
            Control[] fields = { title, command, arguments };
            string[] names = { "Title", "Command", "Arguments" };
            for (int i = 0; i < fields.Length; i++)
            {
                Controls.Add(new Label { Text = names[i], Location = new Point(200, 10 + i * 48), AutoSize = true });
                fields[i].Location = new Point(200, 28 + i * 48);
                fields[i].Width = 190;
                fields[i].TextChanged += delegate { StoreSelected(); };
                Controls.Add(fields[i]);
            }
            Controls.AddRange(new Control[] { list, add, remove });
            Size = new Size(400, 300);
        }

        void ShowSelected()
        {
            Tool t = list.SelectedItem as Tool;
            updating = true;
            title.Text = t == null ? "" : t.Title;
            command.Text = t == null ? "" : t.Command;
            arguments.Text = t == null ? "" : t.Arguments;
            updating = false;
        }

        void StoreSelected()
        {
            Tool t = list.SelectedItem as Tool;
            if (updating || t == null) return;
            t.Title = title.Text;
            t.Command = command.Text;
            t.Arguments = arguments.Text;
            list.Items[list.SelectedIndex] = t;
        }

        public override bool ReceiveDialogMessage(DialogMessage message)
        {
            if (message == DialogMessage.Activated)
            {
                list.Items.Clear();
                foreach (string line in PropertyService.Get("ExternalTools", "").Split('\n'))
                {
                    string[] f = line.Split('\t');
                    if (f.Length == 3) list.Items.Add(new Tool { Title = f[0], Command = f[1], Arguments = f[2] });
                }
            }
            else if (message == DialogMessage.OK)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (Tool t in list.Items)
                    sb.Append(t.Title).Append('\t').Append(t.Command).Append('\t').Append(t.Arguments).Append('\n');
                PropertyService.Set("ExternalTools", sb.ToString());
            }
            return true;
        }
    }
}
