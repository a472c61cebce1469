/*
 * Registers the Login assembly's string and image resources with ResourceService, then sets the
 * flag the commands' static constructors check.
 */
using ICSharpCode.Core;
namespace Login
{
    public class ResourceRegister
    {
        public static bool IsResourceRegistered = false;
        public static void RegisterResource()
        {
            ResourceService.RegisterStrings("Login.StringResources", typeof (Login.ResourceRegister).Assembly);
            ResourceService.RegisterImages("Login.BitmapResources", typeof(Login.ResourceRegister).Assembly);
            IsResourceRegistered = true;
        }
    }
}
