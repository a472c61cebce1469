/*
 * Menu and toolbar commands, and the conditions that enable them, for the patrol group tree and
 * the patrol group list. A command's Owner, or a condition's caller, is one of those two controls.
 * The helper turns it into the selected group and the shared PatrolManager. Commands that need a
 * dialog or a change to the view call into the control itself, and commands that change the set of
 * groups then save every group through the manager.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace PatrolConfig
{
    /// <summary>
    /// 轮巡组树（TreeViewControl）和轮巡组列表（ListViewPatrolGroupControl）的菜单和工具栏共用的取值：
    /// 命令的 Owner、条件的 caller 是这两个控件之一。
    /// </summary>
    internal static class PatrolExplorerHelper
    {
        /// <summary>
        /// Returns null when the owner is neither control, when nothing is selected, or when the
        /// selected group is marked Delete.
        /// </summary>
        public static PatrolGroup SelectedGroup(object owner)
        {
            PatrolGroup group = null;
            if (owner is TreeViewControl)
            {
                group = (owner as TreeViewControl).SelectedPatrolGroup;
            }
            else if (owner is ListViewPatrolGroupControl)
            {
                group = (owner as ListViewPatrolGroupControl).SelectedPatrolGroup;
            }
            // 已标记删除的组不再算选中
            return group != null && group.State != State.Delete ? group : null;
        }

        /// <summary>
        /// Returns null for any other owner type, and callers check for that before using it.
        /// </summary>
        public static PatrolManager Manager(object owner)
        {
            if (owner is TreeViewControl)
            {
                return (owner as TreeViewControl).PatrolManagerHelper;
            }
            if (owner is ListViewPatrolGroupControl)
            {
                return (owner as ListViewPatrolGroupControl).PatrolManagerHelper;
            }
            return null;
        }
    }

    /// <summary>
    /// 添加轮巡组，确定后写入配置文件
    /// </summary>
    public class AddPatrolGroupCommand : CatchedExceptionCommand
    {
        /// <summary>
        /// Saves only when the control's add form returns a group. Otherwise nothing is written.
        /// </summary>
        protected override void InternalRun()
        {
            PatrolGroup group = null;
            if (Owner is TreeViewControl)
            {
                group = (Owner as TreeViewControl).ShowAddPatrolForm();
            }
            else if (Owner is ListViewPatrolGroupControl)
            {
                group = (Owner as ListViewPatrolGroupControl).ShowAddPatrolForm();
            }
            if (group != null)
            {
                // Writes every group, not only the new one.
                PatrolExplorerHelper.Manager(Owner).SaveAllPatrol();
            }
        }
    }

    /// <summary>
    /// 修改选中轮巡组的属性（两个控件在确定后各自保存）
    /// </summary>
    public class EditPatrolGroupCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // The group may be null when no valid group is selected. It is passed to the control
            // unchanged.
            PatrolGroup group = PatrolExplorerHelper.SelectedGroup(Owner);
            if (Owner is TreeViewControl)
            {
                (Owner as TreeViewControl).ShowPatrolPropertyForm(group);
            }
            else if (Owner is ListViewPatrolGroupControl)
            {
                (Owner as ListViewPatrolGroupControl).ShowPatrolPropertyForm(group);
            }
        }
    }

    /// <summary>
    /// 删除选中的轮巡组：确认后停止它的轮巡，并从配置文件中删除
    /// </summary>
    public class RemovePatrolGroupCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolGroup group = PatrolExplorerHelper.SelectedGroup(Owner);
            PatrolManager manager = PatrolExplorerHelper.Manager(Owner);
            // Both the selection and the manager are required, so the command does nothing from
            // any other owner.
            if (group == null || manager == null)
            {
                return;
            }
            // A non-null manager means the owner is one of the two controls, so in the else branch
            // the owner is the list view.
            if (Owner is TreeViewControl)
            {
                (Owner as TreeViewControl).RemoveSelectedPatrol(group);
            }
            else
            {
                (Owner as ListViewPatrolGroupControl).RemoveSelectedItems();
            }
            // Every group now marked Delete that is still patrolling is stopped before the save.
            // This covers all the groups the list view removed at once, not only the selected one.
            foreach (PatrolGroup removed in manager.Patrolors.Keys)
            {
                if (removed.State == State.Delete && removed.IsPatroling)
                {
                    manager.Stoppatrol(removed);
                }
            }
            // Saves after the stops, so the file matches the groups that remain.
            manager.SaveAllPatrol();
        }
    }

    /// <summary>
    /// 开始选中轮巡组的轮巡
    /// </summary>
    public class StartPatrolGroupCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // The group may be null, and the control handles that case.
            PatrolGroup group = PatrolExplorerHelper.SelectedGroup(Owner);
            if (Owner is TreeViewControl)
            {
                (Owner as TreeViewControl).StartPatrol(group);
            }
            else if (Owner is ListViewPatrolGroupControl)
            {
                (Owner as ListViewPatrolGroupControl).StartPatrol(group);
            }
        }
    }

    /// <summary>
    /// 停止选中轮巡组的轮巡
    /// </summary>
    public class StopPatrolGroupCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolGroup group = PatrolExplorerHelper.SelectedGroup(Owner);
            if (Owner is TreeViewControl)
            {
                (Owner as TreeViewControl).StopPatrol(group);
            }
            else if (Owner is ListViewPatrolGroupControl)
            {
                (Owner as ListViewPatrolGroupControl).StopPatrol(group);
            }
        }
    }

    /// <summary>
    /// 开始所有轮巡组的轮巡
    /// </summary>
    public class StartAllPatrolCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Starts every group the manager holds, with no need for a selection.
            PatrolManager manager = PatrolExplorerHelper.Manager(Owner);
            if (manager != null)
            {
                manager.StartAllPatrol();
            }
        }
    }

    /// <summary>
    /// 停止所有正在轮巡的轮巡组
    /// </summary>
    public class StopAllPatrolCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            PatrolManager manager = PatrolExplorerHelper.Manager(Owner);
            // A missing manager makes the command do nothing.
            if (manager != null)
            {
                manager.StopAllPatrol();
            }
        }
    }

    /// <summary>
    /// 选中了一个轮巡组。属性 patroling="True"/"False" 时还要求该组正在/不在轮巡。
    /// </summary>
    public class PatrolGroupSelectedCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            PatrolGroup group = PatrolExplorerHelper.SelectedGroup(caller);
            if (group == null)
            {
                return false;
            }
            // With no property there is no patrol constraint. bool.Parse accepts "True" or "False"
            // in any case and throws on other text. For example, patroling="False" with a
            // patrolling group gives false.
            string patroling = condition.Properties.Get("patroling", "");
            return patroling.Length == 0 || group.IsPatroling == bool.Parse(patroling);
        }
    }

    /// <summary>
    /// 有轮巡组。属性 patroling="True" 时要求至少一个组正在轮巡。
    /// </summary>
    public class HasPatrolGroupCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            PatrolManager manager = PatrolExplorerHelper.Manager(caller);
            if (manager == null)
            {
                return false;
            }
            // A missing property defaults to false, so any group is enough. With no groups the
            // result is always false.
            bool patroling = condition.Properties.Get("patroling", false);
            foreach (PatrolGroup group in manager.PatrolGroups)
            {
                if (!patroling || group.IsPatroling)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
