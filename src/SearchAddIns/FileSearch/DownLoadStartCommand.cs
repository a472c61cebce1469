/*
 * Condition evaluators and menu commands for the download list control. The evaluators read the
 * selection of the caller's ListView, whose item tags are DownloadState objects, to decide whether
 * the start, stop, item-dependent and downloaded-only menu entries apply. The condition argument
 * is never read, so only the selection decides. Each command casts its Owner to DownLoadNewControl
 * and forwards to one of that control's methods, so the real work and its rules live there.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;

namespace SearchAddIns.FileSearch
{
    public class StartConditionEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            // The caller must be a DownLoadNewControl and every item tag a DownloadState;
            // otherwise a cast gives null and the member access throws.
            ListView lf = (caller as DownLoadNewControl).ListView;
            if (lf.SelectedItems.Count > 0)
            {
                // Only the first selected item is checked, so with a mixed selection the result
                // depends on which item comes first.
                if ((lf.SelectedItems[0].Tag as DownloadState).DownLoadingState == DownLoadingState.Stop)
                {
                    return true;
                }
            }
            return false;
        }
    }


    public class StopConditionEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            ListView lf = (caller as DownLoadNewControl).ListView;
            if (lf.SelectedItems.Count > 0)
            {
                // Stopping is offered for every state except Stop and Downloaded, and as with
                // start only the first selected item counts.
                if ((lf.SelectedItems[0].Tag as DownloadState).DownLoadingState != DownLoadingState.Stop
                    && (lf.SelectedItems[0].Tag as DownloadState).DownLoadingState != DownLoadingState.Downloaded)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class HasItemConditionEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            ListView lf = (caller as DownLoadNewControl).ListView;
            if (lf.SelectedItems.Count > 0)
            {
                return true;
            }
            return false;
        }
    }

    public class DownloadedConditionEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            ListView lf = (caller as DownLoadNewControl).ListView;
            if (lf.SelectedItems.Count > 0)
            {
                // Unlike start and stop, this checks every selected item, so a single item that is
                // not yet Downloaded makes the result false.
                foreach (ListViewItem lvi in lf.SelectedItems)
                {
                    if ((lvi.Tag as DownloadState).DownLoadingState != DownLoadingState.Downloaded)
                    {
                        return false;
                    }
                }
                return true;
            }
            // An empty selection returns false here. Without this branch the empty loop above
            // would have returned true.
            return false;
        }
    }

    /// <summary>
    /// 下载设置
    /// </summary>
    public class DownloadConfigureCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // The configuration dialog opens modally and its DialogResult is ignored.
            DownloadConfigure dc = new DownloadConfigure();
            dc.ShowDialog();
        }
    }

    /// <summary>
    /// 继续下载
    /// </summary>
    public class DownloadStartCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // Owner is set by the menu host and must be the DownLoadNewControl; a different owner
            // leaves dlc null and the call throws.
            DownLoadNewControl dlc = this.Owner as DownLoadNewControl;
            dlc.Start();
        }
    }

    /// <summary>
    /// 暂停下载
    /// </summary>
    public class DownloadStopCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl dlc = this.Owner as DownLoadNewControl;
            dlc.Stop();
        }
    }

    /// <summary>
    /// 继续全部下载
    /// </summary>
    public class DownloadStartAllCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl dlc = this.Owner as DownLoadNewControl;
            dlc.StartAll();
        }
    }

    /// <summary>
    /// 暂停全部下载
    /// </summary>
    public class DownloadStopAllCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl dlc = this.Owner as DownLoadNewControl;
            dlc.StopAll();
        }
    }

    /// <summary>
    /// 删除下载
    /// </summary>
    public class DeleteCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl dlc = this.Owner as DownLoadNewControl;
            dlc.Delete();
        }
    }


    /// <summary>
    /// 播放下载的文件
    /// </summary>
    public class DownloadPlayFileCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl dlc = this.Owner as DownLoadNewControl;
            dlc.PlayFile();
        }
    }

    /// <summary>
    /// 转换下载的文件
    /// </summary>
    public class DownloadTransAviCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl dlc = this.Owner as DownLoadNewControl;
            dlc.TransAvi();
        }
    }

    /// <summary>
    /// 打开文件目录
    /// </summary>
    public class DownloadOpenDirectoryCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl dlc = this.Owner as DownLoadNewControl;
            dlc.OpenDirectory();
        }
    }

    /// <summary>
    /// 合并文件
    /// </summary>
    public class DownloadMergeFileCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl dlc = this.Owner as DownLoadNewControl;
            dlc.MergeFile();
        }
    }
}
