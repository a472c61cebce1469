using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
    /// <summary>
    /// Description of EditStateCommand.
    /// </summary>
    internal class EditStateCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {	//图层中已经处理，这里之留作占位。
        }
    }
}
