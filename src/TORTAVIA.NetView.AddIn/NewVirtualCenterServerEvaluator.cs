/*
 * Gives the add-in condition for adding a virtual center server: it holds only in modify mode and
 * only while no VirtualCenterServer exists yet.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.AddIn
{
    public class NewVirtualCenterServerEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            // 当只有一个虚拟中心服务器之后，将禁止添加
            if (ModuleManager.Instance.Context.LoginState == LoginState.InModifyMode && ModuleManagerHelper.GetItems<VirtualCenterServer>().Count <= 0)
            {
                return true;
            }
            return false;
        }
    }
}
