/*
 * Calls EnablePicInPic(true) on the owning ViewPlay; it is the counterpart of
 * ShortFileBackCloseCommand. Other owners are ignored, and any exception is logged at debug level.
 */
using ICSharpCode.Core;
using System;

namespace TORTAVIA.NetView.UI
{
    internal class ShortFileBackOpenCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            try
            {
                IViewPlay currentViewPlay = Owner as IViewPlay;
                ViewPlay viewplay = currentViewPlay as ViewPlay;
                if (viewplay != null)
                {
                    viewplay.EnablePicInPic(true);
                }
            }
            catch (Exception ex)
            {
                LoggingService.Debug(ex.ToString());
            }
        }
    }
}
