/*
 * Entity that can be selected and moved to the front or back.
 */
namespace GraphLib.Interface
{
    public interface ITarget : IEntity
    {
        void BringToFront();

        void SendToBack();

        bool Selected { get; set; }
    }
}
