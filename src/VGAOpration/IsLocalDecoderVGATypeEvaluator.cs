/*
 * Condition evaluator for the graph view. It finds the GraphControl from the caller or from the
 * caller's parent control. It is true only when the shape under the pointer is a ScreenShape whose
 * decoder device has the VGA on-wall type.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using GraphLib.UI;
using System.Windows.Forms;
using VideoWallPlay;

namespace VGAOpration
{
    class IsLocalDecoderVGATypeEvaluator : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            GraphControl gc = caller as GraphControl;
            if (gc == null)
            {
                Control c = caller as Control;
                gc = c.Parent as GraphControl;
            }
            if (gc != null)
            {
                ScreenShape shape = gc.HitShape as ScreenShape;
                if (shape != null)
                {
                    // Any exception while following the chain from the shape to its device yields
                    // false.
                    try
                    {
                        return shape.DecodeChannel.OutputChannel.DecoderDevice.OnWallType == TORTAVIA.NetView.Module.Entity.OnWallType.VGA;
                    }
                    catch (Exception ex)
                    {
                        return false;
                    }
                }
            }
            // Reached when no GraphControl was found or the hit shape is not a ScreenShape.
            return false;
        }
        #endregion

    }
}
