/*
 * Handles the local database route inside ModuleManager. LoginLocal checks the user locally,
 * builds a local route whose only child is DBRoute, loads entity types and the user database, and
 * subscribes LocalLogouted so that logout undoes this state. If any step fails, it rolls back the
 * flag and the handler, then rethrows. For a centre login, LoadAllDBDevice brings the user
 * database contents in, SaveDeviceToLocalDB writes centre data out, and RemoveAllLocalDevice takes
 * the local offices away again. Every use of the user database opens the file and closes it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 本地（离线）模式：本地登录，以及中心登录时本地数据库中局站和设备的载入、保存和移除。
    /// </summary>
    public partial class ModuleManager
    {
        /// <summary>
        /// Set only after the local credentials succeed; cleared on failure and on logout.
        /// </summary>
        bool m_IsLocalLogin;

        /// <summary>
        /// 当前是否为本地登录（不连接中心服务器）。
        /// </summary>
        public bool IsLocalLogin
        {
            get { return m_IsLocalLogin; }
        }

        /// <summary>
        /// 本地数据库的路由，本地数据库中的局站和设备都属于它。
        /// </summary>
        public LocalDBRoute DBRoute
        {
            get { return LocalDBRoute.Instance; }
        }

        /// <summary>
        /// 本地登录：用公共库中的本地用户验证，然后从该用户的数据库载入局站和设备，不与中心服务器通信。
        /// 用户名或密码不对时抛出 TORTAVIAException，登录状态回到 Logout。
        /// </summary>
        public void LoginLocal(string ip, int port, string username, string password)
        {
            // Only a fully logged-out manager may start. This throw happens before any state
            // changes, so the current session is left as it is.
            if (Context.LoginState != LoginState.Logout)
            {
                TORTAVIAException logEx = new TORTAVIAException("已经登陆.");
                logEx.ExceptionID = TORTAVIAException.LoginAgain;
                throw logEx;
            }

            LoggingService.Info("开始本地登录...");
            // From here on, any exception reaches the catch block, which calls LoginFataled and
            // rethrows to the caller.
            Context.LoginState = LoginState.Logining;
            try
            {
                Context.IP = ip;
                Context.Port = port;
                if (!Principal.LoginLocal(ip, port, username, password))
                {
                    throw new TORTAVIAException(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.LocalLoginFailed"));
                }
                m_IsLocalLogin = true;
                // Subscribed before loading so that a later logout resets local state. The catch
                // block removes it again, so a failed attempt leaves no handler behind.
                this.Logouted += LocalLogouted;

                // 本地路由下只有本地数据库路由
                LocalDeviceOperation.ResetLocalRoute();
                // The new top-level route stands for this client itself (SELF) and has DBRoute as
                // its only child, so every loaded local office hangs under DBRoute.
                m_LocalRoute = new Route();
                m_LocalRoute.DomainName = Context.RouteName;
                m_LocalRoute.CmsType = CmsRelation.SELF;
                m_LocalRoute.ChildrenRoutes.Add(DBRoute);
                RouteCollection.Add(m_LocalRoute);

                this.OnLoading(new LoadEventArgs(0));
                LocalClientApplication.Instance.LoadEntityTypes();
                // 编码器型号只来自本地公共库，库中没有型号时为空
                EncoderDevice.EncoderDeviceType.SetCollectionByLocalDB(new IDNameCollection<EncoderDevice.EncoderDeviceType>());
                LocalClientApplication.Instance.LoadPUTypeCollection();
                // The user database is opened only after the entity types and PU types are loaded.
                // CloseDBConnect in the finally block releases it even if InternalLoginLocal
                // throws, and that exception still reaches the outer catch.
                LocalClientApplication.Instance.ConnectUserDBFile();
                try
                {
                    LocalClientApplication.Instance.InternalLoginLocal(DBRoute);
                }
                finally
                {
                    LocalClientApplication.Instance.CloseDBConnect();
                }
                this.OnLoaded(new LoadEventArgs(100));

                // The post-login steps and the Logined event run only after loading has reported
                // 100 percent.
                this.AfterLogined();
                this.OnLogined(System.EventArgs.Empty);
            }
            catch (Exception ex)
            {
                this.Logouted -= LocalLogouted;
                m_IsLocalLogin = false;
                LoginFataled();
                LoggingService.Error("本地登录发生异常...", ex);
                throw;
            }
        }

        void LocalLogouted(object sender, EventArgs e)
        {
            // Unsubscribes itself first, so it runs once per local login. It then clears the flag,
            // empties the proxy table, resets the local route and drops DBRoute's root office.
            this.Logouted -= LocalLogouted;
            m_IsLocalLogin = false;
            LocalProxyService.ClearDevice();
            LocalDeviceOperation.ResetLocalRoute();
            DBRoute.RootOffice = null;
        }

        /// <summary>
        /// 中心登录时载入本地数据库（当前用户的库）中的局站和设备，它们挂在 DBRoute 的根局站下。
        /// </summary>
        public void LoadAllDBDevice()
        {
            LocalClientApplication.Instance.ConnectUserDBFile();
            try
            {
                LocalClientApplication.Instance.LoadAllDeviceFromDB(DBRoute);
            }
            finally
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }
            // Reports 100 percent only after the connection is closed; if loading throws, this
            // report is skipped.
            this.OnLoadPercent(new LoadEventArgs(100));
        }

        /// <summary>
        /// 把中心的局站、编码器和摄像头保存到当前用户的本地数据库，设备型号和厂商保存到公共库，
        /// 供以后本地登录使用。
        /// </summary>
        public void SaveDeviceToLocalDB()
        {
            LocalClientApplication.Instance.ConnectUserDBFile();
            try
            {
                LocalClientApplication.Instance.SaveGlobal();
            }
            finally
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }
            Manufacture.GetManufacturesByType((int)DeviceKind.Encoder);
            LocalClientApplication.Instance.SavePUTypeCollection();
        }

        /// <summary>
        /// 移去 LoadAllDBDevice 载入的局站（连同其中的设备）。
        /// </summary>
        public void RemoveAllLocalDevice()
        {
            if (Offices == null)
            {
                return;
            }
            // The local offices are copied into a list first, because the loop removes them from
            // Offices and would otherwise change the collection it is enumerating.
            List<LocalOffice> locals = new List<LocalOffice>(Offices.GetItems<LocalOffice>());
            foreach (LocalOffice o in locals)
            {
                Offices.Remove(o);
                // Only a non-local parent needs the office taken out of its item list. A local
                // office nested inside another local office goes away with its parent's subtree.
                if (o.ParentOffice != null && !(o.ParentOffice is LocalOffice))
                {
                    o.ParentOffice.Items.Remove(o);
                }
            }
            // Last, drops DBRoute's root and empties the proxy table, so neither still refers to
            // cameras in the removed offices.
            DBRoute.RootOffice = null;
            LocalProxyService.ClearDevice();
        }
    }
}
