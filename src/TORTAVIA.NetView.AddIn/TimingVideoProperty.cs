/*
 * A property grid that shows the properties of the TimingVideoDecode passed to Init and lets the
 * user edit them.
 */
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 实时视频解码的属性：摄像头、编码器和端口、状态
    /// </summary>
    public class TimingVideoProperty : PropertyGrid
    {
        public void Init(TimingVideoDecode decode)
        {
            this.SelectedObject = decode;
        }
    }
}
