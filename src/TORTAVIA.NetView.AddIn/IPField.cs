/*
 * Names the four octets of an IPv4 address, numbered 0 to 3.
 */
namespace TORTAVIA.NetView.AddIn
{
    public enum IPField
    {
        OctetOne = 0,
        OctetTwo,
        OctetThree,
        OctetFour
    }
}
