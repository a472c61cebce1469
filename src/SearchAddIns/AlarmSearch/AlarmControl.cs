/*
 * Hosts a device tree in the left panel and an alarm list with its toolbar in the right panel, and
 * turns the checked devices and chosen time span into query conditions for an asynchronous search.
 * When the list raises BeforeSearch, the condition list is cleared and rebuilt, one set per device
 * per calendar month. Search then shows a modal waiting dialog, and that dialog's Shown event
 * starts the search. Static SearchManager events report item progress, errors and completion back
 * into the dialog. The constructor subscribes to these events, and OnDispose, called from Dispose,
 * removes them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using SearchAddIns.Core;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;

namespace SearchAddIns.AlarmSearch
{
	public partial class AlarmControl : UserControl
	{
        /// <summary>
        /// Falls back to the shared AlarmViewContent.Instance on first read if nothing was
        /// assigned. Both the search start and cancellation pass this view to the search machinery.
        /// </summary>
        internal AlarmViewContent Avc
        {
            get
            {
                if (avc == null)
                {
                    avc = AlarmViewContent.Instance;
                }
                return avc;
            }
            set
            {
                avc = value;
            }
        }

        List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Conditions for the current search. BeforeSearch clears and refills this list, and
        /// Instance_Shown reads it back through AlarmConditionList.
        /// </summary>
        private List<IConditions> m_AlarmConditionList = new List<IConditions>();
        private AlarmViewContent avc;

        private TreeViewControl treeViewControl;
        public AlarmList alrmListControl;
        private ToolStrip toolStrip;

        /// <summary>
        /// 构造函数
        /// </summary>
		public AlarmControl()
		{
			// Must run first, because everything below uses splitContainer1 and timer1, which are
			// created here.
			InitializeComponent();

            // Creates alrmListControl, so it has to come before the context menu setup and the
            // BeforeSearch subscription.
            InitForm();

			toolStrip = CreatToolBar(ToolBarPath);
			CreateContextMenuStrip(ContextPath);
            // The designer sets no Interval, so the Timer default applies. Each tick refreshes the
            // toolbar state.
            timer1.Start();
            // SearchManager events are static, so these subscriptions keep this control reachable
            // until OnDispose removes them.
            SearchManager.EndQuery += new EventHandler<LoadEventArgs>(SearchManager_EndQuery);
            SearchManager.EndSearch += new EventHandler<DisplayStateEventArgs>(SearchManager_EndSearch);
            SearchManager.ExceptionShow += new EventHandler<ExceptionEventArgs>(SearchManager_ExceptionShow);
            alrmListControl.BeforeSearch += new EventHandler<EventArgs>(alrmListControl_BeforeSearch);
            LoggingService.Debug("SearchAddIns.AlarmSearch created");
		}

        private bool m_IsReportViewer;
        /// <summary>
        /// The setter passes the value to the list's ShowReport before storing it, so the list
        /// display and the flag change together.
        /// </summary>
        public bool IsReportViewer
        {
            get
            {
                return m_IsReportViewer;
            }
            set
            {
                alrmListControl.ShowReport(value);
                m_IsReportViewer = value;
            }
        }

        /// <summary>
        /// Runs at the start of Dispose. Removing a freshly created delegate works because removal
        /// matches on target and method, not on instance.
        /// </summary>
        private void OnDispose()
        {
            SearchManager.EndQuery -= new EventHandler<LoadEventArgs>(SearchManager_EndQuery);
            SearchManager.EndSearch -= new EventHandler<DisplayStateEventArgs>(SearchManager_EndSearch);
            SearchManager.ExceptionShow -= new EventHandler<ExceptionEventArgs>(SearchManager_ExceptionShow);
            alrmListControl.BeforeSearch -= new EventHandler<EventArgs>(alrmListControl_BeforeSearch);
            LoggingService.Debug("SearchAddIns.AlarmSearch disposed");
        }

        /// <summary>
        /// The list is rebuilt from the current tree and filter state before every search, so
        /// results never mix with conditions from an earlier query.
        /// </summary>
        void alrmListControl_BeforeSearch(object sender, EventArgs e)
        {
            this.m_AlarmConditionList.Clear();
            InitAlarmCondition();
            this.Search(this.m_AlarmConditionList);
        }

        /// <summary>
        /// Only failures of alarm queries are shown. Each one adds an error step with the item's
        /// name and the exception text.
        /// </summary>
        void SearchManager_ExceptionShow(object sender, ExceptionEventArgs e)
        {
            if (e.Condition is AlarmConditions)
            {
                StepInfo info = new StepInfo(StepState.ExecuteError, e.Item.Name, e.ExceptionString);
                WaitingForm.Instance.AddStepInfo(info);
            }
        }

        /// <summary>
        /// Filters on the view type, so searches completing for other views do not mark this dialog
        /// as finished.
        /// </summary>
        void SearchManager_EndSearch(object sender, DisplayStateEventArgs e)
        {
            if (e.IView is AlarmViewContent)
            {
                WaitingForm.Instance.Completed = true;
                WaitingForm.Instance.Title = ResourceService.GetString("SearchAddIns.FileSearch.CompleteQuery");
            }
        }

        /// <summary>
        /// Adds a completed step for each finished alarm query item, matching the error steps added
        /// in SearchManager_ExceptionShow.
        /// </summary>
        void SearchManager_EndQuery(object sender, LoadEventArgs e)
        {
            if (e.Condition is AlarmConditions)
            {
                StepInfo info = new StepInfo(StepState.Complete, e.Item.Name, ResourceService.GetString("SearchAddIns.FileSearch.Complete"));
                WaitingForm.Instance.AddStepInfo(info);
            }
        }

        /// <summary>
        /// 创建工具条
        /// </summary>
        /// <param name="toolBarPath"></param>
        /// <returns>若成功，返回 ToolStrip ；否则返回null</returns>
		private ToolStrip CreatToolBar(string toolBarPath)
		{
			// The toolbar goes into Panel2 next to the alarm list. The returned strip is kept so
			// timer1_Tick can refresh it.
			ToolStrip strip = ToolbarService.CreateToolStrip(this, toolBarPath);
			splitContainer1.Panel2.Controls.Add(strip);
            return strip;
		}

        /// <summary>
        /// 创建鼠标右键菜单
        /// </summary>
        /// <param name="contextMenupath">xml配置文件中对应的节点。</param>
        private void CreateContextMenuStrip(string contextMenupath)
        {
            // A context menu is attached only if the add-in tree node exists and yields at least
            // one item; otherwise the list gets none.
            if (AddInTree.ExistsTreeNode(contextMenupath))
            {
                ContextMenuStrip strip = MenuService.CreateContextMenu(this, contextMenupath);
                if (strip != null && strip.Items.Count > 0)
                    alrmListControl.SetContextStrip(strip);
            }
        }

		private string ToolBarPath
		{
            get { return @"/Zxvnms/Workbench/AlarmSearch/List/ToolBars/Standard"; }
		}


		private string ContextPath
		{
            get { return @"/Zxvnms/Workbench/AlarmSearch/List/ContextMenu/Standard"; }
		}

		private void InitForm()
		{
			treeViewControl = new TreeViewControl();
			splitContainer1.Panel1.Controls.Add(treeViewControl);

			treeViewControl.Dock = DockStyle.Fill;

			alrmListControl = new AlarmList();
			splitContainer1.Panel2.Controls.Add(alrmListControl);
			alrmListControl.Dock = DockStyle.Fill;            

            treeViewControl.TreeView.AfterCheck += new TreeViewEventHandler(TreeView_AfterCheck);
		}

		/// <summary>
		/// Setting Checked on child nodes raises AfterCheck again, so the handler detaches itself
		/// while it cascades and reattaches at the end. The fault type combo box is reset, then
		/// filled with that type's fault types only when all checked devices share one type.
		/// </summary>
		private void TreeView_AfterCheck(object sender, TreeViewEventArgs e)
		{
			alrmListControl.GetListView().Items.Clear();
			treeViewControl.TreeView.AfterCheck -= new TreeViewEventHandler(TreeView_AfterCheck);
			alrmListControl.InitConbobox();

			CheckChild(e.Node, e.Node.Checked);

			if (treeViewControl.IsSameType && treeViewControl.BelongType != null)
			{
				alrmListControl.InitConbobox(Alarm.GetFaultTypes(treeViewControl.BelongType), treeViewControl.BelongType);
			}
			alrmListControl.SelectedDevices = treeViewControl.GetSelectDevices();
			
			treeViewControl.TreeView.AfterCheck += new TreeViewEventHandler(TreeView_AfterCheck);
		}

		/// <summary>
		/// Recursive depth-first walk that gives every descendant the parent's checked state.
		/// </summary>
		private void CheckChild(TreeNode Node, bool Checked)
		{
			foreach (TreeNode node in Node.Nodes)
			{
				node.Checked = Checked;
				CheckChild(node, Checked);
			}
		}

        public List<IConditions> AlarmConditionList
        {
            get { return m_AlarmConditionList; }
            set { m_AlarmConditionList = value; }
        }

        /// <summary>
        /// Appends one condition set per selected device for the range timeBegin–timeEnd, with
        /// times formatted as yyyy-MM-dd HH:mm:ss. Encoder child devices are keyed by encoder ID
        /// and port. All other devices get OtherDeviceAlarmConditions, keyed by device ID, with
        /// empty clear and confirm ranges. Nothing is cleared here, so repeated calls for several
        /// months add up.
        /// </summary>
        private void FillConditions(AlarmQuery alarmQuery, DateTime timeBegin, DateTime timeEnd)
        {
            foreach (Device device in treeViewControl.GetSelectDevices())
            {
                AlarmConditions conditions;
                //报警设备
                if (device is EncoderChildrenDevice)
                {
                    conditions = new AlarmConditions();
                    conditions.clear();
                    conditions.Add("encoder_deviceid", (device as EncoderChildrenDevice).EncoderDevice.ID);
                    conditions.Add("di_port", (device as EncoderChildrenDevice).Port.ToString());

                    conditions.Add("alarm_time", timeBegin.ToString("yyyy-MM-dd HH:mm:ss"));
                    conditions.Add("alarmend_time", timeEnd.ToString("yyyy-MM-dd HH:mm:ss"));

                    conditions.Add("affirm_state", "-1");
                    // Devices that are also DIDevice get a fixed alarm_flag of "1"; other encoder
                    // children use the selected alarm type ID.
                    if (device is DIDevice)
                    {
                        conditions.Add("alarm_flag", "1");
                    }
                    else
                    {
                        conditions.Add("alarm_flag", alarmQuery.AlarmType.ID);
                    }
                    conditions.Owner = device;

                    this.m_AlarmConditionList.Add(conditions);
                }
                else
                {
                    //其他设备
                    OtherDeviceAlarmConditions ocondition = new OtherDeviceAlarmConditions();
                    ocondition.clear();
                    ocondition.Add("device_id", device.ID);
                    ocondition.Add("occur_time", timeBegin.ToString("yyyy-MM-dd HH:mm:ss"));
                    ocondition.Add("occurend_time", timeEnd.ToString("yyyy-MM-dd HH:mm:ss"));

                    ocondition.Add("exception_level", "0");
                    ocondition.Add("exception_state", "-1");
                    ocondition.Add("affirm_state", "-1");

                    ocondition.Add("clear_time", "");
                    ocondition.Add("clearend_time", "");
                    
                    ocondition.Add("confirm_time", "");
                    ocondition.Add("confirmend_time", "");

                    ocondition.Add("confirm_user", "");
                    // An encoder device combined with alarm type ID "-1" sends exception_type "0";
                    // every other case passes the type ID through.
                    if((device is EncoderDevice) && alarmQuery.AlarmType.ID == "-1")
                    {
                    	ocondition.Add("exception_type", "0"); 
                    }
                    else
                    {
                    	ocondition.Add("exception_type", alarmQuery.AlarmType.ID);
                    }
                    ocondition.Owner = device;

                    this.m_AlarmConditionList.Add(ocondition);
                }
            }
        }


        /// <summary>
        /// 构造查询条件
        /// </summary>
        private void InitAlarmCondition()
        {
            AlarmQuery detail = alrmListControl.Detail;
            // A span within one calendar month produces a single range per device.
            if (detail.BeginTime.Year == detail.EndTime.Year && detail.BeginTime.Month == detail.EndTime.Month)
            {
                FillConditions(detail, detail.BeginTime, detail.EndTime);
            }
            else
            {
                #region 如果开始时间和结束时间不是同一个月
                // Months are numbered as Year*12+Month, so gape is the number of month boundaries
                // crossed. Example: begin in November of year Y and end in February of Y+1 gives
                // 12Y+11 and 12Y+14, so gape is 3. i=0 covers the begin time to the end of
                // November, i=1 and 2 cover December and January in full, and i=3 covers February
                // 1 to the end time.
                int FirstMonth = detail.BeginTime.Year * 12 + detail.BeginTime.Month;
                int EndMonth = detail.EndTime.Year * 12 + detail.EndTime.Month;
                int gape = EndMonth - FirstMonth;
                for (int i = 0; i <= gape; i++)
                {
                    //开始时间所在月
					if(i==0)
					{
                    // The first month runs from the exact begin time to 23:59:59 on its last day.
                    DateTime timeDes = detail.BeginTime;
                    int Day = DateTime.DaysInMonth(timeDes.Year, timeDes.Month);
                    DateTime timeEd = new DateTime(timeDes.Year, timeDes.Month,  Day, 23, 59, 59, 0);
                    FillConditions(detail, timeDes, timeEd);
					}
                    //开始时间和结束时间中间的月
                    if (i != 0 && i < gape)
                    {
                        // Only the year and month of this date are used, so AddMonths clamping the
                        // day, as from a 31st, has no effect.
                        DateTime tempMonth = detail.BeginTime.AddMonths(i);
                        int Day = DateTime.DaysInMonth(tempMonth.Year, tempMonth.Month);
                        DateTime timeDes = new DateTime(tempMonth.Year, tempMonth.Month, 1, 0, 0, 0, 0);
                        DateTime timeEd = new DateTime(tempMonth.Year, tempMonth.Month, Day, 23, 59, 59, 0);
                        FillConditions(detail, timeDes, timeEd);
                    }
                    //结束时间所在月
                    if (i == gape)
                    {
                        // The last month starts at midnight on its first day and ends at the exact
                        // end time.
                        DateTime TimeEd = new DateTime(detail.EndTime.Year, detail.EndTime.Month, 1, 0, 0, 0, 0);
                        FillConditions(detail, TimeEd, detail.EndTime);
                    }
                }
                #endregion
            }
        }

		/// <summary>
		/// Nothing is shown when the list is empty. ShowDialog blocks until the waiting form
		/// closes, so the Cancelled and Shown handlers are attached only for this one search.
		/// Instance_Shown reads AlarmConditionList rather than this parameter.
		/// </summary>
		public void Search(List<IConditions> alarmConditionList)
		{
            alrmListControl.GetListView().Items.Clear();
            if (alarmConditionList.Count > 0)
            {
                WaitingForm.Instance.Completed = false;
                WaitingForm.Instance.Cancelled += Instance_Cancelled;
                WaitingForm.Instance.Title = ResourceService.GetString("SearchAddIns.FileSearch.BeginQuery");
                WaitingForm.Instance.Shown += Instance_Shown;
                WaitingForm.Instance.ShowDialog(WorkbenchSingleton.MainForm);
                WaitingForm.Instance.Cancelled -= Instance_Cancelled;
                WaitingForm.Instance.Shown -= Instance_Shown;
            }
		}

        /// <summary>
        /// The search starts only once the dialog is visible, so progress events arrive at a form
        /// that is already shown. A new SearchManager is created for every search.
        /// </summary>
        private void Instance_Shown(object sender, EventArgs e)
        {
            SearchManager manager = new SearchManager();
            manager.Async_Search(this.AlarmConditionList, Avc);
        }

        /// <summary>
        /// Tells the view to stop the search and re-enables the list's button so the user can
        /// search again.
        /// </summary>
        private void Instance_Cancelled(object sender, EventArgs e)
        {
            Avc.OnCancelSearch(e);
            alrmListControl.button1.Enabled = true;
        }
        internal void ShowPerperty()
        {
            alrmListControl.ShowProperty();
        }
             
        internal AlarmDetail GetAlarmAssociateDetail()
        {
            return alrmListControl.GetControlDetail();
        }

        /// <summary>
        /// Re-evaluates the toolbar items' state, then redraws the strip.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            ToolbarService.UpdateToolbar(toolStrip);
            toolStrip.Refresh();
        }


        /// <summary>
        /// 对实时告警进行外部调用
        /// </summary>
        /// <param name="si"></param>
        /// <param name="dt"></param>
        public void SetOutInterfer(TORTAVIA.NetView.Module.Entity.SubItem si, DateTime dt)
        {
            // Switches to the list view before selecting the tree node for the given item and
            // setting the list's time.
            this.IsReportViewer = false;
            this.treeViewControl.SetTreeNodeByTag(si);
            alrmListControl.SetTime(dt);
        }
    }
}
