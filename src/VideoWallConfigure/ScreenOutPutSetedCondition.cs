/*
 * True when a hit screen exists on the shared configure control's wall and that screen already has
 * an output channel. The first test guards the second dereference.
 */
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallConfigure
{
    class ScreenOutPutSetedCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            return VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen != null
                && VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.Screen.OutputChannel != null;
        }
    }
}
