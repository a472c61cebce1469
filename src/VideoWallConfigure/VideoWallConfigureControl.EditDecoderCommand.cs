/*
 * Opens the editor for the decoder selected in the tree, via the shared decoder processing object.
 */
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Utility;

namespace VideoWallConfigure
{
    public class EditDecoderCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.decoderAbstract.EditDecoder();
        }
    }
}
