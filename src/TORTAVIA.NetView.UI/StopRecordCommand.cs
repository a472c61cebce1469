/*
 * Stops video recording on the owning IPlay. Exceptions, including those from a missing or
 * non-IPlay owner, are logged as errors.
 */
using System;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 停止视频录像命令
    /// </summary>
    public class StopRecordCommand : AbstractMenuCommand
    {       
        public override void Run()
        {
            try
            {
                IPlay currentPlay = Owner as IPlay;
                currentPlay.StopRecordVideo();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }
    }
}
