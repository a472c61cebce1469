/*
 * Combines the target, entity and paint contracts and adds a floating-point location and size.
 */
using System.Drawing;

namespace GraphLib.Interface
{
    /// <summary>
    /// 形状的通用接口，所有的形状要实现这个接口
    /// </summary>
    public interface IShape:ITarget,IEntity,IPaintable
    {

        PointF Location { get; set; }

        SizeF Size { get; set; }
    }
}
