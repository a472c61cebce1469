/*
 * A watch-side platform user that also serves as a .NET identity, reporting AuthorityService.Watch
 * as its authentication type.
 */
using WatchView = TORTAVIA.NetView.Module.WatchView;

namespace TORTAVIA.NetView.Module.Entity
{
    public class Watch : PlatformUser, System.Security.Principal.IIdentity
    {
        string System.Security.Principal.IIdentity.AuthenticationType
        {
            get
            {
                return AuthorityService.Watch;
            }
        }
    }
}
