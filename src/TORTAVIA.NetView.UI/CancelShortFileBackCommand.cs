/*
 * Turns off the short playback on the owning ViewPlay by calling SetPicInPIc(false, seconds), with
 * seconds read from the ShortFileBackSeconds property.
 */
using ICSharpCode.Core;
using System;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 取消短时间回放
    /// </summary>
    internal class CancelShortFileBackCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            try
            {
                IViewPlay currentViewPlay = Owner as IViewPlay;
                ViewPlay viewplay = currentViewPlay as ViewPlay;
                if (viewplay != null)
                {
                    // Defaults to 10 when unset; ShortFileBackCommand reads the same key.
                    int seconds = PropertyService.Get<int>("ShortFileBackSeconds", 10);
                    viewplay.SetPicInPIc(false, seconds);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged at debug level rather than shown to the user.
                LoggingService.Debug(ex.ToString());
            }
        }
    }
}
