/*
 * Opens an OfficeFunctionConfigForm as a modal dialog and waits until it closes.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
    public class SetSubPlatformFunctionCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            OfficeFunctionConfigForm frm = new OfficeFunctionConfigForm();
            frm.ShowDialog();
        }
    }
}
