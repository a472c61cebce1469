/*
 * Gives group entries an icon, a localized name and a customer group edit form. Image is not
 * overridden, so groups keep whatever UIInfo returns for it.
 */
using System.Text;
using System.Drawing;
using ICSharpCode.Core;

using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    internal class GroupUIInfo : UIInfo
    {
        /// <summary>
        /// Single static form shared by all GroupUIInfo instances and handed out through the
        /// IEditor-typed DefaultEditor property.
        /// </summary>
        static TORTAVIA.NetView.UI.Base.DefaultEditor.CustomerGroupEditForm _defaultEditor = new TORTAVIA.NetView.UI.Base.DefaultEditor.CustomerGroupEditForm();
        public override TORTAVIA.NetView.Utility.DefaultEditor.IEditor DefaultEditor
        {
            get { return _defaultEditor; }
        }

        public override Icon Icon
        {
            get
            {
                return ICSharpCode.Core.ResourceService.GetIcon("TORTAVIA.NetView.CustomManager.UserGroup");
            }
        }

        public override string TypeName
        {
            get
            {
                return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Group.Name");
            }
        }
    }
}
