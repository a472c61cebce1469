/*
 * Hosts the recorded-file search control as a workbench view and feeds it query results. The
 * control gets a back reference to this view. Each ShowResult call appends one condition's result
 * table to the shared list, tagged with the condition's owner as the camera.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using SearchAddIns.Core;
using TORTAVIA.NetView.AddIn;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 录像查询视图（查询、回放和下载录像文件），Instance 为最近建立的一个
    /// </summary>
    [LogoutClosed]
    public class FileSearchViewContent : SearchViewContent<FileSearchViewContent>
    {
        public FileSearchControl fileSearchControl;

        public FileSearchViewContent()
        {
            fileSearchControl = new FileSearchControl();
            fileSearchControl.View = this;
            TitleName = "录像查询";
        }

        public override Control Control
        {
            get { return fileSearchControl; }
        }

        public override void ShowResult(IConditions condition, DataSet result)
        {
            // The table is looked up by name, which yields null when the reply lacks it; in that
            // case nothing is added.
            DataTable table = result.Tables[FileConditions.ResultTable];
            if (table != null)
            {
                fileSearchControl.fileSearchListView.AddFiles(table, condition.Owner as TORTAVIA.NetView.Module.Entity.CameraDevice);
            }
        }
    }
}
