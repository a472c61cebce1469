/*
 * Supplies screen walls' display name, 16x16 bitmap and icon from ResourceService, replacing
 * UIInfo's class-name defaults, and offers a ScreenWallEditForm as the editor.
 */
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.DefaultEditor;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    /// <summary>
    /// 电视墙的UI信息：名称、图标和编辑窗口（名称、行数、列数等）
    /// </summary>
    public class ScreenWallUIInfo : UIInfo
    {
        /// <summary>
        /// Built once and shared by every ScreenWallUIInfo, so each DefaultEditor call returns the
        /// same form instance.
        /// </summary>
        private static ScreenWallEditForm s_Editor = new ScreenWallEditForm();

        public override string TypeName
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ScreenWall.Name"); }
        }

        public override Image Image
        {
            get { return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.ScreenWall"); }
        }

        public override Icon Icon
        {
            get { return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.ScreenWall"); }
        }

        public override IEditor DefaultEditor
        {
            get { return s_Editor; }
        }
    }
}
