/*
 * Device contract adding parent and child RelationCollection members to refresh and office-move.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public interface IDevice:ICanRefresh, IParentOfficeChangeable, IIDName
    {
        RelationCollection Parents{get;}
        RelationCollection Children{get;}
    }
}
