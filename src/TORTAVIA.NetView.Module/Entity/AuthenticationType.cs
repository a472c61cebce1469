/*
 * Two authentication sources, DataBase as 1 and AAA as 2; zero is unnamed.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum AuthenticationType
    {
        DataBase = 1,
        AAA = 2
    }
}
