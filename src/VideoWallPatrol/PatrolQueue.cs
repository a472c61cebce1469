/*
 * A patrol queue holds an ordered camera list, the TV players to show the cameras on, an interval
 * in seconds and a play manager that does the rotating. Changing PatrolInterval passes the new
 * value on to the manager's timer. InternalSave writes the queue as one PatrolQueue row in the
 * local user database, with players and cameras flattened to strings, and InternalDelete removes
 * that row. Both open the connection before the command, close it afterwards and then call the
 * base implementation.
 */
using System;
using System.Collections.Generic;
using VideoWallPlay;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;

namespace VideoWallPatrol
{
    /// <summary>
    /// 巡视队列
    /// </summary>
    public class PatrolQueue : PatrolBaseItem
    {
        private int patrolInterval = 30;

        private PatrolPlayManager playManager;

        public PatrolQueue()
        {
            // The manager reads PatrolInterval in its constructor, so its timer starts at the
            // default 30 seconds.
            playManager = new PatrolPlayManager(this);
        }

        /// <summary>
        /// 巡视队列播放管理
        /// </summary>
        public PatrolPlayManager PlayManager
        {
            get
            {
                // Rebuilds the manager after Dispose has set it to null, so this getter never
                // returns null.
                if (playManager == null)
                {
                    playManager = new PatrolPlayManager(this);
                }
                return playManager;
            }
        }

        /// <summary>
        /// 获取或设置巡视位置列表
        /// </summary>
        private List<PatrolCamera> patrolCameraList = new List<PatrolCamera>();
        public List<PatrolCamera> PatrolCameraList
        {
            get { return patrolCameraList; }
            set { patrolCameraList = value; }
        }

        /// <summary>
        /// 获取或设置解码器通道列表
        /// </summary>
        private List<ITVPlayer> tvPlayerList = new List<ITVPlayer>();
        public List<ITVPlayer> TVPlayerList
        {
            get { return tvPlayerList; }
            set { tvPlayerList = value; }
        }

        #region 属性
        /// <summary>
        /// 获取或设置队列巡视时间
        /// </summary>
        public int PatrolInterval
        {
            get { return patrolInterval; }
            set 
            { 
                patrolInterval = value;
                if (playManager != null)
                {
                    // Keeps the timer in step with the stored interval.
                    playManager.SetInterval(patrolInterval);
                }
            }
        }
        #endregion

        #region 方法
       

        protected internal override string InternalSave()
        {
            string sql = "";
            // New rows get an ID built from the current local time in the format
            // yyyyMMddHHmmssffff, which is 18 digits.
            if (IsNew)
            {
                string newID;
                DateTime time = DateTime.Now;
                newID = time.ToString("yyyyMMddHHmmssffff");
                // Parent and ScreenWall must be set before saving, because their IDs are read
                // here; text values go through EscapeSql, while numbers are inserted as they are.
                sql = "insert into PatrolQueue(ID,QueueName,ParentID,ParentType,PatrolInterval,DecoderChannel,Camera,WallID) values('" + newID + "','" + EscapeSql(Name) + "','" + EscapeSql(Parent.ID) + "'," + ParentType + "," + patrolInterval + ",'" + EscapeSql(ConvertPlayerListToStr()) + "','" + EscapeSql(ConvertCmaeraListToStr()) + "','" + EscapeSql(ScreenWall.ID) + "')";
                // The item takes the generated ID, which is also what this method returns.
                base.ID = newID;
            }
            else
            {
                sql = "update PatrolQueue set QueueName='" + EscapeSql(Name) + "',ParentID='" + EscapeSql(Parent.ID) + "',ParentType=" + ParentType + ",WallID='" + EscapeSql(ScreenWall.ID) + "',PatrolInterval=" + patrolInterval + ",  DecoderChannel='" + EscapeSql(ConvertPlayerListToStr())
                    + "',Camera='" + EscapeSql(ConvertCmaeraListToStr()) + "' where ID='" + EscapeSql(ID) + "'";
            }
            // The connection is opened only for this one command and closed right after it.
            LocalClientApplication.Instance.ConnectUserDBFile();
            TORTAVIA.NetView.LocalDBService.LocalDBApplocation.Instance.ExeCommandNoQuery(sql);
            LocalClientApplication.Instance.CloseDBConnect();
            base.InternalSave();
            return base.ID;
        }

        protected internal override void InternalDelete()
        {
            string sql = "delete * from PatrolQueue where ID='" + EscapeSql(ID) + "'";
            LocalClientApplication.Instance.ConnectUserDBFile();
            TORTAVIA.NetView.LocalDBService.LocalDBApplocation.Instance.ExeCommandNoQuery(sql);
            LocalClientApplication.Instance.CloseDBConnect();
            base.InternalDelete();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling single quotes keeps a value inside its SQL string literal, so it's becomes
            // it''s; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// 转换解码器列表为字符串
        /// </summary>
        /// <returns></returns>
        private string ConvertPlayerListToStr()
        {
            string str = "";
            foreach (ITVPlayer player in tvPlayerList)
            {
                if (player.DecodeChannel != null)
                {
                    // Each player with a decode channel adds one [ip:port,channelId] block with no
                    // separator; players without a channel are skipped, so there can be fewer
                    // blocks than players.
                    str += "[" + player.DecodeChannel.OutputChannel.DecoderDevice.IP + ":" + player.DecodeChannel.OutputChannel.DecoderDevice.ListenPort + "," + player.DecodeChannel.ID + "]";
                }
            }
            return str;
        }

        /// <summary>
        /// 转换摄像头列表为字符串
        /// </summary>
        /// <returns></returns>
        private string ConvertCmaeraListToStr()
        {
            string str = "";
            foreach (PatrolCamera cam in patrolCameraList)
            {
                // Each camera adds its encoder's IP and its own port followed by a comma, so two
                // cameras give ip1:port1,ip2:port2, before the trim.
                str += ((EncoderChildrenDevice)cam.Camera).EncoderDevice.IP + ":" + ((EncoderChildrenDevice)cam.Camera).Port + ",";
            }
            if (!String.IsNullOrEmpty(str))
            {
                // Only the trailing comma is removed; an empty list stays an empty string.
                str = str.Remove(str.LastIndexOf(','));
            }
            return str;
        }

        /// <summary>
        /// 相关资源释放
        /// </summary>
        public override void Dispose()
        {
            if (playManager != null)
            {
                // Stops and disposes the timer; the null lets the PlayManager getter build a fresh
                // manager if it is used afterwards.
                playManager.Dispose();
                playManager = null;
            }
            base.Dispose();
        }
        #endregion
    }
}
