/*
 * Deletes the decoder selected in the tree, after a confirmation, through the shared decoder
 * processing object.
 */
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Utility;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    public class DeleteDecoderCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.decoderAbstract.DeleteDecoder();
        }
    }
}
