/*
 * Hides the state bar of the owning IPlay only. Any exception, including one caused by a non-IPlay
 * owner, is caught and logged as an error.
 */
using System;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    ///  隐藏状态条命令
    /// </summary>
    public class HideStateBarCommand : AbstractMenuCommand
    {        
        public override void Run()
        {
            try
            {
                IPlay currentPlay = Owner as IPlay;
                currentPlay.IsShowStateBar = false;
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }
    }
}
