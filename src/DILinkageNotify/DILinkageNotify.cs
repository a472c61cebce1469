/*
 * Links a switch-input alarm to a list of cameras, stored as one string. On first read of
 * CameraOperations, XMLOperation parses the string into CameraOperation entries, and the list is
 * cached until CameraLinkage is assigned again. On each alarm, DoNotify looks up every listed
 * camera by ID among all CameraDevice items, attaches it to that entry's own CameraLinkageNotify
 * and passes the event on. As a result, both the occurrence and the clearance of an alarm reach
 * the same per-camera linkage object.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace DILinkageNotify
{
    /// <summary>
    /// 开关量联动：开关量告警时让选中的摄像头弹出视频窗口、抓拍或录像。
    /// 联动的摄像头列表以XML字符串保存在CameraLinkage中（见XMLOperation）。
    /// </summary>
    [LinkageDeviceType(typeof(DIDevice))]
    [DefaultLinkageNotifyUIInfo(typeof(DILinkageNotifyUIInfo))]
    public class DILinkageNotify : ILinkageNotify, IIDName
    {
        /// <summary>
        /// The registrar given at construction, returned unchanged by Register.
        /// </summary>
        private ILinkageNotifyRegister m_Register;
        private string m_CameraLinkage = "";
        //由CameraLinkage解析出的摄像头联动；同一个摄像头联动对象处理告警的产生和清除
        private IList<CameraOperation> m_CameraOperations;
        private object m_Data;

        public DILinkageNotify(ILinkageNotifyRegister Register)
        {
            m_Register = Register;
        }

        /// <summary>
        /// 联动的摄像头列表，格式为&lt;CameraList&gt;&lt;Camera CameraID IsPopupWindow IsCapture IsRecord/&gt;&lt;/CameraList&gt;。
        /// </summary>
        [LocalSaved]
        public string CameraLinkage
        {
            get { return m_CameraLinkage; }
            set
            {
                // Null becomes an empty string so the parser never receives null. Dropping the
                // cache forces a re-parse, which replaces every per-camera CameraLinkageNotify
                // with a new one.
                m_CameraLinkage = value == null ? "" : value;
                m_CameraOperations = null;
            }
        }

        /// <summary>
        /// 联动的摄像头
        /// </summary>
        public IList<CameraOperation> CameraOperations
        {
            get
            {
                if (m_CameraOperations == null)
                {
                    // The cached list is reused across calls. Any state a CameraLinkageNotify
                    // holds between an alarm's occurrence and its clearance therefore lasts only
                    // until CameraLinkage is reassigned.
                    m_CameraOperations = XMLOperation.ConvertStringToLinkage(m_CameraLinkage);
                }
                return m_CameraOperations;
            }
        }

        #region ILinkageNotify 成员

        public ILinkageNotifyRegister Register
        {
            get { return m_Register; }
        }

        public string Description
        {
            get { return DILinkageNotifyString.DILinkageNotifyDescription; }
        }

        /// <summary>
        /// 告警清除时摄像头联动关闭视频窗口、停止录像，所以总是响应告警清除。
        /// </summary>
        [LocalSaved]
        public bool IsNotifyAlarmElimination
        {
            // The setter ignores its value, so a saved false cannot turn off handling of alarm
            // clearance.
            get { return true; }
            set { }
        }

        /// <summary>
        /// 对每个联动的摄像头执行它的摄像头联动。
        /// </summary>
        public void DoNotify(AlarmEventArgs e)
        {
            // The camera collection is fetched on every notification, so cameras added or removed
            // between alarms are seen.
            IDNameCollection<CameraDevice> cameras = ModuleManager.Instance.GetAllItems<CameraDevice>();
            foreach (CameraOperation cameraOperation in CameraOperations)
            {
                CameraDevice camera = cameras[cameraOperation.CameraID];
                // A null result is treated as an ID with no matching camera; that entry is logged
                // and skipped, and the remaining entries still run.
                if (camera == null)
                {
                    LoggingService.Warn("DI Linkage: camera not found: " + cameraOperation.CameraID);
                    continue;
                }
                // The device is attached just before each notification, so the entry always uses
                // the camera object currently held by the module.
                cameraOperation.CameraLinkageNotify.CameraDevice = camera;
                cameraOperation.CameraLinkageNotify.DoNotify(e);
            }
        }

        #endregion

        public override string ToString()
        {
            return DILinkageNotifyString.DILinkageNotifyDescription;
        }

        #region IIDName 成员

        public string ID
        {
            get { return DILinkageNotifyString.DILinkageNotify; }
        }

        public string Name
        {
            get { return DILinkageNotifyString.DILinkageNotifyName; }
        }

        #endregion

        public object Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }
    }

    /// <summary>
    /// 一个摄像头的联动：摄像头ID和对它执行的摄像头联动（弹出窗口、抓拍、录像）。
    /// </summary>
    public class CameraOperation
    {
        private string m_CameraID;
        /// <summary>
        /// Each entry owns its own CameraLinkageNotify, created with default settings.
        /// </summary>
        private CameraLinkageNotify.CameraLinkageNotify m_CameraLinkageNotify = new CameraLinkageNotify.CameraLinkageNotify();

        public CameraOperation(string cameraID)
        {
            m_CameraID = cameraID;
        }

        public string CameraID
        {
            get { return m_CameraID; }
        }

        public CameraLinkageNotify.CameraLinkageNotify CameraLinkageNotify
        {
            get { return m_CameraLinkageNotify; }
        }
    }
}
