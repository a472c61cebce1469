/*
 * Contract for contending over control: Request and Release capture control, Lock and UnLock hold
 * it, each returning a bool. Events report state changes, failures carrying a Role, and being
 * kicked.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
    public interface IControlContest
    {
        bool Captured { get; }
        event EventHandler<System.EventArgs> CapturedChanged;
        bool Request();
        event EventHandler<EntityEventArgs<Role>> RequestFailed;
        bool Release();
        bool Locked { get; }
        event EventHandler<System.EventArgs> LockedChanged;
        bool Lock();
        event EventHandler<EntityEventArgs<Role>> LockFailed;
        bool UnLock();
        event EventHandler<KickedEventArgs> Kicked;
    }
}
