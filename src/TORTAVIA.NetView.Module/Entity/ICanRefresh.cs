/*
 * Refresh contract with a plain call and one taking a force flag.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public interface ICanRefresh
    {
        void Refresh();
        void Refresh(bool force);
    }
}
