using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace ImageMapControl
{
    /// <summary>
    /// Contract for the floor-plan control. Layer positions and MousePoint are in bitmap pixels of
    /// the plan, not control pixels. RefleshMaped is raised after RefleshMap has reloaded the plan.
    /// Setting IsEdited to false fixes the state that RefleshMap later returns to, and setting
    /// Layers alone creates no layer controls until InitMap.
    /// </summary>
    public interface IImageMapControl
    {
        /// <summary>
        /// 平面图对象
        /// </summary>
        Image Map { get; set; }

        /// <summary>
        /// 图层集合
        /// </summary>
        List<IMapLayer> Layers { get; set; }

        /// <summary>
        /// 图层是否被编辑过  true=已改变  false=未改变(或已保存)
        /// </summary>
        bool IsEdited { get; set; }

        /// <summary>
        /// 图层是否可编辑  true=可编辑  false=不可编辑
        /// </summary>
        bool IsEditAble { get; set; }

        /// <summary>
        /// 刷新地图并清除已经添加的图层
        /// </summary>
        void RefleshMap();

        /// <summary>
        /// 初始化地图控件
        /// </summary>
        void InitMap();

        /// <summary>
        /// 地图的描述信息
        /// </summary>
        object MapInfo { get; set; }

        /// <summary>
        /// 获取当前鼠标相对图片的坐标
        /// </summary>
        PointF MousePoint { get; }

        /// <summary>
        /// 图层被选中事件
        /// </summary>
        event System.EventHandler LayersSelectedChanged;

        /// <summary>
        /// 图层鼠标停留事件
        /// </summary>
        event System.EventHandler LayersMouseHover;

        /// <summary>
        /// 图标鼠标按下事件(使用此事件获取图层鼠标坐标)
        /// </summary>
        event System.Windows.Forms.MouseEventHandler LayersMouseDown;

        /// <summary>
        /// 图层鼠标移动事件
        /// </summary>
        event System.Windows.Forms.MouseEventHandler LayersMouseMove;

        /// <summary>
        /// 图层鼠标松开事件
        /// </summary>
        event System.Windows.Forms.MouseEventHandler LayersMouseUp;

        /// <summary>
        /// 图标双击事件
        /// </summary>
        event System.EventHandler LayersDoubleClick;

        /// <summary>
        /// 图层加载完成
        /// </summary>
        event System.EventHandler RefleshMaped;

        /// <summary>
        /// 图层单击事件
        /// </summary>
        event System.EventHandler LayersClick;

        /// <summary>
        /// 导出日志事件
        /// </summary>
        event ExportLogEventHandler ExportLog;

        /// <summary>
        /// 图层预览按键事件
        /// </summary>
        event System.Windows.Forms.PreviewKeyDownEventHandler LayersPreviewKeyDown;
    }
}
