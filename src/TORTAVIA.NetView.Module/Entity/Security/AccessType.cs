/*
 * Values 0 to 3 are sequential, so they cannot combine as bit flags.
 */
namespace TORTAVIA.NetView.Module.Entity.Security
{
    public enum AccessType:int
    {
        ReadAllowed=0, 
        ReadDenied=1,
        WriteAllowed=2, 
        WriteDenied=3
    }
}
