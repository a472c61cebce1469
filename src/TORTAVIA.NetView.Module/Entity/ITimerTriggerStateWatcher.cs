/*
 * State watcher whose refresh can also be fired directly through Trigger.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public interface ITimerTriggerStateWatcher : IStateWatcher
    {
        void Trigger();
    }
}
