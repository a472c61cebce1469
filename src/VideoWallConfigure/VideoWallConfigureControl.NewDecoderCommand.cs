/*
 * Creates a decoder via the shared decoder processing object; the returned decoder is not kept
 * here.
 */
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Utility;

namespace VideoWallConfigure
{
    public class NewDecoderCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.decoderAbstract.CreateDecoder();
        }
    }
}
