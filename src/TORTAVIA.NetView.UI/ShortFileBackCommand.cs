/*
 * Starts short playback on the owning ViewPlay through SetPicInPIc(true, seconds). It is the
 * reverse of CancelShortFileBackCommand.
 */
using ICSharpCode.Core;
using System;

namespace TORTAVIA.NetView.UI
{
    internal class ShortFileBackCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            try
            {
                IViewPlay currentViewPlay = Owner as IViewPlay;
                ViewPlay viewplay = currentViewPlay as ViewPlay;
                if (viewplay != null)
                {
                    // The length comes from the ShortFileBackSeconds property, which defaults to
                    // 10 when unset.
                    int seconds = PropertyService.Get<int>("ShortFileBackSeconds", 10);
                    viewplay.SetPicInPIc(true, seconds);
                }
            }
            catch (Exception ex)
            {
                LoggingService.Debug(ex.ToString());
            }
        }
    }
}
