/*
 * Clears the shared ScreenWall. If the user's settings hold a SetScreenWallID, it then looks that
 * ID up among all ScreenWall items and stores the match.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.AddIn
{
    public class SetScreenWallCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Clearing first means an empty setting leaves no earlier wall in place.
            SWPatrolService.ScreenWall=null;
            string ScreenWallID = ModuleManager.Instance.Context.User.PropertyService.Get<string>("SetScreenWallID", "");
            if (ScreenWallID != "")
            {
                IDNameCollection<ScreenWall> Items = ModuleManagerHelper.GetItems<ScreenWall>();
                ScreenWall wall= Items[ScreenWallID];
                SWPatrolService.ScreenWall = wall;
            }
        }
    }
}
