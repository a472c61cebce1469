/*
 * Male 1, Female 2; zero is unnamed and is the default.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum Sex
    {
        Female = 2,
        Male = 1
    }
}
