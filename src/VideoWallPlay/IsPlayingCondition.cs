/*
 * Condition evaluator reporting whether the decoder behind the hit screen of the selected video
 * wall is in the Playing state.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPlay
{
    class IsPlayingCondition : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            // The needcamera attribute only matters when the chain to the decoder is incomplete:
            // "1" makes that case pass, any other value makes it fail.
            bool needcamera = condition["needcamera"] == "1";

            // Each link from wall to decoder is checked in order, so the final read below never
            // meets a null.
            if ((VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract == null)
                || (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen == null) 
                || (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.DecodeChannel == null)
               || (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.DecodeChannel.VideoDecode == null)
                )
                return needcamera;
            return VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.DecodeChannel.VideoDecode.State ==DecodeState.Playing;
        }

        #endregion
    }
}
