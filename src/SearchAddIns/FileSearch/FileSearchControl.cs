/*
 * Builds the recording search page and turns the checked cameras, the time range, the record type
 * and the storage position into one FileConditions per camera. Search shows the shared WaitingForm
 * modally and starts SearchManager.Async_Search only once that form is shown. The static
 * SearchManager events then add progress lines for this control's own conditions and mark the form
 * complete when the search for View ends. SetTime, SetType and SetCameraList let other code fill
 * in the form before Search runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using SearchAddIns.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 录像查询：左边设备树勾选摄像机，右上是时间段、录像类型和存储位置，中间是录像文件列表，
    /// 下面是下载任务列表。每个勾选的摄像机一个查询条件，查询过程显示在等待窗口中。
    /// </summary>
    public class FileSearchControl : UserControl
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private SplitContainer splitTree = new SplitContainer();
        private SplitContainer splitList = new SplitContainer();
        private TreeViewControl treeViewControl = new TreeViewControl();
        private Panel panelCondition = new Panel();
        private DateTimePicker dtBegin = new DateTimePicker();
        private DateTimePicker dtEnd = new DateTimePicker();
        private ComboBox cbRecordType = new ComboBox();
        private ComboBox cbPosition = new ComboBox();
        private Button btnSearch = new Button();
        public FileSearchListView fileSearchListView = new FileSearchListView();
        private DownLoadNewControl downLoadNewControl = new DownLoadNewControl();
        private List<IConditions> m_Conditions = new List<IConditions>();
        private ISearchView m_View;

        public FileSearchControl()
        {
            splitTree.Dock = DockStyle.Fill;
            splitTree.SplitterDistance = 220;
            // The tree panel keeps its width when the page is resized.
            splitTree.FixedPanel = FixedPanel.Panel1;
            treeViewControl.Dock = DockStyle.Fill;
            splitTree.Panel1.Controls.Add(treeViewControl);

            panelCondition.Dock = DockStyle.Top;
            panelCondition.Height = 64;
            AddLabel("开始时间:", 4, 10);
            InitPicker(dtBegin, 64, 6);
            dtBegin.Value = DateTime.Today;
            AddLabel("结束时间:", 222, 10);
            InitPicker(dtEnd, 282, 6);
            dtEnd.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
            AddLabel("录像类型:", 4, 40);
            InitCombo(cbRecordType, 64, new string[] { "全部", "计划录像", "告警录像", "手动录像" });
            AddLabel("存储位置:", 222, 40);
            InitCombo(cbPosition, 282, new string[] { "全部", "中心存储", "前端" });
            btnSearch.Text = "查询";
            btnSearch.Location = new Point(442, 35);
            btnSearch.Click += delegate { Search(); };
            panelCondition.Controls.Add(btnSearch);

            splitList.Dock = DockStyle.Fill;
            splitList.Orientation = Orientation.Horizontal;
            splitList.SplitterDistance = 260;
            fileSearchListView.Dock = DockStyle.Fill;
            splitList.Panel1.Controls.Add(fileSearchListView);
            downLoadNewControl.Dock = DockStyle.Fill;
            splitList.Panel2.Controls.Add(downLoadNewControl);

            // splitList (fill) is added before panelCondition (top), so the condition panel docks
            // first and the lists fill the rest.
            splitTree.Panel2.Controls.Add(splitList);
            splitTree.Panel2.Controls.Add(panelCondition);
            Controls.Add(splitTree);

            // These are static events, so every instance hears every search. The handlers filter
            // by their own conditions and view, and Dispose removes them.
            SearchManager.EndQuery += new EventHandler<LoadEventArgs>(SearchManager_EndQuery);
            SearchManager.EndSearch += new EventHandler<DisplayStateEventArgs>(SearchManager_EndSearch);
            SearchManager.ExceptionShow += new EventHandler<ExceptionEventArgs>(SearchManager_ExceptionShow);
        }

        private void AddLabel(string text, int x, int y)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Location = new Point(x, y);
            panelCondition.Controls.Add(label);
        }

        private void InitPicker(DateTimePicker picker, int x, int y)
        {
            picker.Format = DateTimePickerFormat.Custom;
            picker.CustomFormat = TimeFormat;
            picker.Location = new Point(x, y);
            picker.Width = 150;
            panelCondition.Controls.Add(picker);
        }

        private void InitCombo(ComboBox combo, int x, string[] items)
        {
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(items);
            // Index 0 is "all", and the selected index itself is the value that Search sends.
            combo.SelectedIndex = 0;
            combo.Location = new Point(x, 36);
            combo.Width = 150;
            panelCondition.Controls.Add(combo);
        }

        /// <summary>
        /// 显示查询结果的视图
        /// </summary>
        internal ISearchView View
        {
            // Evaluated on every read. With no view set, it falls back to the latest
            // FileSearchViewContent, which is null while none exists.
            get { return m_View ?? FileSearchViewContent.Instance; }
            set { m_View = value; }
        }

        #region 外部调用的设置
        public void SetTime(DateTime begin, DateTime end)
        {
            dtBegin.Value = begin;
            dtEnd.Value = end;
        }

        /// <summary>
        /// 录像类型和存储位置，"0" 为全部
        /// </summary>
        public void SetType(string recordType, string position)
        {
            int index;
            // Each value is a combo index: "2" selects the third record type. Values that are not
            // numbers or are out of range leave the combo unchanged.
            if (int.TryParse(recordType, out index) && index >= 0 && index < cbRecordType.Items.Count)
            {
                cbRecordType.SelectedIndex = index;
            }
            if (int.TryParse(position, out index) && index >= 0 && index < cbPosition.Items.Count)
            {
                cbPosition.SelectedIndex = index;
            }
        }

        /// <summary>
        /// 在设备树中只勾选这些摄像机
        /// </summary>
        public void SetCameraList(IList<CameraDevice> cameras)
        {
            // First unchecks every currently checked device, then checks the given cameras.
            foreach (Device device in treeViewControl.GetSelectDevices())
            {
                Uncheck(treeViewControl.TreeView.Nodes, device);
            }
            foreach (CameraDevice camera in cameras)
            {
                treeViewControl.SetTreeNodeByTag(camera);
            }
        }

        private void Uncheck(TreeNodeCollection nodes, object tag)
        {
            foreach (TreeNode node in nodes)
            {
                // Matches by reference and keeps going after a match, so every node carrying the
                // same device is unchecked.
                if (node.Tag == tag)
                {
                    node.Checked = false;
                }
                Uncheck(node.Nodes, tag);
            }
        }
        #endregion

        #region 查询
        /// <summary>
        /// 查询勾选的各摄像机在时间段内的录像文件
        /// </summary>
        public void Search()
        {
            // Equal times pass; only a start later than the end is refused.
            if (dtBegin.Value > dtEnd.Value)
            {
                MessageService.ShowMessage("开始时间不能晚于结束时间");
                return;
            }
            // m_Conditions is rebuilt for each search. The same list goes to Async_Search and is
            // what the event handlers check against.
            m_Conditions.Clear();
            foreach (Device device in treeViewControl.GetSelectDevices())
            {
                // Checked devices that are not cameras are skipped.
                if (device is CameraDevice)
                {
                    FileConditions conditions = new FileConditions();
                    conditions.Add("camera_id", device.ID);
                    conditions.Add("begin_time", dtBegin.Value.ToString(TimeFormat));
                    conditions.Add("end_time", dtEnd.Value.ToString(TimeFormat));
                    // Sent as indexes, so the third record type goes out as "2" and 0 means all.
                    conditions.Add("record_type", cbRecordType.SelectedIndex.ToString());
                    conditions.Add("store_position", cbPosition.SelectedIndex.ToString());
                    // Owner records which camera this condition is for.
                    conditions.Owner = device;
                    m_Conditions.Add(conditions);
                }
            }
            // With no camera checked, a message is shown and no search runs.
            if (m_Conditions.Count == 0)
            {
                MessageService.ShowMessage(ResourceService.GetString("SearchAddIns.FileSearch.PleaseChooseDevice"));
                return;
            }
            fileSearchListView.Clear();
            WaitingForm.Instance.Completed = false;
            // WaitingForm is a shared instance, so these handlers stay attached only while this
            // dialog is open and are removed once ShowDialog returns. If left attached, they would
            // also run for a later use of the form.
            WaitingForm.Instance.Cancelled += Instance_Cancelled;
            WaitingForm.Instance.Title = ResourceService.GetString("SearchAddIns.FileSearch.BeginQuery");
            WaitingForm.Instance.Shown += Instance_Shown;
            // Blocks until the form closes. The search itself starts from Instance_Shown, so
            // progress is reported into a form that is already visible.
            WaitingForm.Instance.ShowDialog(WorkbenchSingleton.MainForm);
            WaitingForm.Instance.Cancelled -= Instance_Cancelled;
            WaitingForm.Instance.Shown -= Instance_Shown;
        }

        private void Instance_Shown(object sender, EventArgs e)
        {
            SearchManager manager = new SearchManager();
            // A new SearchManager for each search, with results going to View.
            manager.Async_Search(m_Conditions, View);
        }

        private void Instance_Cancelled(object sender, EventArgs e)
        {
            // Cancellation reaches the view only when it is a FileSearchViewContent, through its
            // CancelSearch event.
            FileSearchViewContent view = View as FileSearchViewContent;
            if (view != null)
            {
                view.OnCancelSearch(e);
            }
        }

        void SearchManager_EndQuery(object sender, LoadEventArgs e)
        {
            // Ignores events for conditions that belong to other controls. The item name is empty
            // when the event carries no item.
            if (e.Condition is FileConditions && m_Conditions.Contains(e.Condition))
            {
                WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Information, e.Item == null ? "" : e.Item.Name,
                    ResourceService.GetString("SearchAddIns.FileSearch.Complete")));
            }
        }

        void SearchManager_ExceptionShow(object sender, ExceptionEventArgs e)
        {
            if (e.Condition is FileConditions && m_Conditions.Contains(e.Condition))
            {
                WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Error, e.Item == null ? "" : e.Item.Name, e.ExceptionString));
            }
        }

        void SearchManager_EndSearch(object sender, DisplayStateEventArgs e)
        {
            // Only the end of a search for this control's view marks the form complete.
            if (e.IView == View)
            {
                WaitingForm.Instance.Completed = true;
                WaitingForm.Instance.Title = ResourceService.GetString("SearchAddIns.FileSearch.CompleteQuery");
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method. Without this, the static events would keep the control alive.
            SearchManager.EndQuery -= new EventHandler<LoadEventArgs>(SearchManager_EndQuery);
            SearchManager.EndSearch -= new EventHandler<DisplayStateEventArgs>(SearchManager_EndSearch);
            SearchManager.ExceptionShow -= new EventHandler<ExceptionEventArgs>(SearchManager_ExceptionShow);
            base.Dispose(disposing);
        }
    }
}
