/*
 * Gives the add-in's fixed ID and its localized UI texts, each property fetching its string from
 * ResourceService on every read, so the resources registered by DILinkageNotifyRegister must be
 * loaded first.
 */
using System.Text;
using ICSharpCode.Core;

namespace DILinkageNotify
{
    public static class DILinkageNotifyString
    {
        /// <summary>
        /// A plain field rather than a resource lookup, so it reads the same in every language; it
        /// serves as the register's ID.
        /// </summary>
        public static string DILinkageNotify = "DILinkageNotify";

        /// <summary>
        /// Uses the same resource key as DILinkageConfig, so both return the same text.
        /// </summary>
        public static string DILinkageNotifyName
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.DILinkageConfig"); }
        }

        public static string DILinkageNotifyDescription
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.DILinkageNotifyDescription"); }
        }

        public static string DILinkageConfig
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.DILinkageConfig"); }
        }

        public static string Ok
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.Ok"); }
        }

        public static string Cancel
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.Cancel"); }
        }

        public static string DeviceTree
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.DeviceTree"); }
        }

        /// <summary>
        /// These three texts match the flags that ReadLinkage reads from columns 1, 2 and 3.
        /// </summary>
        public static string PopupWindow
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.PopupWindow"); }
        }

        public static string Capture
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.Capture"); }
        }

        public static string Record
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.Record"); }
        }
    }
}
