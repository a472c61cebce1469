/*
 * Five internal levels numbered one to five; zero has no name.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    internal enum AnnunciateLevel : int
    {
        Level_One=1,
        Level_Two=2,
        Level_Three=3,
        Level_Four=4,
        Level_Five=5,
    }
}
