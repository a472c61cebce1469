/*
 * Simple value pair of integer x and y coordinates, filled by its constructor.
 */
namespace VideoAnalysis
{
    /// <summary>
    /// 坐标点的结构类型
    /// </summary>
    public struct PointStruct
    {
        public int x;
        public int y;
        public PointStruct(int mx, int my)
        {
            x = mx;
            y = my;
        }
    }
}
