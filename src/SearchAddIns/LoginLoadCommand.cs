/*
 * Registers this assembly's image and string resources with ResourceService when the command is
 * constructed, so later lookups by key can find them. Run does nothing.
 */
using ICSharpCode.Core;

using SearchAddIns.FileSearch;
using SearchAddIns.AlarmSearch;

namespace SearchAddIns
{
    class LoginLoadCommand : AbstractMenuCommand
    {
        public LoginLoadCommand()
        {
            // The shared JudgeResourceRegistered flag makes only the first instance register, so
            // creating the command again does not register the same resources twice.
            if (!JudgeResourceRegistered.Instance.Registered)
            {
                ResourceService.RegisterImages(
                    "SearchAddIns.BitmapResources",
                    typeof(ExceptionsSearchCommand).Assembly);
                ResourceService.RegisterStrings(
                    "SearchAddIns.StringResources",
                    typeof(ExceptionsSearchCommand).Assembly);

                JudgeResourceRegistered.Instance.Registered = true;
            }
        }
        public override void Run()
        {
        }
    }
}
