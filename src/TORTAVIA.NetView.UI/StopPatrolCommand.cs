/*
 * Stops the patrol currently running on the owning view, read from IPlayPatrol.Patrolor;
 * StartPatrolCommand uses LastPatrolor instead. Errors are logged.
 */
using System;
using ICSharpCode.Core ;
using TORTAVIA.NetView.AddIn;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 停止巡视
    /// </summary>
    public class StopPatrolCommand : AbstractMenuCommand
    {
        #region AbstractMenuCommand 成员

        public override void Run()
        {
            try
            {
                if (Owner is IViewPlay)
                {
                    IViewPlay viewPlay = Owner as IViewPlay;

                    // Nothing happens when no current patrol is set or when it is not an
                    // AbstractPatrol.
                    if ((viewPlay as IPlayPatrol).Patrolor is AbstractPatrol)
                    {
                        AbstractPatrol patrol = (viewPlay as IPlayPatrol).Patrolor as AbstractPatrol;
                        patrol.StopPatrol();
                    }
                }

            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }


        #endregion
    }
}
