/*
 * Supplies the patrol car type's display name, image, icon and default editor to the UIInfo base.
 * All four values are held in static fields, so they are looked up and built once when the type is
 * first used, and every instance returns the same objects.
 */
using System.Text;
using ICSharpCode.Core;
using System.Drawing;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.DefaultEditor;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    /// <summary>
    /// 巡逻车UI信息
    /// </summary>
    public class ProwlCarUIInfo : UIInfo
    {

        public override string TypeName
        {
            get
            {
                return s_TypeName;
            }
        }

        public override Image Image
        {
            get
            {
                return s_Image;
            }
        }

        public override Icon Icon
        {
            get
            {
                return s_Icon;
            }
        }

        public override IEditor DefaultEditor
        {
            get
            {
                // Each instance returns the same ProwlCarEditForm, so state left in that form
                // carries over to the next caller.
                return prowlcar;
            }
        }
                
        #region 私有字段
        /// <summary>
        /// The resource lookups run in static initializers, so their results are fixed for the
        /// lifetime of the process.
        /// </summary>
        private static string s_TypeName = ResourceService.GetString("GongAnResourceManager.StringResource.GeneralInfo.ProwlCar");
        private static Image s_Image = ResourceService.GetBitmap("GongAnResourceManager.Prowlcar");
        private static Icon s_Icon = ResourceService.GetIcon("GongAnResourceManager.Prowlcar");
        private static ProwlCarEditForm prowlcar = new ProwlCarEditForm();
        #endregion
    }
}
