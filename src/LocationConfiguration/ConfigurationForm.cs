/*
 * Hosts the province tree and the city list side by side and wires them together. Choosing a
 * province in the tree raises ProvinceChangedEvent, which sets the list's Province and reloads its
 * cities. The city context menu and toolbars are built from add-in tree paths with the list as
 * their owner. A timer refreshes the toolbars every 500 ms until the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace LocationConfiguration
{
    /// <summary>
    /// 地域配置窗口：左边省份树，右边所选省份的城市列表
    /// </summary>
    public class ConfigurationForm : Form
    {
        /// <summary>
        /// 城市列表的上下文菜单和工具栏路径
        /// </summary>
        private const string CityContextMenuPath = "/Zxvnms/Workbench/LocationConfiguration/City/ContextMenu";
        private const string CityToolBarsPath = "/Zxvnms/Workbench/LocationConfiguration/City/ToolBars";

        private SplitContainer splitContainer;
        private ProvinceTreeView provinceTreeView;
        private CityListView cityListView;
        private Panel panelBottom;
        private Button btnClose;
        /// <summary>
        /// Starts as an empty array, so the timer loop does nothing when no toolbar path exists.
        /// </summary>
        private ToolStrip[] cityToolBars = new ToolStrip[0];
        private Timer timer;

        public ConfigurationForm()
        {
            InitializeComponent();
            CreateCityMenus();
            provinceTreeView.ProvinceChangedEvent += new ProvinceTreeView.ProvinceChangedHandler(provinceTreeView_ProvinceChangedEvent);
            // 与省份树一样，定时刷新城市工具栏的状态
            timer = new Timer();
            timer.Interval = 500;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }

        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.provinceTreeView = new ProvinceTreeView();
            this.cityListView = new CityListView();
            this.panelBottom = new Panel();
            this.btnClose = new Button();
            this.splitContainer.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Panel1.Controls.Add(this.provinceTreeView);
            this.splitContainer.Panel2.Controls.Add(this.cityListView);
            this.splitContainer.Size = new Size(560, 380);
            this.splitContainer.SplitterDistance = 240;
            // 
            // provinceTreeView
            // 
            this.provinceTreeView.Dock = DockStyle.Fill;
            this.provinceTreeView.Name = "provinceTreeView";
            // 
            // cityListView
            // 
            this.cityListView.Dock = DockStyle.Fill;
            this.cityListView.Name = "cityListView";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(477, 8);
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = LocationConfigurationString.Close;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.btnClose);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Size = new Size(560, 40);
            // 
            // ConfigurationForm
            // 
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(560, 420);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.panelBottom);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = LocationConfigurationString.LocationConfiguration;
            this.splitContainer.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 城市列表的命令以列表为 Owner
        /// </summary>
        private void CreateCityMenus()
        {
            // Each path is checked first, so a missing add-in node just leaves the list without a
            // menu or toolbars.
            if (AddInTree.ExistsTreeNode(CityContextMenuPath))
            {
                cityListView.ContextMenuStrip = MenuService.CreateContextMenu(cityListView, CityContextMenuPath);
            }
            if (AddInTree.ExistsTreeNode(CityToolBarsPath))
            {
                cityToolBars = ToolbarService.CreateToolbars(cityListView, CityToolBarsPath);
                foreach (ToolStrip ts in cityToolBars)
                {
                    splitContainer.Panel2.Controls.Add(ts);
                }
            }
        }

        private void provinceTreeView_ProvinceChangedEvent(object sender, ProvinceTreeView.ProvinceChangedEventArgs e)
        {
            cityListView.Province = e.Province;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Each tick asks ToolbarService to re-evaluate every toolbar, so their state can lag a
            // change by up to one timer interval.
            foreach (ToolStrip ts in cityToolBars)
            {
                ToolbarService.UpdateToolbar(ts);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stopping on close keeps ticks from refreshing the toolbars of a closed form; Dispose
            // then releases the timer.
            timer.Stop();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
