/*
 * None is 0, the default, though it is declared after the others.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum LoginType : int
    {
        Web = 1,
        Client = 2,
        EShell = 3,
        None=0
    }
}
