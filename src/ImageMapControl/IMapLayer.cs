/*
 * Describes one image layer on a map: where it sits, what it draws and shows, whether it is
 * selected, and events that report mouse, key, selection and position activity.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageMapControl
{
    public interface IMapLayer
    {
        PointF LayerLocation { get; set; }
        Image LayerImage { get; set; }
        String LayerName { get; set; }
        String ToolTipText { get; set; }


        bool IsSelected { get; set; }

        /// <summary>
        /// Untyped payload, so callers must cast it back to whatever type they stored.
        /// </summary>
        object LayerInfo { get; set; }
        void CreateContextMenu(ContextMenuStrip menu);

        event EventHandler IsSelectedChanged;
        event EventHandler LayerMouseHover;
        event MouseEventHandler LayerMouseDown;
        event MouseEventHandler LayerMouseMove;
        event MouseEventHandler LayerMouseUp;
        event EventHandler LayerDoubleClick;
        event EventHandler LayerClick;
        event PreviewKeyDownEventHandler LayerPreviewKeyDown;
        event EventHandler LayerLocationChanged;
    }
}
