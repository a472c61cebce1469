/*
 * Contract for an identified item that can be pinged on demand.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public interface IPingable : IIDName
    {
        void Ping();
    }
}
