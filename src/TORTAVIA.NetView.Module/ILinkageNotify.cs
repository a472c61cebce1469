namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 告警联动的响应处理者（一种联动动作的一个配置）。标有LocalSaved的属性保存在AlarmLinkage.xml中。
    /// </summary>
    public interface ILinkageNotify : IIDName
    {
        /// <summary>
        /// 创建它的注册器
        /// </summary>
        ILinkageNotifyRegister Register { get; }

        string Description { get; }

        /// <summary>
        /// 告警清除时是否也执行
        /// </summary>
        bool IsNotifyAlarmElimination { get; }

        /// <summary>
        /// 执行联动
        /// </summary>
        void DoNotify(AlarmEventArgs e);

        object Data { get; set; }
    }

    /// <summary>
    /// 联动动作的注册器（/Zxvnms/AlarmLinkage/Register），它的ID即AlarmLinkage.xml中的元素名
    /// </summary>
    public interface ILinkageNotifyRegister : IIDName
    {
        ILinkageNotify GetLinkageNotify();
    }
}
