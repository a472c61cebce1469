/*
 * Edit states for patrol items; every value except Read is a single distinct bit.
 */
namespace PatrolConfig
{
    public enum State
    {
        Read = 0,
        Update = 1 << 1,
        Delete = 1 << 2,
        Add = 1 << 3,
        UnKnow = 1 << 4,
    }
}
