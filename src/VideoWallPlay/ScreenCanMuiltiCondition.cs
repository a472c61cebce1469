/*
 * Condition evaluator deciding whether the hit screen may be split into several sub-screens: it
 * needs an output channel, no child screens yet, and enough decode channels.
 */
using System;
using ICSharpCode.Core;

namespace VideoWallPlay
{
    class ScreenCanMuiltiCondition : IConditionEvaluator 
    {





        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
                        // Without a selected wall, hit screen or output channel the screen cannot
                        // be split, so the condition fails.
                        if ((VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract == null)
                || (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen == null) 
                || (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.Screen.OutputChannel == null))
                return false;
            // ScreenCount is the requested split size; for 4, an output channel with 4 or more
            // decode channels passes.
            int count = Convert.ToInt32( condition["ScreenCount"]);
            return ((VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.ChildScreens.Count<1))
                &&((VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.Screen.OutputChannel.DecodeChannels.Count >= count));
        }

        #endregion
    }
}
