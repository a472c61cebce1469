/*
 * Holds a process-wide flag for the workbench move effect; it is read from the property service on
 * first use, and setting it changes only memory.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 工作台效果设置：是否显示移动效果，初值取自全局设置 "ShowWorkBenchMove"。
    /// </summary>
    public static class WorkBenchEffectService
    {
        private static bool s_ShowMoveEffect = PropertyService.Get<bool>("ShowWorkBenchMove", false);

        public static bool ShowMoveEffect
        {
            get { return s_ShowMoveEffect; }
            set { s_ShowMoveEffect = value; }
        }
    }
}
