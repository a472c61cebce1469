using System;
using System.Data;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 登录时按顺序执行的加载步骤
    /// </summary>
    public interface ILoginLoader
    {
        /// <summary>
        /// 加载进度中显示的说明
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 加载步骤的所有者
        /// </summary>
        object Owner { get; }

        /// <summary>
        /// 是否需要加载
        /// </summary>
        bool NeedLoad { get; }

        /// <summary>
        /// 执行加载
        /// </summary>
        void Load();
    }

    /// <summary>
    /// 登录连接后执行的插件命令（/Zxvnms/Login/AfterConnected）。Result为true时需要重新启动程序。
    /// </summary>
    public interface IAdvancedCommand : ICommand
    {
        bool Result { get; }
    }

    /// <summary>
    /// 登录用户创建后执行的插件命令（/Zxvnms/Login/AfterUserCreated）。Result为true时需要重新启动程序。
    /// </summary>
    public interface IAfterUserCreatedCommand : ICommand
    {
        bool Result { get; }
    }

    /// <summary>
    /// 服务器推送协议的处理者（/Zxvnms/CallbackProtocol/Register）
    /// </summary>
    public interface ICallBackProtocolRegister
    {
        /// <summary>
        /// 处理的协议号
        /// </summary>
        string ProtocolID { get; }

        /// <summary>
        /// 处理推送的协议
        /// </summary>
        void ProcessProtocol(DataSet ds);
    }

    /// <summary>
    /// 向局站注册的实体类型（/Zxvnms/Entities/Loader）
    /// </summary>
    public interface IEntityLoader
    {
        Type EntityType { get; }
    }

    /// <summary>
    /// 按字符串判断权限的对象
    /// </summary>
    public interface IAuthorityControl
    {
        bool GetAuthorityByString(string controlstring);
    }
}
