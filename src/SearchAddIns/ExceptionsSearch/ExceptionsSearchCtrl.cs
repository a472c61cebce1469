/*
 * Hosts the exception search screen: a device tree on the left, a toolbar above a
 * search-conditions panel, and a result list. Clicking search builds one condition set per checked
 * device and starts an asynchronous search through SearchManager while a modal WaitingForm shows
 * progress. The static SearchManager events feed step results and completion into that form, and
 * re-checking tree nodes filters the rows already shown. Handlers on static events are attached in
 * the constructor and removed in Dispose, so they stay live until the control is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using SearchAddIns.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.ExceptionsSearch
{
	public class ExceptionsSearchCtrl : UserControl
	{
		#region 控件

		private ToolStrip ToolSp;
		private List<IConditions> expConditionsList = null;
		private ExceptionsSearchViewContent expSearchViewContent = null;
		/// <summary>
		/// Lazily falls back to the shared ExceptionsSearchViewContent.Instance on first read
		/// unless a view content was assigned first; the search and its cancellation both go
		/// through it.
		/// </summary>
		internal ExceptionsSearchViewContent ExpSearchViewContent
		{
			get
			{
				if (expSearchViewContent == null)
				{
					expSearchViewContent = ExceptionsSearchViewContent.Instance;
				}
				return expSearchViewContent;
			}
			set
			{
				expSearchViewContent = value;
			}
		}
		private TreeViewControl tvDevice;
		private ExceptionsSearchConditionsCtrl expSearchConditionCtrl;
		private ExceptionSearchListView exceptionSearchListView;
		private System.ComponentModel.IContainer components;

		private SplitContainer spCSearchControl;
		private Panel panelListview;
		private SplitContainer spCListView;
		private System.Windows.Forms.Timer timer1;
		/// <summary>
		/// Replaced only when a search finds at least one checked device, so it keeps the last
		/// non-empty device selection.
		/// </summary>
		private List<string> searchDeviceIdList = new List<string>();
		#endregion

		#region 构造函数
		/// <summary>
		/// InitializeComponent must run first because InitialUI adds controls into the split
		/// containers it creates.
		/// </summary>
		public ExceptionsSearchCtrl()
		{
			InitializeComponent();
			InitialUI();
			SearchManager.EndQuery += SearchManager_EndQuery;
			SearchManager.EndSearch += SearchManager_EndSearch;
			SearchManager.ExceptionShow += SearchManager_ExceptionShow;
		}

		/// <summary>
		/// Reverses every subscription made in the constructor and InitialUI so the static
		/// SearchManager events no longer hold this control.
		/// </summary>
		void OnDispose()
		{
			SearchManager.EndQuery -= SearchManager_EndQuery;
			SearchManager.EndSearch -= SearchManager_EndSearch;
			SearchManager.ExceptionShow -= SearchManager_ExceptionShow;
			expSearchConditionCtrl.OnSearchButtonClick -= ExpSearchConditionCtrl_OnSearchButtonClick;
			tvDevice.TreeView.AfterCheck -= TreeView_AfterCheck;
			LoggingService.Debug("SearchAddIns.ExceptionSearch disposed");

		}

		#endregion

		#region 初始化界面
		/// <summary>
		/// The tree fills the left panel and the toolbar joins the right panel; conditions sit in
		/// the top pane of spCListView and results in the bottom pane.
		/// </summary>
		private void InitialUI()
		{
			tvDevice = new TreeViewControl();
			tvDevice.Dock = DockStyle.Fill;
			tvDevice.TreeView.AfterCheck += TreeView_AfterCheck;
			spCSearchControl.Panel1.Controls.Add(tvDevice);
			ToolSp = CreatToolBar();
			panelListview.Dock = DockStyle.Fill;
			spCListView.SplitterDistance = 95;
			spCListView.Resize += new EventHandler(spCListView_Resize);
			timer1.Start();
			expSearchConditionCtrl = new ExceptionsSearchConditionsCtrl();
			expSearchConditionCtrl.OnSearchButtonClick += this.ExpSearchConditionCtrl_OnSearchButtonClick;
			expSearchConditionCtrl.Dock = DockStyle.Fill;
			expSearchConditionCtrl.BackgroundImage = ResourceService.GetBitmap("ga_gjt_bg");
			this.BackgroundImageLayout = ImageLayout.Stretch;
			this.BackgroundImage = ResourceService.GetBitmap("ga_gjt_bg");
			expSearchConditionCtrl.BackgroundImageLayout = ImageLayout.Stretch;
			spCListView.Panel1.Controls.Add(expSearchConditionCtrl);
			exceptionSearchListView = new ExceptionSearchListView();
			exceptionSearchListView.Dock = DockStyle.Fill;
			spCListView.Panel2.Controls.Add(exceptionSearchListView);
		}

		/// <summary>
		/// A device whose ID is among the current results makes the list re-filter to the checked
		/// devices; any exception here, such as a node without a Device tag, is swallowed.
		/// </summary>
		void TreeView_AfterCheck(object sender, TreeViewEventArgs e)
		{
			CheckChild(e.Node, e.Node.Checked);
			try
			{
				Device device = e.Node.Tag as Device;
				string deviceId = device.ID;
				if (exceptionSearchListView.ResultIdList.IndexOf(deviceId) >= 0)
				{
					string filterExpression = GetFilterExpression();
					exceptionSearchListView.UpdateListViewBySql(filterExpression);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Pushes the parent's checked state down through every descendant.
		/// </summary>
		private void CheckChild(TreeNode Node, Boolean Checked)
		{
			foreach (TreeNode childNode in Node.Nodes)
			{
				childNode.Checked = Checked;
				CheckChild(childNode, Checked);
			}
		}

		/// <summary>
		/// Stops when validation fails or no device is checked, then resets the report toggle to
		/// list mode before searching.
		/// </summary>
		private void ExpSearchConditionCtrl_OnSearchButtonClick(object sender, EventArgs e)
		{
			if (!expSearchConditionCtrl.Validation())
			{
				return;
			}
			expConditionsList = GetConditionsList();
			if (expConditionsList.Count == 0)
			{
				MessageService.ShowMessage(ResourceService.GetString("SearchAddIns.FileSearch.PleaseChooseDevice"));
				return;
			}

			try
			{
				exceptionSearchListView.ShowReport = false;

				// With fewer than two toolbar items this indexer throws, which the catch below
				// shows as a message.
				ToolStripItem TbMoreView = ToolSp.Items[1];

				if (TbMoreView != null)
				{
					TbMoreView.Text = ResourceService.GetString("SearchAddIns.ExceptionSearch.ShowReport");
					TbMoreView.ToolTipText = ResourceService.GetString("SearchAddIns.ExceptionSearch.ShowReport");
				}

				Search(expConditionsList);
			}
			catch (Exception ex)
			{
				MessageService.ShowMessage(ex.Message);
			}
		}

		/// <summary>
		/// Clears old results, then blocks in ShowDialog until the waiting form closes.
		/// </summary>
		private void Search(List<IConditions> expConditionsList)
		{
			exceptionSearchListView.lvResultShow.Items.Clear();
			exceptionSearchListView.ResetDatatable();
			WaitingForm.Instance.Completed = false;
			WaitingForm.Instance.Cancelled += Instance_Cancelled;
			WaitingForm.Instance.Title = ResourceService.GetString("SearchAddIns.FileSearch.BeginQuery");

			// The search starts from Shown, so it only begins once the dialog is visible.
			WaitingForm.Instance.Shown += Instance_Shown;
			WaitingForm.Instance.ShowDialog(WorkbenchSingleton.MainForm);
			// Detaching after the dialog returns keeps repeated searches from stacking handlers on
			// the shared WaitingForm.
			WaitingForm.Instance.Cancelled -= Instance_Cancelled;
			WaitingForm.Instance.Shown -= Instance_Shown;
		}

		private void Instance_Shown(object sender, EventArgs e)
		{
			SearchManager sm = new SearchManager();
			sm.Async_Search(expConditionsList, ExpSearchViewContent);

		}

		private void Instance_Cancelled(object sender, EventArgs e)
		{
			ExpSearchViewContent.OnCancelSearch(e);
		}

		/// <summary>
		/// Yields devices × conditions entries, for example 2 devices and 3 conditions give 6, each
		/// stamped with device_id and Owner; no checked devices gives an empty list.
		/// </summary>
		private List<IConditions> GetConditionsList()
		{
			List<IConditions> expConditionsList = new List<IConditions>();
			expConditionsList.Clear();
			List<string> deviceIdList = new List<string>();
			List<Device> device = tvDevice.GetSelectDevices();
			foreach (Device dv in device)
			{
				deviceIdList.Add(dv.ID);
				foreach (ExceptionConditions exceptionConditions in expSearchConditionCtrl.ExceptionsConditionsList)
				{
					exceptionConditions.Add("device_id", dv.ID);
					exceptionConditions.Owner = dv;
					expConditionsList.Add(exceptionConditions);
				}
			}
			if (deviceIdList.Count > 0)
			{
				searchDeviceIdList = deviceIdList;
			}
			return expConditionsList;

		}
		/// <summary>
		/// Lists only checked devices present in the results; for IDs A and O'B it returns
		/// device_id in ('A','O''B'), and an empty string when none match.
		/// </summary>
		private string GetFilterExpression()
		{
			List<Device> SelectList = tvDevice.GetSelectDevices();
			string Where = string.Empty;
			foreach (Device device in SelectList)
			{
				// 如果显示的列表中包含勾选的设备ID
				if (exceptionSearchListView.ResultIdList.IndexOf(device.ID) >= 0)
				{
					// Doubling single quotes keeps the ID a single quoted literal in the filter.
					string deviceId = device.ID == null ? null : device.ID.Replace("'", "''");
					if (Where == string.Empty)
					{
						Where = "'" + deviceId + "'";
					}
					else
					{
						Where = Where + ",'" + deviceId + "'";
					}
				}
			}
			if (Where != string.Empty)
			{
				Where = "device_id in (" + Where + ")";
			}
			return Where;

		}
		/// <summary>
		/// 表格布局改变
		/// </summary>
		private void spCListView_Resize(object sender, EventArgs e)
		{
			// Reapplying the distance on every resize keeps the conditions pane at a fixed height.
			spCListView.SplitterDistance = 95;
		}

		#endregion

		#region 创建工具条
		/// <summary>
		/// The toolbar is built from the add-in tree path and placed in the right panel of
		/// spCSearchControl.
		/// </summary>
		private ToolStrip CreatToolBar()
		{
			ToolStrip stripBar = ToolbarService.CreateToolStrip(this, "/Zxvnms/Workbench/ExceptionsSearch/List/ToolBars/Standard");
			spCSearchControl.Panel2.Controls.Add(stripBar);
			return stripBar;
		}

		#endregion

		#region 事件处理
		/// <summary>
		/// Records a failed query step, with the item name and error text, in the waiting form.
		/// </summary>
		private void SearchManager_ExceptionShow(object sender, ExceptionEventArgs e)
		{
			StepInfo info = new StepInfo(StepState.Error, e.Item.Name, e.ExceptionString);
			WaitingForm.Instance.AddStepInfo(info);
		}

		/// <summary>
		/// Marks the waiting form complete and swaps its title to the finished text.
		/// </summary>
		private void SearchManager_EndSearch(object sender, DisplayStateEventArgs e)
		{
			WaitingForm.Instance.Completed = true;
			WaitingForm.Instance.Title = ResourceService.GetString("SearchAddIns.FileSearch.CompleteQuery");
		}

		/// <summary>
		/// Records a successful step for each finished item.
		/// </summary>
		private void SearchManager_EndQuery(object sender, LoadEventArgs e)
		{
			StepInfo info = new StepInfo(StepState.Right, e.Item.Name, ResourceService.GetString("SearchAddIns.FileSearch.Complete"));
			WaitingForm.Instance.AddStepInfo(info);
		}

		public void UpdateDate(DataTable dt, object obj)
		{
			exceptionSearchListView.UpdateList(dt, obj);
		}
		#endregion

		#region 显示报表视图

		/// <summary>
		/// Toggles report mode; returns true only when switching to the report while the list has
		/// rows, and false when switching back.
		/// </summary>
		public bool ShowReportView()
		{
			bool hadShowReport = exceptionSearchListView.ShowReport;

			if (hadShowReport)
			{
				exceptionSearchListView.ShowReport = false;
			}
			else
			{
				exceptionSearchListView.ShowReport = true;
				exceptionSearchListView.ShowReportViewer();

				if (exceptionSearchListView.lvResultShow.Items.Count > 0)
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region 收起查询条件控件
		/// <summary>
		/// Toggles the tree panel and returns true when it is now visible.
		/// </summary>
		public bool ShowTreeView()
		{
			spCSearchControl.Panel1Collapsed = !spCSearchControl.Panel1Collapsed;
			return !spCSearchControl.Panel1Collapsed;
		}
		#endregion

		#region 刷新实现
		/// <summary>
		/// Runs on the timer started in InitialUI so toolbar command states follow the current
		/// view.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			ToolbarService.UpdateToolbar(ToolSp);
			ToolSp.Refresh();
		}
		#endregion

		#region Dispose method
		/// <summary>
		/// OnDispose runs whether or not disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			OnDispose();
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows 窗体设计器生成的代码

		/// <summary> 
		/// 初始化窗体的设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.spCSearchControl = new System.Windows.Forms.SplitContainer();
            this.panelListview = new System.Windows.Forms.Panel();
            this.spCListView = new System.Windows.Forms.SplitContainer();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.spCSearchControl.Panel2.SuspendLayout();
            this.spCSearchControl.SuspendLayout();
            this.panelListview.SuspendLayout();
            this.spCListView.SuspendLayout();
            this.SuspendLayout();
            // 
            // spCSearchControl
            // 
            this.spCSearchControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spCSearchControl.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spCSearchControl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spCSearchControl.Location = new System.Drawing.Point(0, 0);
            this.spCSearchControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.spCSearchControl.Name = "spCSearchControl";
            // 
            // spCSearchControl.Panel1
            // 
            this.spCSearchControl.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.spCSearchControl.Panel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // spCSearchControl.Panel2
            // 
            this.spCSearchControl.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.spCSearchControl.Panel2.Controls.Add(this.panelListview);
            this.spCSearchControl.Size = new System.Drawing.Size(875, 738);
            this.spCSearchControl.SplitterDistance = 250;
            this.spCSearchControl.SplitterWidth = 3;
            this.spCSearchControl.TabIndex = 0;
            // 
            // panelListview
            // 
            this.panelListview.BackColor = System.Drawing.SystemColors.Control;
            this.panelListview.Controls.Add(this.spCListView);
            this.panelListview.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelListview.Location = new System.Drawing.Point(98, 201);
            this.panelListview.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelListview.Name = "panelListview";
            this.panelListview.Size = new System.Drawing.Size(415, 376);
            this.panelListview.TabIndex = 0;
            // 
            // spCListView
            // 
            this.spCListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spCListView.IsSplitterFixed = true;
            this.spCListView.Location = new System.Drawing.Point(0, 0);
            this.spCListView.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.spCListView.Name = "spCListView";
            this.spCListView.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.spCListView.Panel1MinSize = 76;
            this.spCListView.Size = new System.Drawing.Size(415, 376);
            this.spCListView.SplitterDistance = 90;
            this.spCListView.SplitterWidth = 5;
            this.spCListView.TabIndex = 0;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ExceptionsSearchCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.spCSearchControl);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ExceptionsSearchCtrl";
            this.Size = new System.Drawing.Size(875, 738);
            this.spCSearchControl.Panel2.ResumeLayout(false);
            this.spCSearchControl.ResumeLayout(false);
            this.panelListview.ResumeLayout(false);
            this.spCListView.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		#endregion
	}
}
