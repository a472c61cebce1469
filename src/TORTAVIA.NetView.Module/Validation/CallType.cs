/*
 * Internal call kinds with implicit values: Get 0, Let 1, Method 2, Set 3.
 */
namespace TORTAVIA.NetView.Module.Validation
{
    internal enum CallType
    {
        Get,
        Let,
        Method,
        Set
    }
}
