/*
 * Declares the parent/child relation contract and the relation kinds. Each kind is a thin subclass
 * of AbstractDeviceRelation that only forwards both devices to the base constructor, so the
 * subclass type alone tells the kinds apart, which is what lookups such as
 * Parents.First<MasterRelation>() filter on. Code in this module creates relations with new and
 * keeps no reference.
 */
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 两个设备之间的关系
    /// </summary>
    public interface IDeviceRelation
    {
        Device ParentDevice { get; set; }

        Device ChildDevice { get; set; }

        /// <summary>
        /// 从两个设备上移除该关系
        /// </summary>
        void Remove();
    }

    /// <summary>
    /// 关系集合的改变类型
    /// </summary>
    public enum ChangeType
    {
        Added,
        Replaced,
        Removed,
        Cleared
    }

    /// <summary>
    /// 主从关系：子设备属于父设备（例如编码器下的摄像头、中心下的服务器）
    /// </summary>
    public class MasterRelation : AbstractDeviceRelation
    {
        /// <summary>
        /// The parent comes first and the child second; the DO loader passes the encoder as parent
        /// and the output device as child.
        /// </summary>
        public MasterRelation(Device parent, Device child) : base(parent, child) { }
    }

    /// <summary>
    /// 虚拟输入服务器与其成员的关系
    /// </summary>
    public class VirtualRelation : AbstractDeviceRelation
    {
        public VirtualRelation(Device parent, Device child) : base(parent, child) { }
    }

    /// <summary>
    /// 分发服务器与编码器的关系
    /// </summary>
    public class DispachRelation : AbstractDeviceRelation
    {
        public DispachRelation(Device parent, Device child) : base(parent, child) { }
    }

    /// <summary>
    /// 接入服务器与编解码器的关系
    /// </summary>
    public class InputRelation : AbstractDeviceRelation
    {
        public InputRelation(Device parent, Device child) : base(parent, child) { }
    }

    /// <summary>
    /// 存储服务器与摄像头的关系
    /// </summary>
    public class StoreRelation : AbstractDeviceRelation
    {
        public StoreRelation(Device parent, Device child) : base(parent, child) { }
    }
}
