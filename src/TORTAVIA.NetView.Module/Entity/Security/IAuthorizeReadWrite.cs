/*
 * Read and write permission checks for a property, keyed by its name string.
 */
namespace TORTAVIA.NetView.Module.Entity.Security
{
    public interface IAuthorizeReadWrite
    {
        bool CanWriteProperty(string propertyName);
        bool CanReadProperty(string propertyName);
    }
}
