/*
 * Local-database implementation of a screen wall made of screens, where each screen may be tied to
 * a range of decode channels on a decoder. The wall row is saved, loaded and deleted through SQL
 * templates from BasicDBService.GetString, and the per-screen rows live in a separate table
 * handled the same way. Loading the wall also rebuilds the m_Screens collection from the database
 * and links each screen to a decoder found through ModuleManager. Methods with a connected flag
 * reuse a connection the caller has opened, while the others bracket their work with
 * ConnectUserDBFile and CloseDBConnect. SaveScreens saves the wall first and then writes all
 * screens in one batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.LocalDBService;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    public class LocalScreenWall : ScreenWall
    {        
        /// <summary>
        /// Stored in the width column and loaded from it on refresh. The setter accepts any value.
        /// </summary>
        private int width = 0;//大屏右下角X坐标
        /// <summary>
        /// Stored in the height column and loaded from it on refresh. No bounds are checked.
        /// </summary>
        private int height = 0;//大屏右下角Y坐标

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public LocalScreenWall()
        {
            this.PrivilegeFlag = "1111111";
        }

        public LocalScreenWall(Office o)
        {
            this.ParentOffice = o;
            this.PrivilegeFlag = "1111111";
        }
        #region IDeviceInfo 成员

        /// <summary>
        ///  内部用变更配置，由子类去实现其实体的各自的保存方法
        /// </summary>
        /// <returns></returns>
        protected internal override string InternalSave()
        {
            // A new wall gets a basic record and a wall row; an existing wall has both updated.
            // Unlike the decoder, this returns the wall's ID and starts no network connection.
            string sqlString;                        
            //判断是新建出来还是修改出来的对象
            if (this.IsNew)
            {
                //设备基本信息
                LocalDeviceOperation.CreateDeviceBasicInfo(this);

                //大屏信息
                LocalClientApplication.Instance.ConnectUserDBFile();
                string screenFormatString = BasicDBService.GetString("Insert.ScreenWall");
                // The argument order must match the Insert.ScreenWall template. Manufacture must
                // be set, or reading Manufacture.ID throws a NullReferenceException.
                sqlString = string.Format(screenFormatString, this.ID,
                                                                               Convert.ToInt32(this.DeviceUseState),
                                                                                Convert.ToInt32(this.ConnectMode),
                                                                               this.DeviceModel,
                                                                               this.Manufacture.ID,
                                                                               this.PurchaseTime.ToString("yyyy-MM-dd"),
                                                                               this.UseTime.ToString("yyyy-MM-dd"),
                                                                               this.UseYears,
                                                                               this.InstallSite,
                                                                               this.Principal,
                                                                               this.PrincipalPhone,
                                                                               this.PrincipalEmail,
                                                                               this.Location.X,
                                                                               this.Location.Y,
                                                                               this.width,
                                                                               this.height);
                LocalClientApplication.Instance.ConnectUserDBFile();
                // The wall joins its office's Items only if the insert affects at least one row.
                if (((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sqlString) > 0)
                {
                    ((Office)this.ParentOffice).Items.Add(this as SubItem);
                }
                LocalClientApplication.Instance.CloseDBConnect();
            }
            else
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
                LocalDeviceOperation.UpdateDeviceBasicInfo(this);
                string screenCommandString;
                //大屏信息
                string screenFormatString = BasicDBService.GetString("Update.ScreenWall");
                // Same values in the same order, filled into the Update.ScreenWall template. The
                // affected-row count isn't checked here.
                screenCommandString = string.Format(screenFormatString, this.ID,
                                                                             Convert.ToInt32(this.DeviceUseState),
                                                                              Convert.ToInt32(this.ConnectMode),
                                                                             this.DeviceModel,
                                                                             this.Manufacture.ID,
                                                                             this.PurchaseTime.ToString("yyyy-MM-dd"),
                                                                             this.UseTime.ToString("yyyy-MM-dd"),
                                                                             this.UseYears,
                                                                             this.InstallSite,
                                                                             this.Principal,
                                                                             this.PrincipalPhone,
                                                                             this.PrincipalEmail,
                                                                             this.Location.X,
                                                                             this.Location.Y,
                                                                             this.width,
                                                                             this.height);


                ((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(screenCommandString);
                LocalClientApplication.Instance.CloseDBConnect();

            }
            return this.ID;
        }
        #endregion
        /// <summary>
        /// 内部用的删除方法
        /// </summary>
        protected internal override void InternalDelete()
        {
            //删除大屏设备
            LocalDeviceOperation.DeleteDeviceBasic(this);
            LocalClientApplication.Instance.ConnectUserDBFile();
            string deleteString = BasicDBService.GetString("Delete.ScreenWall");
            // The wall row delete's affected-row count isn't checked. The in-memory links below
            // are cut in every case.
            string sqlString = string.Format(deleteString, this.ID);
            ((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sqlString);

            //断开双方的引用
            foreach (IDeviceRelation parent in this.Parents)
            {
                // Removes each parent's relation to this wall, so no parent device keeps listing
                // it.
                parent.ParentDevice.Children.Remove(parent);
            }
            this.Children.Clear();

            if (this.ParentOffice != null)
            {
                // Cleared after removal so the office link is not removed twice.
                this.ParentOffice.Items.Remove(this);
                this.ParentOffice = null;
            }

            //删除此大屏所有的画面
            while (this.m_Screens.Count > 0)
            {
                // Always takes the first screen, because DeleteScreen removes it from m_Screens
                // and a foreach would be invalidated by that change. Passing true reuses the
                // connection opened above, so each screen row is deleted without reopening.
                this.DeleteScreen(this.m_Screens[0], true);
            }

            // Closes the connection opened before the wall row delete, once all screen rows are
            // gone.
            LocalClientApplication.Instance.CloseDBConnect();
            LoggingService.Info(this.GetType().Name + ":" + this.Name + " InternalDelete.");
        }
        /// <summary>
        /// With force, an unsaved wall is skipped; any other wall is reloaded, marked refreshed,
        /// and ItemUpdated is raised. Without force, it reloads only if the wall was never
        /// refreshed, and it neither sets IsRefreshed nor raises the event.
        /// </summary>
        public void Refresh(bool force,bool DBConnected)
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
        /// 内部用的RefreshProperty方法
        /// </summary>
        private DataRow InternalInitProperties(bool dBConnected)
        {
            // Opens a connection only if the caller has none.
            if (!dBConnected)
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
            }
             
            string queryString = BasicDBService.GetString("Search.ScreenWall");
            string sqlString = string.Format(queryString, this.ID);
            DataTable table = ((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandReader(sqlString);

            #region 获取大屏显示控制器的信息
            // Only the first row is used. An empty result keeps the current properties, but the
            // screen list below is still reloaded.
            if (table != null && table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                this.DeviceUseState = (DeviceState)Convert.ToInt32(row["device_use_state"].ToString());
                this.ParentOfficeID = row["OfficeID"].ToString();
                this.Name = row["Name"].ToString();
                this.ConnectMode = ((ConnectMode)Convert.ToInt32(row["connect_mode"].ToString()));
                this.DeviceModel = row["device_model"].ToString();
                // Trimmed so the lookup key matches exactly. Unlike the decoder, this always asks
                // GetManufacturesByType and not the cached dictionary.
                string id = row["manufacture_id"].ToString().Trim();
                this.Manufacture = Manufacture.GetManufacturesByType(DeviceKind)[id];

                this.InstallSite = row["install_site"].ToString();
                this.Principal = row["device_principal"].ToString();
                this.PrincipalPhone = row["principal_tel"].ToString();
                this.PurchaseTime = Convert.ToDateTime(row["purchase_time"].ToString());
                this.UseTime = Convert.ToDateTime(row["use_time"].ToString());
                this.UseYears = Convert.ToInt32(row["use_years"].ToString());
                this.PrincipalEmail = (string)row["principal_email"].ToString();
                this.Location = new System.Drawing.Point(Convert.ToInt32(row["X"].ToString()), Convert.ToInt32(row["Y"].ToString()));//屏幕坐标

                // AlarmTime, height and width are read as text. Empty or non-numeric values make
                // Convert.ToInt32 throw.
                this.AlarmTime = Convert.ToInt32(row["AlarmTime"].ToString());
                this.height = Convert.ToInt32(row["height"].ToString());
                this.width = Convert.ToInt32(row["width"].ToString());


            }
            #endregion
            // Closes only a connection this method opened. If the caller's connection is no longer
            // open, it is reopened.
            if (!dBConnected)
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }
            else if (!LocalClientApplication.Instance.CheckedConnected(LocalClientApplication.Instance.UserDBFilePath))
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
            }
            // Screens are loaded after the close above. When dBConnected is false, GetScreenConfig
            // opens and closes its own connection.
            this.GetScreenConfig(dBConnected);

            // Always returns null. Callers read the loaded properties instead.
            return null;
        }

        protected override DataRow InternalInitProperties()
        {
            return this.InternalInitProperties(false);            
        }

        /// <summary>
        /// 去取屏幕的配置信息
        /// </summary>
        /// <param name="connected"></param>
        private void GetScreenConfig(bool connected)
        {
            // Opens and closes its own connection only when the caller doesn't hold one. The
            // result table is already in memory before the close, so the loop below needs no
            // connection.
            if (!connected)
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
            }
            string queryString = BasicDBService.GetString("Search.Screens");
            string sqlString = string.Format(queryString, this.ID);
            DataTable table = ((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandReader(sqlString);
            if (!connected)
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }

            // Created on the first load. After that, the same collection is cleared and refilled,
            // so anyone holding a reference sees the new screens.
            if (this.m_Screens == null)
                this.m_Screens = new EditableCollection<SingleScreen>();

            this.m_Screens.Clear();

            if (table != null && table.Rows.Count > 0)
            {                
                foreach (DataRow row in table.Rows)
                {
                    // The screen is added to the collection before its fields are filled.
                    SingleScreen screen = new SingleScreen(this);
                    this.m_Screens.Add(screen);
                    screen.ID = row["ID"].ToString();
                    // The x, y, x2 and y2 columns become left, top, right and bottom.
                    screen.Bounds.Left = Convert.ToInt32(row["x"].ToString());
                    screen.Bounds.Top = Convert.ToInt32(row["y"].ToString());
                    screen.Bounds.Right = Convert.ToInt32(row["x2"].ToString());
                    screen.Bounds.Bottom = Convert.ToInt32(row["y2"].ToString());
                    // is_alarmrect is optional. Without the column, AlarmRect keeps its default,
                    // and an empty value counts as 0.
                    if (table.Columns.Contains("is_alarmrect"))
                    {
                        string alarmRect = row["is_alarmrect"].ToString();
                        screen.AlarmRect = Convert.ToInt32(alarmRect == "" ? "0" : alarmRect);
                    }

                    string outputNum = row["output_num"].ToString();
                    // The decoder list is fetched for every row and indexed by the trimmed
                    // decoder_id. A screen whose decoder isn't found gets no OutputChannel.
                    IDNameCollection<DecoderDevice> decoders = ModuleManager.Instance.GetAllItems<DecoderDevice>();
                    DecoderDevice decoder = decoders[row["decoder_id"].ToString().Trim()];
                    if (decoder != null)
                    {
                        screen.OutputChannel = new OutputChannel(decoder, outputNum);
                        // output_num must be an integer, or int.Parse throws.
                        int firstChannel = int.Parse(outputNum);
                        int channelCount = Convert.ToInt32(row["nos"].ToString());
                        // Creates nos decode channels numbered upward from output_num. For
                        // example, output_num 3 and nos 4 give channels 3, 4, 5 and 6, and a nos
                        // of 0 or less gives none.
                        for (int n = firstChannel; n < firstChannel + channelCount; n++)
                        {
                            DecodeChannel channel = new DecodeChannel(screen.OutputChannel, n.ToString());
                            screen.OutputChannel.DecodeChannels.Add(channel);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 去取屏幕的配置信息
        /// </summary>
        protected override void GetScreenConfig()
        {
            // Base-class entry point. It always opens and closes its own connection.
            this.GetScreenConfig(false);
        }
        /// <summary>
        /// Deletes the screen's row by its ID and then removes the screen from m_Screens if it is
        /// there. A connected value of true means the caller holds the connection and closes it
        /// later. The row delete runs even when the screen isn't in the collection.
        /// </summary>
        public void DeleteScreen(SingleScreen screen, bool connected)
        {
            if (!connected)
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
            }
            string screemSql = BasicDBService.GetString("Delete.Screens");
            string commandString = string.Format(screemSql, screen.ID);
            ((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(commandString);
            if (!connected)
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }

            if (m_Screens.Contains(screen))
                m_Screens.Remove(screen);
        }
        /// <summary>
        /// 保存对大屏画面的变更
        /// </summary>
        public override void SaveScreens()
        {
            if (this.Screens.Count >= 0)
            {
                // Saves the wall itself first. InternalSave opens and closes its own connection,
                // and for a new wall it creates the row that the screen rows name by ID.
                InternalSave();
                // All statements are built first and then executed together in one call below.
                List<string> sqlItemList = new List<string>();
                for (int i = 0; i < this.Screens.Count; i++)
                {
                    
                    SingleScreen screen = m_Screens[i];
                    string sqlString = "";

                    if(String.IsNullOrEmpty(screen.ID))
                    {
                        // A new screen gets an ID made of the current time to ten-thousandths of a
                        // second plus the loop index. For example, index 2 appends 2 to the
                        // timestamp digits, which keeps screens created in the same tick apart.
                        String sGuid = DateTime.Now.ToString("yyyyMMddHHmmssffff") + i.ToString();

                        string insertString = BasicDBService.GetString("Insert.Screens");
                        // A screen without an output channel stores empty decoder and channel IDs
                        // and zeros for the channel count and AlarmRect.
                        if (screen.OutputChannel == null)
                        {
                            sqlString = string.Format(insertString,
                                                     sGuid,
                                                     this.ID,
                                                     screen.Bounds.Left,
                                                     screen.Bounds.Top,
                                                     screen.Bounds.Right,
                                                     screen.Bounds.Bottom,
                                                     "",
                                                     "",
                                                     0,
                                                     0);
                        }
                        else
                        {
                            // Stores the decoder ID, the first output channel ID and the number of
                            // decode channels, which loading turns back into a channel range.
                            sqlString = string.Format(insertString,
                                                     sGuid,
                                                     this.ID,
                                                     screen.Bounds.Left,
                                                     screen.Bounds.Top,
                                                     screen.Bounds.Right,
                                                     screen.Bounds.Bottom,
                                                     screen.OutputChannel.DecoderDevice.ID,
                                                     screen.OutputChannel.ID,
                                                     screen.OutputChannel.DecodeChannels.Count,
                                                     screen.AlarmRect);
                        }
                        // The ID is assigned in memory so the next save takes the update branch.
                        screen.ID = sGuid;
                    }
                    else
                    {
                        // The update identifies the row by the screen ID alone, and the wall ID is
                        // not among its arguments.
                        string updateString = BasicDBService.GetString("Update.Screens");
                        if (screen.OutputChannel == null)
                        {
                            sqlString = string.Format(updateString,
                                                        screen.ID,
                                                        screen.Bounds.Left,
                                                        screen.Bounds.Top,
                                                        screen.Bounds.Right,
                                                        screen.Bounds.Bottom,
                                                        "",
                                                        "",
                                                        0,
                                                        0);
                        }
                        else
                        {
                            sqlString = string.Format(updateString,
                                                        screen.ID,
                                                        screen.Bounds.Left,
                                                        screen.Bounds.Top,
                                                        screen.Bounds.Right,
                                                        screen.Bounds.Bottom,
                                                        screen.OutputChannel.DecoderDevice.ID,
                                                        screen.OutputChannel.ID,
                                                        screen.OutputChannel.DecodeChannels.Count,
                                                        screen.AlarmRect);
                        }
                    }
                    sqlItemList.Add(sqlString);
                }

                // Opened only after InternalSave has closed its own connection.
                LocalClientApplication.Instance.ConnectUserDBFile();

                ((LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sqlItemList);
                // ItemUpdated is raised after the batch runs and before the connection is closed.
                this.OnItemUpdated();
                LocalClientApplication.Instance.CloseDBConnect();
            }
        }
        }
}
