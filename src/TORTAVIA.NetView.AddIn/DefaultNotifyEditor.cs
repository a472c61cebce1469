/*
 * Opens the editor chosen for a linkage notify, or returns its UI info. Both methods read the
 * DefaultLinkageNotifyUIInfoAttribute on the notify's runtime type and create the LinkageUIInfo
 * type that the attribute names. Show returns Cancel for a null notify or a failed editor, and
 * None when no editor is configured.
 */
using System;
using System.Windows.Forms;

using ICSharpCode.Core;

using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    public static class DefaultNotifyEditor
    {
        public static DialogResult Show(ILinkageNotify Notify)
        {
            if (Notify == null)
            {
                return DialogResult.Cancel;
            }

            DialogResult result = DialogResult.Cancel;
            // The runtime type is inspected, so the attribute can sit on the concrete notify class
            // or be inherited from a base class.
            DefaultLinkageNotifyUIInfoAttribute attribute = (DefaultLinkageNotifyUIInfoAttribute)Attribute.GetCustomAttribute(Notify.GetType(), typeof(DefaultLinkageNotifyUIInfoAttribute));
            if (attribute != null && attribute.UIInfoType != null)
            {
                LinkageUIInfo info = Activator.CreateInstance(attribute.UIInfoType) as LinkageUIInfo;
                ILinkageNotifyEditor editor = info.DefaultEditor;
                if (editor == null)
                {
                    return DialogResult.None;
                }

                // Init runs outside the try, so an exception there reaches the caller; only
                // ShowEditor failures are reported to the user and turn into Cancel.
                editor.Init(Notify);
                try
                {
                    result = editor.ShowEditor();
                }
                catch (Exception ex)
                {
                    MessageService.ShowError(ex);
                }
                return result;
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Unlike Show, this needs a non-null Notify. With no usable attribute it falls back to a
        /// default LinkageUIInfo instead of null.
        /// </summary>
        public static LinkageUIInfo GetUIInfo(ILinkageNotify Notify)
        {
            DefaultLinkageNotifyUIInfoAttribute attribute = (DefaultLinkageNotifyUIInfoAttribute)Attribute.GetCustomAttribute(Notify.GetType(), typeof(DefaultLinkageNotifyUIInfoAttribute));
            if (attribute != null && attribute.UIInfoType != null)
            {
                LinkageUIInfo info = Activator.CreateInstance(attribute.UIInfoType) as LinkageUIInfo;
                return info;
            }
            return new LinkageUIInfo();
        }
    }
}
