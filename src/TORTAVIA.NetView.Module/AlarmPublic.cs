/*
 * Defines three fault kinds as FaultType subclasses, each setting a fixed string ID and a display
 * name looked up from ResourceService by resource key. The DeviceBinding attribute names
 * DispatchServer for the first type and CenterServer for the other two. Constructors are internal,
 * so only this assembly creates instances. On a language change, the base handler runs first and
 * then the name is re-read.
 */
namespace TORTAVIA.NetView.Module
{
    using ICSharpCode.Core;
    using System;
    using System.Windows.Forms;

    [DeviceBinding(typeof(TORTAVIA.NetView.Module.Entity.DispatchServer))]
    public class DispatchFaultType : FaultType
    {
        /// <summary>
        /// 构造函数，设置编号和名称
        /// </summary>
        internal DispatchFaultType()
        {
            // The ID is stored as a string; the three types here use "46", "47" and "48".
            this.ID = "46";
            this.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.FaultType.DispatchFault");
        }

        protected override void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            // Base handling comes first, then the name is refreshed with the constructor's key, so
            // both paths give the same text.
            base.ResourceService_LanguageChanged(sender, e);
            this.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.FaultType.DispatchFault");
        }
    }

    [DeviceBinding(typeof(TORTAVIA.NetView.Module.Entity.CenterServer))]
    public class CmdRunAbnormalFaultType : FaultType
    {
        /// <summary>
        /// 构造函数，设置编号和名称
        /// </summary>
        internal CmdRunAbnormalFaultType()
        {
            this.ID = "47";
            this.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.FaultType.CmdRunAbnormal");
        }

        protected override void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            base.ResourceService_LanguageChanged(sender, e);
            this.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.FaultType.CmdRunAbnormal");
        }
    }

    [DeviceBinding(typeof(TORTAVIA.NetView.Module.Entity.CenterServer))]
    public class CmdPoolFullFaultType : FaultType
    {
        /// <summary>
        /// 构造函数，设置编号和名称
        /// </summary>
        internal CmdPoolFullFaultType()
        {
            this.ID = "48";
            this.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.FaultType.CmdPoolFull");
        }

        protected override void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            base.ResourceService_LanguageChanged(sender, e);
            // Same refresh order as the other two types.
            this.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.FaultType.CmdPoolFull");
        }
    }
}
