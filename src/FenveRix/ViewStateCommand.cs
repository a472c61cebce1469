using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
	/// <summary>
	/// Description of ViewStateCommand.
	/// </summary>
	internal class ViewStateCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{	//图层中已经处理，这里之留作占位。
		}
	}
}
