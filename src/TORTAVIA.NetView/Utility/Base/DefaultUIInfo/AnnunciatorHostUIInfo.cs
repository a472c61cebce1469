/*
 * Provides the annunciator host's display name, bitmap, icon and editor. Name and images are
 * fetched from ResourceService on every get, while one editor form held in a static field serves
 * every instance.
 */
using System.Text;
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    internal class AnnunciatorHostUIInfo : UIInfo
    {
        /// <summary>
        /// Built once per type, so editors opened from any annunciator host reuse this single form
        /// object.
        /// </summary>
        static TORTAVIA.NetView.Utility.DefaultEditor.AnnunciatorHostEditForm _defaultEditor
            = new TORTAVIA.NetView.Utility.DefaultEditor.AnnunciatorHostEditForm();

        public override Image Image
        {
            get
            {
                // Bitmap and icon read the same resource key, so one key name supplies both the
                // image and the icon.
                return ICSharpCode.Core.ResourceService.GetBitmap("TORTAVIA.NetView.AnnunciatorHost");
            }
        }
        public override Icon Icon
        {
            get
            {
                return ICSharpCode.Core.ResourceService.GetIcon("TORTAVIA.NetView.AnnunciatorHost");
            }
        }

        public override string TypeName
        {
            get
            {
                return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AnnunciatorHost.Name");
            }
        }

        public override TORTAVIA.NetView.Utility.DefaultEditor.IEditor DefaultEditor
        {
            get { return _defaultEditor; }
        }


    }
}
