/*
 * Local-database implementation of a decoder device. It writes its settings to the user database
 * file, reads them back and deletes them, and it keeps the in-memory office and device-relation
 * links in step. SQL text comes from named templates fetched through BasicDBService.GetString and
 * filled with string.Format, so the argument order must match each template's placeholders.
 * Database work is bracketed by ConnectUserDBFile and CloseDBConnect, and methods that take a
 * DBConnected flag leave that bracketing to a caller that already holds the connection. After each
 * save, BeginAsynConnect opens a network link to the device on a background thread, and it skips
 * this when the address and port are unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ConnectionState = TORTAVIA.NetView.Module.Entity.ConnectionState;
using System.Text;
using System.Windows.Forms;

using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.LocalDBService;
using ICSharpCode.Core;
using TORTAVIA.NetView.Agency;
using System.Threading;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 数字终端，显示控制器的本地实现类
    /// </summary>
   public  class LocalDecoderDevice : DecoderDevice
    {

        public LocalDecoderDevice()
        {
            this.PrivilegeFlag = "1111111";
        }
        /// <summary>
        /// Target of the last connection started by BeginAsynConnect. The empty string and -1
        /// differ from any IP and non-negative port that pass the guard, so the first connect
        /// always runs.
        /// </summary>
        string oldIP = string.Empty;
        int oldListenPort = -1;
        /// <summary>
        /// Attaches the device to office o at construction. InternalSave later adds it to o.Items
        /// once the insert succeeds.
        /// </summary>
        public LocalDecoderDevice(Office o)
        {
            this.ParentOffice = o;
            this.PrivilegeFlag = "1111111";   
        }
        /// <summary>
        /// 保存的内部实现
        /// </summary>
        /// <returns></returns>
        protected internal override string InternalSave()
        {

            // A new device first gets its shared basic record through CreateDeviceBasicInfo and
            // then a decoder row; an existing device has both updated. The method always returns
            // an empty string. Both branches end by starting the background connect, so a changed
            // IP or ListenPort takes effect on that save.
            string sqlString;
            //判断是新建出来还是修改出来的对象
            if (this.IsNew)
            {
                LocalDeviceOperation.CreateDeviceBasicInfo(this);
                string decoderFormatString = BasicDBService.GetString("Insert.Decoder");
                // Values are formatted straight into the text of the Insert.Decoder template, so
                // argument positions must match its placeholders. Dates keep only yyyy-MM-dd, so
                // their time of day is lost.
                sqlString = string.Format(decoderFormatString, this.ID,
                                                                           Convert.ToInt32(this.ConnectMode),
                                                                           Convert.ToInt32(this.ConnectMode),
                                                                           this.Principal,
                                                                           this.DeviceType.ID,
                                                                           Convert.ToInt32(this.DeviceUseState), this.User,
                                                                           this.DICount,
                                                                           this.DOCount,
                                                                           this.InstallSite, this.IP,
                                                                           this.ListenPort,
                                                                           this.MacAddress, this.OutportCount,
                                                                           this.PrincipalEmail, this.PrincipalPhone,
                                                                           this.PassWord, this.PurchaseTime.ToString("yyyy-MM-dd"),
                                                                           this.UseTime.ToString("yyyy-MM-dd"),
                                                                           this.UseYears,
                                                                           this.WebPage, this.Location.X, this.Location.Y
                                                                           , this.SubnetMask, this.GateWay);

                LocalClientApplication.Instance.ConnectUserDBFile();
                // The device joins its office's Items only when the insert reports at least one
                // affected row. On zero rows it stays out of the in-memory tree.
                if (((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sqlString) > 0)
                {
                    ((Office)this.ParentOffice).Items.Add(this as SubItem);
                }

                // Closes the connection this branch opened just before the insert.
                LocalClientApplication.Instance.CloseDBConnect();
            }
            else
            {
                // The update branch opens the connection before UpdateDeviceBasicInfo, whereas the
                // insert branch creates the basic record before opening it.
                LocalClientApplication.Instance.ConnectUserDBFile();
                LocalDeviceOperation.UpdateDeviceBasicInfo(this);
                //显示控制器
                string decoderFormatString = BasicDBService.GetString("Update.Decoder");


                // Uses the same argument order as the insert, filled into the Update.Decoder
                // template. The affected-row count isn't checked in this branch.
                string decoderCommandString = string.Format(decoderFormatString, this.ID,
                                                                                Convert.ToInt32(this.ConnectMode),
                                                                                Convert.ToInt32(this.ConnectMode),
                                                                                this.Principal,
                                                              this.DeviceType.ID,
                                                                                Convert.ToInt32(this.DeviceUseState),
                                                                                this.User, this.DICount, this.DOCount,
                                                                                this.InstallSite, this.IP,
                                                                                this.ListenPort, this.MacAddress,
                                                                                this.OutportCount, this.PrincipalEmail,
                                                                                this.PrincipalPhone,
                                                                                this.PassWord, this.PurchaseTime.ToString("yyyy-MM-dd"),
                                                                                this.UseTime.ToString("yyyy-MM-dd"),
                                                                                this.UseYears,
                                                                                this.WebPage, this.Location.X, this.Location.Y
                                                                                , this.SubnetMask, this.GateWay);
                ((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(decoderCommandString);

                LocalClientApplication.Instance.CloseDBConnect();
            }
            // Started after the database work, so the saved IP and ListenPort are the ones used.
            BeginAsynConnect();
            return "";
        }

        /// <summary>
        /// With force, an unsaved device is left alone; any other device is reloaded, marked
        /// refreshed, and ItemUpdated is raised. Without force, it reloads only if the device was
        /// never refreshed, and it neither sets IsRefreshed nor raises the event. DBConnected tells
        /// InternalInitProperties whether the caller already holds the database connection.
        /// </summary>
        public void Refresh(bool force, bool DBConnected)
        {
            if (force)
            {
                if (this.IsNew) return;
                this.InternalInitProperties(DBConnected);
                this.IsRefreshed = true;
                this.OnItemUpdated();
            }
            else
                if (!this.IsRefreshed)
                    this.InternalInitProperties(DBConnected);
        }

        /// <summary>
        /// 刷新设备属性的实现
        /// </summary>
        /// <returns></returns>
        private DataRow InternalInitProperties(bool DBConnected)
        {
            // Opens its own connection only when the caller doesn't hold one. The matching close
            // comes at the end of the method.
            if (!DBConnected)
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
            }
            string queryString = BasicDBService.GetString("Search.Decoder");
            string sqlString = string.Format(queryString, this.ID);
            DataTable table = ((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandReader(sqlString);
            // Lets the Windows Forms message loop process pending messages after the query, so the
            // UI stays responsive. Other event handlers may run at this point.
            Application.DoEvents();

            #region 获取显示控制器的信息
            // A null or empty result leaves every property unchanged, and only the first row is
            // read.
            if (table != null && table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                // Numeric columns are read as text and converted. An empty or non-numeric value
                // makes Convert.ToInt32 throw a FormatException.
                this.DeviceUseState = (DeviceState)Convert.ToInt32(row["device_use_state"].ToString());
                this.ParentOfficeID = row["OfficeID"].ToString();
                this.Name = row["Name"].ToString();
                this.ConnectMode = ((ConnectMode)Convert.ToInt32(row["connect_mode"].ToString()));
                this.DeviceModel = row["device_model"].ToString();

                // Trimmed because the dictionary lookup below needs an exact key match.
                string id = row["ManufactureID"].ToString().Trim();
                // Uses the cached manufacturer table for this device kind when one is present.
                // Otherwise it asks GetManufacturesByType for the table.
                if (Manufacture.ManufactureDic.ContainsKey(DeviceKind))
                {
                    this.Manufacture = Manufacture.ManufactureDic[DeviceKind][id];
                }
                else
                {
                    this.Manufacture = Manufacture.GetManufacturesByType(DeviceKind)[id];
                    // When the caller owns the connection, it is reopened after that lookup so the
                    // caller's later work still has it.
                    if (DBConnected)
                    {
                        LocalClientApplication.Instance.ConnectUserDBFile();
                    }
                }

                this.InstallSite = row["install_site"].ToString();
                this.Principal = row["device_principal"].ToString();
                this.PrincipalPhone = row["principal_tel"].ToString();
                this.PurchaseTime = Convert.ToDateTime(row["purchase_time"].ToString());
                this.UseTime = Convert.ToDateTime(row["use_time"].ToString());
                this.UseYears = Convert.ToInt32(row["use_years"].ToString());
                this.PrincipalEmail = (string)row["principal_email"].ToString();
                this.Location = new System.Drawing.Point(Convert.ToInt32(row["X"].ToString()), Convert.ToInt32(row["Y"].ToString()));//屏幕坐标

                string decoderType = row["device_type"].ToString().Trim();
                // device_type is trimmed and used as the key into the static decoder type table.
                this.DeviceType = DecoderDevice.DecoderDeviceType.DecoderDeviceTypes[decoderType];
                this.SubnetMask = row["subnetmask"].ToString();
                this.GateWay = row["gateway"].ToString();
                // WebPage and IP are both taken from the ip_address column.
                this.WebPage = row["ip_address"].ToString();
                this.User = row["device_user_name"].ToString();
                this.IP = row["ip_address"].ToString();
                this.DICount = Convert.ToInt32(row["di_num"].ToString());
                this.DOCount = Convert.ToInt32(row["do_num"].ToString());
                this.PassWord = row["pswd"].ToString();
                this.ListenPort = Convert.ToInt32(row["listen_port"].ToString());
                this.OutportCount = Convert.ToInt32(row["outport_num"].ToString());
            }
            #endregion
            // Closes only a connection this method opened. If the caller's connection is no longer
            // open, it is reopened so the caller can continue.
            if (!DBConnected)
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }
            else if (!LocalClientApplication.Instance.CheckedConnected(LocalClientApplication.Instance.UserDBFilePath))
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
            }

            // Always returns null. The results reach callers through the properties set above.
            return null;
        }

        /// <summary>
        /// Base-class entry point. It passes false, so the load opens and closes its own
        /// connection.
        /// </summary>
        protected override DataRow InternalInitProperties()
        {
            return this.InternalInitProperties(false);

        }

        /// <summary>
        /// 删除自己
        /// </summary>
        protected internal override void InternalDelete()
        {
            // The shared basic record is deleted first, before the decoder row.
            LocalDeviceOperation.DeleteDeviceBasic(this);
            string deleteString = BasicDBService.GetString("Delete.Decoder");
            string sqlString = string.Format(deleteString, this.ID);
            LocalClientApplication.Instance.ConnectUserDBFile();
            // Links to other objects are cut only when the decoder row delete affects at least one
            // row. Otherwise the object stays attached in memory.
            if (((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sqlString) > 0)
            {
                #region 断开双方的引用
                // Each relation in which this device is a child is removed from its parent
                // device's Children, so the parents no longer list it.
                foreach (IDeviceRelation parent in this.Parents)
                {
                    parent.ParentDevice.Children.Remove(parent);
                }
                // Drops this device's own child relations. The children's Parents collections are
                // not touched in this method.
                this.Children.Clear();

                // ParentOffice is set to null after the removal, so a later delete skips this
                // step.
                if (this.ParentOffice != null)
                {
                    this.ParentOffice.Items.Remove(this);
                    this.ParentOffice = null;
                }


                #endregion
                LoggingService.Info(this.GetType().Name + ":" + this.Name + " InternalDelete.");

            }
        }

        public void BeginAsynConnect()
        {
            // Does nothing when there is no IP or the port is negative.
            if (string.IsNullOrEmpty(IP) || ListenPort < 0) return;
            // The connect runs on a new thread so that saving does not wait for the network call.
            // The lambda reads IP and ListenPort when it runs, not when the thread is created.
            Thread td = new Thread(() =>
            {
                LoggingService.Info("beging connect decoder" + IP + " " + ListenPort);
                // Reconnects only when the target changed since the last connect. For example, a
                // save that changes ListenPort from 8000 to 8001 reconnects, and a second save
                // with 8001 does not.
                if (oldListenPort != ListenPort || oldIP != IP)
                {
                    AgencyService.Proxy.ConnectToServer(IP, ListenPort);
                    oldIP = IP;
                    oldListenPort = ListenPort;
                }
            });
            td.Start();
        }
        /// <summary>
        /// 此方法只为cms定义获取解码器当期的状态
        /// </summary>
        /// <returns></returns>
        protected override ConnectionState InternalGetConnectionState()
        {
            // Always reports Offline, without checking the device.
            return ConnectionState.Offline;
        }
    }
}
