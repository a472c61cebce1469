/*
 * Parameterless void delegate, the type of IVideoDecode's Callback property.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public delegate void VideoDecodeCallBack();
}
