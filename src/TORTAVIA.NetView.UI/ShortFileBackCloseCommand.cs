/*
 * Calls EnablePicInPic(false) on the owning ViewPlay; owners of other types are ignored, and
 * exceptions are logged at debug level.
 */
using ICSharpCode.Core;
using System;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 关闭短时间回看
    /// </summary>
    internal class ShortFileBackCloseCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            try
            {
                IViewPlay currentViewPlay = Owner as IViewPlay;
                ViewPlay viewplay = currentViewPlay as ViewPlay;
                if (viewplay != null)
                {
                    viewplay.EnablePicInPic(false);
                }
            }
            catch (Exception ex)
            {
                LoggingService.Debug(ex.ToString());
            }
        }
    }
}
