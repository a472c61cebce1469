/*
 * Restarts the last patrol of the owning view. When the owner is an IViewPlay whose LastPatrolor
 * is an AbstractPatrol, StartPatrol is called on it and any exception is logged.
 */
using System;
using ICSharpCode.Core ;
using TORTAVIA.NetView.AddIn;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 开始巡视
    /// </summary>
    public class StartPatrolCommand : AbstractMenuCommand
    {
        #region AbstractMenuCommand 成员

        public override void Run()
        {
            if (Owner is IViewPlay)
            {
                IViewPlay viewPlay = Owner as IViewPlay;

                // The owner is also cast to IPlayPatrol. StartPatrolCondition tests this same
                // LastPatrolor together with a Normal play state.
                if ((viewPlay as IPlayPatrol).LastPatrolor is AbstractPatrol)
                {
                    AbstractPatrol patrol = (viewPlay as IPlayPatrol).LastPatrolor as AbstractPatrol;
                    try
                    {
                        patrol.StartPatrol();

                    }
                    catch (Exception ex)
                    {

                        LoggingService.Error(ex);
                        
                    }
                }
            }
        }


        #endregion
    }
}
