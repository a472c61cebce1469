/*
 * Condition evaluator that is true only when the caller is a ScreenWallUnit whose channel's
 * decoder device has the VGA on-wall type.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace VGAOpration
{
    class IsDecoderVGATypeEvaluator : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            ScreenWallUnit unit = caller as ScreenWallUnit;
            if (unit != null)
            {
                // Any exception while walking the channel-to-device chain gives false instead of
                // propagating.
                try
                {
                    return unit.DecodeChannel.OutputChannel.DecoderDevice.OnWallType == TORTAVIA.NetView.Module.Entity.OnWallType.VGA;
                }catch(Exception ex)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
        #endregion
    }
}
