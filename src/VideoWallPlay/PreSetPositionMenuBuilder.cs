/*
 * Builds a submenu listing the preset positions of the camera selected in a
 * VideoWallControlNavigationControl. Each preset becomes a clickable item that carries its
 * PreSetPosition in Tag. When the camera has no presets, or building fails, the menu holds a
 * single disabled "no preset" entry instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPlay
{
    public class PreSetPositionMenuBuilder : ISubmenuBuilder
    {
        #region ISubmenuBuilder 成员

        /// <summary>
        /// Returns null when no camera is selected. Otherwise it returns one item per preset, or
        /// one disabled placeholder when there are none.
        /// </summary>
        public System.Windows.Forms.ToolStripItem[] BuildSubmenu(Codon codon, object owner)
        {
            List<ToolStripItem> itemList = new List<ToolStripItem>();
            try
            {
                // If the owner is not this control type, control is null and the next line throws.
                // The catch below then logs the exception and yields the disabled placeholder.
                VideoWallControlNavigationControl control = owner as VideoWallControlNavigationControl;
                CameraDevice camera = control.SelectedCamera;
                if (camera == null)
                {
                    // Null rather than an empty array is returned when no camera is selected.
                    return null;
                }
                PreSetPositionCollection collections = camera.PreSetPositions;
                if (collections.Count > 0)
                {
                    foreach (PreSetPosition info in collections)
                    {
                        MyMenuItem item = new MyMenuItem();
                        item.Text = info.Name;
                        // The click handler reads the preset back from Tag, so Tag must hold a
                        // PreSetPosition.
                        item.Tag = info;
                        itemList.Add(item);
                    }
                }
                else
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Text = ResourceService.GetString("TVWall.NoPreset");
                    item.Enabled = false;
                    itemList.Add(item);
                }

                return itemList.ToArray();
            }
            catch (Exception ex)
            {
                // Errors from reading the camera or its presets are logged as warnings. The menu
                // then shows the same disabled text as the no-preset case.
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = ResourceService.GetString("TVWall.NoPreset");
                item.Enabled = false;

                itemList.Add(item);
                LoggingService.Warn(ex);
            }
            return itemList.ToArray();
        }

        class MyMenuItem : ToolStripMenuItem
        {
            /// <summary>
            /// base.OnClick runs first, so Click subscribers are raised before the camera moves.
            /// </summary>
            protected override void OnClick(EventArgs e)
            {
                try
                {
                    base.OnClick(e);
                    PreSetPosition info = this.Tag as PreSetPosition;
                    // An uncaptured camera gets one Request call. Captured is then checked again,
                    // so the jump is skipped silently if capture still did not take effect.
                    if (info.CameraDevice.Captured == false)
                    {
                        info.CameraDevice.Request();
                    }
                    if (info.CameraDevice.Captured)
                    {
                        info.CameraDevice.JumpToPreSetPosition(info);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a Tag that is not a preset, is shown to the user as
                    // an error message.
                    MessageService.ShowError(ex.Message);
                }
            }
        }
        #endregion
    }
}
