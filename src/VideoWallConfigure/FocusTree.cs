/*
 * Enum distinguishing two focus targets, the wall and the decoder.
 */
using System.Text;
using System.Windows.Forms;

namespace VideoWallConfigure
{
    public enum FocusTree
    {
        Wall,
        Decoder
    }
}
