/*
 * Contract for receiving a playing or not-playing flag from outside.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public interface IUpdatePlayingState
    {
        void UpdatePlayingState(bool playing);
    }
}
