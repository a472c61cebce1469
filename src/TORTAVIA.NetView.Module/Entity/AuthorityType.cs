/*
 * Three authority kinds with implicit values None 0, MAC 1, USB 2.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum AuthorityType
    {
        None,
        MAC,
        USB
    }
}
