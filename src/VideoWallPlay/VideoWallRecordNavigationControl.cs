/*
 * Lists today's recordings of the camera on the video wall's selected unit, and plays or stops
 * them on wall units instead of locally. Search reads VideoWallPlayControl.Instance.SelectedUnit,
 * queries the data proxy, fills Files and calls RefreshFileList, which also updates the add-in
 * toolbars. Selecting a list item updates the toolbars too, so their enabled states follow the
 * selection. PlayFile uses whichever unit is selected when it is called, while Stop finds the unit
 * through videoControl.FindUnit(file).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ICSharpCode.Core;
using SixteenVideo;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.UI;

namespace VideoWallPlay
{
    /// <summary>
    /// 电视墙的录像文件导航页：查到的录像文件在电视墙选中的单元上回放
    /// </summary>
    class VideoWallRecordNavigationControl : RecordNavigationControl
    {
        private const string ToolBarsPath = "/Zxvnms/Workbench/VideoWallPlay/Navigation/Record/ToolBars";
        private const string ContextMenuPath = "/Zxvnms/Workbench/VideoWallPlay/Navigation/Record/ContextMenu";
        private ToolStrip[] toolbars;

        /// <summary>
        /// 工具栏和文件列表的右键菜单，Owner 都是本控件
        /// </summary>
        public VideoWallRecordNavigationControl()
        {
            // Toolbars and the context menu are optional: if the add-in tree has no node at the
            // path, nothing is built and toolbars stays null, which UpdateToolBars checks.
            if (AddInTree.ExistsTreeNode(ToolBarsPath))
            {
                toolbars = ToolbarService.CreateToolbars(this, ToolBarsPath);
                foreach (ToolStrip t in toolbars)
                {
                    t.Dock = DockStyle.Top;
                    this.Controls.Add(t);
                }
            }
            if (AddInTree.ExistsTreeNode(ContextMenuPath))
            {
                this.ListView.ContextMenuStrip = MenuService.CreateContextMenu(this, ContextMenuPath);
            }
            this.ListView.SelectedIndexChanged += delegate { UpdateToolBars(); };
        }

        private void UpdateToolBars()
        {
            if (toolbars != null)
            {
                foreach (ToolStrip t in toolbars)
                {
                    ToolbarService.UpdateToolbar(t);
                }
            }
        }

        public override void RefreshFileList()
        {
            base.RefreshFileList();
            UpdateToolBars();
        }

        /// <summary>
        /// 查询电视墙选中的单元正在播放的摄像机当天的录像，填入文件列表
        /// </summary>
        public override void Search()
        {
            ScreenWallUnit unit = VideoWallPlayControl.Instance.SelectedUnit;
            // The list is cleared even when no unit or camera is selected, so that search ends
            // with an empty list.
            Files.Clear();
            if (unit != null && unit.Camera != null)
            {
                SearchAddIns.FileSearch.FileConditions conditions = new SearchAddIns.FileSearch.FileConditions();
                conditions.Add("camera_id", unit.Camera.ID);
                // The window runs from today's midnight to 23:59:59; the end format takes only the
                // date from Today and writes the time as literal text.
                conditions.Add("begin_time", DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss"));
                conditions.Add("end_time", DateTime.Today.ToString("yyyy-MM-dd 23:59:59"));
                conditions.Add("record_type", "0");
                conditions.Add("store_position", "0");
                // Indexing Tables by a name that is not in the result set gives null, and the
                // check below handles that case.
                DataTable table = DataService.Proxy.ProcessToDataSet(conditions.Protocol).Tables[SearchAddIns.FileSearch.FileConditions.ResultTable];
                if (table != null)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        int size;
                        // A file_size that does not parse leaves size at 0 instead of dropping the
                        // row.
                        int.TryParse(row["file_size"].ToString(), out size);
                        // store_position 2 前端，否则中心存储服务器
                        Files.Add(new VideoFile(unit.Camera, row["file_name"].ToString(), row["begin_time"].ToString(),
                            row["store_position"].ToString() == "2" ? FileStorePostion.OtherPosition : FileStorePostion.OnStoreServer, size, ""));
                    }
                }
            }
            RefreshFileList();
        }

        /// <summary>
        /// 在电视墙选中的单元上回放文件
        /// </summary>
        public override void PlayFile(IIDName file)
        {
            ScreenWallUnit unit = VideoWallPlayControl.Instance.SelectedUnit;
            // Nothing happens when no unit is selected, when the unit has no Player, or when the
            // item is not a VideoFile.
            if (unit != null && unit.Player != null && file is VideoFile)
            {
                unit.Player.PlayFile(file as VideoFile);
            }
        }

        /// <summary>
        /// 停止当前电视墙上正在回放该文件的单元
        /// </summary>
        public override void Stop(IIDName file)
        {
            // The unit is matched by file rather than by selection, so the right unit stops even
            // if the selection has changed since playback began.
            ScreenWallUnit unit = VideoWallPlayControl.Instance.videoControl.FindUnit(file);
            if (unit != null && unit.Player != null)
            {
                unit.Player.Stop();
            }
        }
    }
}
