/*
 * Command classes for the video wall patrol menus and toolbar, each overriding InternalRun from
 * CatchedExceptionCommand. Apart from ShowVideoWallPatrolCommand, every class holds no state and
 * forwards to one method on the shared PatrolManager.Instance, so which folder, queue or camera is
 * acted on is decided inside PatrolManager, not passed from here. ShowVideoWallPatrolCommand keeps
 * the workbench to a single VideoWallPatrolViewContent: it brings an open one to the front, or
 * opens a new one only when none exists.
 */
using System.Windows.Forms;

using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module;
using ICSharpCode.SharpDevelop.Gui;

namespace VideoWallPatrol
{
    /// <summary>
    /// 显示电视墙轮询窗口的命令
    /// </summary>
    public class ShowVideoWallPatrolCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Scans every open view content and stops at the first VideoWallPatrolViewContent, so
            // repeated runs reuse the open patrol window instead of stacking more of them.
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (content is VideoWallPatrolViewContent)
                {
                    ((IBaseViewContent)content).WorkbenchWindow.SelectWindow();
                    // Returning here skips the ShowView below, so an already open window is only
                    // activated.
                    return;
                }
            }
            // Reached only when the loop found no patrol window, so a new instance is created and
            // shown.
            WorkbenchSingleton.Workbench.ShowView(new VideoWallPatrolViewContent());
        }
    }
    /// <summary>
    /// 添加轮询目录
    /// </summary>
    public class AddFolderCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Passes no arguments; PatrolManager itself determines where the new folder goes.
            PatrolManager.Instance.AddFolder();
        }
    }
    /// <summary>
    /// 删除轮询目录
    /// </summary>
    public class DelFolderCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // The folder to delete is determined by PatrolManager, not by this command.
            PatrolManager.Instance.DelFolder();
        }
    }
    /// <summary>
    /// 删除轮询目录项
    /// </summary>
    public class DelQueueCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolManager.Instance.DelQueue();
        }
    }
    /// <summary>
    /// 编辑轮询目录
    /// </summary>
    public class EditQueueCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolManager.Instance.EditQueue();
        }
    }
    /// <summary>
    /// 添加轮询目录项
    /// </summary>
    public class AddQueueCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
             // Adding a queue item is done entirely by PatrolManager.AddPatrolQueue.
             PatrolManager.Instance.AddPatrolQueue();
        }
    }
    /// <summary>
    /// 播放队列
    /// </summary>
    public class PlayQueueCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Acts on a single queue; the whole-queue counterparts are PlayAllQueueCommand,
            // PauseAllQueueCommand and StopAllQueueCommand.
            PatrolManager.Instance.PlayQueue();
        }
    }
    /// <summary>
    /// 暂停队列
    /// </summary>
    public class PausePlayQueueCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolManager.Instance.PausePlayQueue();
        }
    }
    /// <summary>
    /// 停止队列
    /// </summary>
    public class StopPlayQueueCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolManager.Instance.StopPlayQueue();
        }
    }
    /// <summary>
    /// 编辑摄像头列表
    /// </summary>
    public class EditCameraArrCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolManager.Instance.EditCamera();
        }
    }
    /// <summary>
    /// 删除摄像头列表
    /// </summary>
    public class DelCameraArrCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolManager.Instance.DeleteCamera();
        }
    }
    /// <summary>
    /// 设置摄像头显示间隔时间
    /// </summary>
    public class SetIntervalTimeCommand :CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Both the interval value and the items it applies to are handled by
            // PatrolManager.SetInterval.
            PatrolManager.Instance.SetInterval();
        }
    }
    /// <summary>
    /// 播放全部队列
    /// </summary>
    public class PlayAllQueueCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Same forwarding pattern as PlayQueueCommand, but calls PlayAllQueue.
            PatrolManager.Instance.PlayAllQueue();
        }
    }
    /// <summary>
    /// 暂停全部队列
    /// </summary>
    public class PauseAllQueueCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolManager.Instance.PauseAllQueue();
        }
    }
    /// <summary>
    /// 停止全部队列
    /// </summary>
    public class StopAllQueueCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolManager.Instance.StopAllQueue();
        }
    }
    /// <summary>
    /// 重命名
    /// </summary>
    public class ReNameCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Renaming goes through PatrolManager rather than the tree's in-place label edit.
            PatrolManager.Instance.ReName();
        }
    }
}
