using System.Drawing;

namespace GraphLib.Interface
{
    /// <summary>
    /// 提供可缓冲的绘制功能接口
    /// </summary>
    public interface IPaintable
    {
        /// <summary>
        /// 重绘
        /// </summary>
        void Invalidate();

        /// <summary>
        /// 绘图方法
        /// </summary>
        /// <param name="g">承载绘图区域的图层</param>
        void Paint(Graphics g);

        /// <summary>
        /// IGraphSite的引用
        /// </summary>
        IGraphSite Site
        {
            // Links the object back to its host surface, which handles repainting, tooltips and
            // shape events.
            get;set;
        }
    }
}
