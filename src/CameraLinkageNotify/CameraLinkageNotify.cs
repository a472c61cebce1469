/*
 * Reacts to a camera alarm by showing free disk space, opening or closing the linked video window,
 * and starting or stopping linked recording and picture capture. DoNotify picks the camera and
 * stores an AlarmLinkageEventArgs in a field, then hands InternalDoNotify to the first open form's
 * thread, or calls it directly when no form is open. Each camera action is done by objects built
 * from the "/Zxvnms/AlarmLinkage/CameraLinkageOperator" add-in path: their public methods are
 * found by name through reflection and passed the stored event args. Two System.Timers timers
 * limit how long recording runs and repeat captures, using settings copied from
 * CameraLinkageNotifyConfigService at construction.
 */
using System;
using TORTAVIA.NetView.Module;
using System.Threading;
using System.Timers;
using TORTAVIA.NetView.Module.Entity;
using Timer = System.Timers.Timer;
using ICSharpCode.Core;
using System.Windows.Forms;
using System.Reflection;


namespace CameraLinkageNotify
{
	[LinkageDeviceType(typeof(CameraDevice))]
	[DefaultLinkageNotifyUIInfo(typeof(CameraLinkageNotifyUIInfo))]
	public class CameraLinkageNotify : ILinkageNotify, IIDName
	{
		#region 配置属性
		/// <summary>
		/// Besides controlling the window, this gates recording and capture too, because
		/// InternalDoNotify returns before them when it is false.
		/// </summary>
		private bool m_IsPopupWindow;
		[LocalSaved]
		public bool IsPopupWindow
		{
			get { return m_IsPopupWindow; }
			set { m_IsPopupWindow = value; }
		}

		/// <summary>
		/// Read only when an alarm clears; it decides whether operators get
		/// StopPlayAlarmLinkedCameraVideo.
		/// </summary>
		private bool m_IsCloseWindow;
		[LocalSaved]
		public bool IsCloseWindow
		{
			get { return m_IsCloseWindow; }
			set { m_IsCloseWindow = value; }
		}

		private bool m_IsCapture;
		[LocalSaved]
		public bool IsCapture
		{
			get { return m_IsCapture; }
			set { m_IsCapture = value; }
		}

		private bool m_IsRecord;
		[LocalSaved]
		public bool IsRecord
		{
			get { return m_IsRecord; }
			set { m_IsRecord = value; }
		}

		/// <summary>
		/// Multiple starts timer-driven repeated capture; any other value takes one picture at
		/// once.
		/// </summary>
		private CaptureType m_CaptureType;
		[LocalSaved]
		public CaptureType CaptureType
		{
			get { return m_CaptureType; }
			set { m_CaptureType = value; }
		}

		/// <summary>
		/// In seconds; Capture multiplies it by 1000 for Timer.Interval, so 2 gives 2000 ms.
		/// </summary>
		private int m_CaptureInterval;

		[LocalSaved]
		public int CaptureInterval
		{
			get { return m_CaptureInterval; }
			set { m_CaptureInterval = value; }
		}


		/// <summary>
		/// Copied into m_CaptureCount on each alarm. With interval 2 and MaxCapture 3, pictures are
		/// taken at about 2, 4 and 6 seconds, and the tick at 8 seconds finds the count at 0 and
		/// stops the timer.
		/// </summary>
		private int m_MaxCapture;

		[LocalSaved]
		public int MaxCapture
		{
			get { return m_MaxCapture; }
			set { m_MaxCapture = value; }
		}

		/// <summary>
		/// Recording length in seconds; 5 becomes a 5000 ms one-shot timer that stops the
		/// recording.
		/// </summary>
		private int m_MaxRecord;

		[LocalSaved]
		public int MaxRecord
		{
			get { return m_MaxRecord; }
			set { m_MaxRecord = value; }
		}

		#endregion

		/// <summary>
		/// Set only by the constructor that takes a register; the parameterless constructor leaves
		/// it null.
		/// </summary>
		private ILinkageNotifyRegister m_Register;

		/// <summary>
		/// Filled from the first alarm's device when null and overwritten in InternalDoNotify, so
		/// later alarms keep using that camera.
		/// </summary>
		private CameraDevice m_CameraDevice;
		public CameraDevice CameraDevice
		{
			get { return m_CameraDevice; }
			set { m_CameraDevice = value; }
		}

		//当前抓拍计数器
		int m_CaptureCount;

		#region 私有变量声明
		/// <summary>
		/// Both timers are created on first use and reused by later alarms.
		/// </summary>
		Timer timerForCapture;
		Timer timerForRecord;

		/// <summary>
		/// Taken only by the capture timer's Elapsed handler, around the read and decrement of
		/// m_CaptureCount.
		/// </summary>
		object thisLock = new object();

		/// <summary>
		/// Replaced on every DoNotify; operator calls, including those made later from timer
		/// callbacks, pass whatever this field holds at that moment.
		/// </summary>
		private AlarmLinkageEventArgs m_AlarmLinkageEventArgs;
		#endregion

		#region 构造
		public CameraLinkageNotify()
		{
			// Copies the current static settings, so later changes in the config service reach
			// only instances built afterwards.
			LoadFromDefault();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CameraLinkageNotify"/> class.
		/// </summary>
		/// <param name="Register">The register.</param>
		public CameraLinkageNotify(ILinkageNotifyRegister Register)
			: this()
		{
			m_Register = Register;
		}
		#endregion

		#region 其他 不需要外部访问的方法
		/// <summary>
		/// Loads from default.
		/// </summary>
		private void LoadFromDefault()
		{
			// Reading the config class first runs its static constructor, which loads the values
			// from the user's properties.
			m_IsPopupWindow=CameraLinkageNotifyConfigService.isPopupWindow;
			m_IsCloseWindow = CameraLinkageNotifyConfigService.isCloseWindow;
			m_IsCapture = CameraLinkageNotifyConfigService.isCapture;
			m_IsRecord = CameraLinkageNotifyConfigService.isRecord;
			m_CaptureType = CameraLinkageNotifyConfigService.captureType;
			m_CaptureInterval = CameraLinkageNotifyConfigService.captureInterval;
			m_MaxCapture = CameraLinkageNotifyConfigService.maxCapture;
			m_MaxRecord = CameraLinkageNotifyConfigService.maxRecord;
		}




		#endregion

		#region ILinkageNotify 成员

		/// <summary>
		/// 联动的注册声明
		/// </summary>
		/// <value>The register.</value>
		public ILinkageNotifyRegister Register
		{
			get
			{
				return m_Register;
			}
		}

		/// <summary>
		/// 联动动作触发
		/// </summary>
		/// <param name="e">触发联动的告警事件</param>
		public void DoNotify(AlarmEventArgs e)
		{
			// 告警确认不触发摄像头联动
			if (e.IsConfirmAction)
			{
				return;
			}
			if (m_CameraDevice==null)
			{
				// Stays null when the alarm's device is not a CameraDevice, and InternalDoNotify
				// then returns without acting.
				m_CameraDevice = GetACameraDevice(e);
			}

			// Built before dispatch so the queued InternalDoNotify and every operator call see
			// these args.
			m_AlarmLinkageEventArgs = new AlarmLinkageEventArgs(m_CameraDevice, e);


			// e.State is the occurred flag: true takes the alarm-raised branches, false the
			// alarm-cleared ones.
			DoNotify(m_CameraDevice, e.State);
		}
		#endregion

		/// <summary>
		/// Matches InternalDoNotify's signature so InternalInvoke can run it through DynamicInvoke
		/// or BeginInvoke.
		/// </summary>
		delegate void InvokedNotifyMethod(CameraDevice cd, Boolean isAlarmOccured);

		private void DoNotify(CameraDevice cd, Boolean isAlarmOccured)
		{
			// When a form is open, BeginInvoke only queues the call, so exceptions thrown inside
			// InternalDoNotify do not reach this catch.
			try
			{
				LoggingService.Debug("摄像头联动");//摄像头联动
				InvokedNotifyMethod method = new InvokedNotifyMethod(InternalDoNotify);
				this.InternalInvoke(method, cd, isAlarmOccured);
			}
			catch (Exception e)
			{
				MessageService.ShowError(e.ToString());
			}
		}

		/// <summary>
		/// With no open form it runs the delegate on the calling thread and returns its result;
		/// otherwise it queues it on the first open form's thread and returns the IAsyncResult
		/// without waiting.
		/// </summary>
		private object InternalInvoke(Delegate method, params object[] args)
		{
			if (Application.OpenForms.Count < 1)
			{
				return method.DynamicInvoke(args);
			}

			Form form = Application.OpenForms[0] as Form;
			return form.BeginInvoke(method, args);
		}

		#region POST

		public void InternalDoNotify(CameraDevice cd, Boolean isAlarmOccured)
		{
			// The camera passed in replaces the field before the null check.
			this.m_CameraDevice = cd;
			if (m_CameraDevice == null)
			{
				return;
			}

			//剩余磁盘空间展示
			DiskInfo.DisplayFreeSpace(m_CameraDevice);
			//告警产生或者告警消除时设置视频窗口状态
			PopupVideoWindow(isAlarmOccured);
			//所有设置都是关于视频窗口的时策略就此打住
			if (m_IsPopupWindow == false)
			{
				return;
			}
			//判断是否录像
			if (m_IsRecord)
			{
				//进行录像操作
				Record(isAlarmOccured);
			}

			//判断是否拍照
			if (m_IsCapture)
			{
				//进行拍照操作
				Capture(isAlarmOccured);
			}
		}
		#endregion

		#region ILinkageNotify 成员


		public string Description
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Always true; the setter drops any value assigned.
		/// </summary>
		[LocalSaved]
		public bool IsNotifyAlarmElimination
		{
			get
			{
				//摄像头联动动作默认都会响应告警恢复事件。
				return true;
			}
			set
			{
			}
		}

		#endregion

		#region 联动动作方法

		/// <summary>
		/// Returns the alarm's device when it is a CameraDevice, otherwise null.
		/// </summary>
		private CameraDevice GetACameraDevice(AlarmEventArgs e)
		{
			if (e.Alarm.Device is CameraDevice)
			{
				CameraDevice device = (e.Alarm.Device as CameraDevice);
				return device;
			}
			return null;
		}

		/// <summary>
		/// 开启或者关闭摄像头设备画面窗口
		/// </summary>
		/// <param name="isAlarmOccured">if set to <c>true</c> [is alarm occured].</param>
		private void PopupVideoWindow(Boolean isAlarmOccured)
		{
			if (isAlarmOccured)
			{
				//告警发生时
				if (m_IsPopupWindow)
				{
                    try
                    {
                        // Each built object is searched for a public method by name; break stops
                        // after the first match per object, and every object found gets the call.
                        foreach (object obj in AddInTree.BuildItems("/Zxvnms/AlarmLinkage/CameraLinkageOperator", null, false))
                        {
                            Type t = obj.GetType();

                            MethodInfo[] methods = t.GetMethods();
                            foreach (MethodInfo mif in methods)
                            {
                                if ((mif.IsPublic) && (mif.Name == "PlayAlarmLinkedCameraVideo"))
                                {
                                    mif.Invoke(obj, new object[] { m_AlarmLinkageEventArgs });
                                    break;
                                }
                            }
						}
                    }
                    catch(Exception e)
                    {
                        // Errors are only logged, so recording and capture still run after a
                        // failed window open.
                        LoggingService.Error(e);
                    }

                    // Blocks the thread running InternalDoNotify for 500 ms, the form's UI thread
                    // when one is open, before recording and capture start.
                    Thread.Sleep(500);
				}
			}
			else
			{
				//告警消除时
				if (m_IsCloseWindow)
				{
                    // Unlike the opening branch, this loop has no try, so an operator exception
                    // leaves InternalDoNotify; there is no break, so every public method with that
                    // name is invoked.
                    foreach (object obj in AddInTree.BuildItems("/Zxvnms/AlarmLinkage/CameraLinkageOperator", null, false))
                    {
                        Type t = obj.GetType();

                        MethodInfo[] methods = t.GetMethods();
                        foreach (MethodInfo mif in methods)
                        {
                            if ((mif.IsPublic) && (mif.Name == "StopPlayAlarmLinkedCameraVideo"))
                            {
                                mif.Invoke(obj, new object[] { m_AlarmLinkageEventArgs });
                            }
                        }
                    }
				}
			}
		}

		/// <summary>
		/// 进行单抓拍或者多抓拍
		/// </summary>
        private void Capture(Boolean isAlarmOccured)
		{
			if (isAlarmOccured)
			{
				//告警发生时
                if (m_CaptureType == CaptureType.Multiple)
                {
                    if (timerForCapture != null)
                    {
                        // Stopping an existing timer lets a new alarm restart both the count and
                        // the interval.
                        timerForCapture.Stop();
                    }
                    else
                    {
                        //软件连拍
                        timerForCapture = new Timer();
                        timerForCapture.Elapsed += new ElapsedEventHandler(CaptureSinglePicture);
                        timerForCapture.AutoReset = true;
                    }


                    m_CaptureCount = m_MaxCapture;
                    // System.Timers.Timer rejects an Interval of zero or less, so CaptureInterval
                    // must be positive here.
                    timerForCapture.Interval = m_CaptureInterval * 1000;
                    timerForCapture.Start();
                }
                else
                {
                    // Single mode takes one picture right away on the current thread.
                    CaptureSinglePicture();
                }
			}
			else
			{
				//告警清除时
                if (m_CaptureType == CaptureType.Multiple)
                {
                    if (timerForCapture != null)
                    {
                        // Clearing only stops the timer; the count is reset at the next alarm.
                        timerForCapture.Stop();
                    }
                }
			}
		}



		/// <summary>
		/// 联动录像
		/// </summary>
        private void Record(Boolean isAlarmOccured)
		{
			if (isAlarmOccured)
			{
				if (timerForRecord != null)
				{
					timerForRecord.Stop();
				}
				else
				{
					timerForRecord = new Timer();
					// One-shot: the timeout fires once per Start.
					timerForRecord.AutoReset = false;
					timerForRecord.Elapsed += new ElapsedEventHandler(StopRecordWhenTimeOut);
				}
                // Recording is started through the operators before the stop timer is armed.
                foreach (object obj in AddInTree.BuildItems("/Zxvnms/AlarmLinkage/CameraLinkageOperator", null, false))
                {
                    Type t = obj.GetType();

                    MethodInfo[] methods = t.GetMethods();
                    foreach (MethodInfo mif in methods)
                    {
                        if ((mif.IsPublic) && (mif.Name == "RecordAlarmLinkedCameraVideo"))
                        {
                            mif.Invoke(obj, new object[] { m_AlarmLinkageEventArgs });
                            break;
                        }
                    }
                }
				// The timeout handler runs on a thread-pool thread, not the form's thread.
				timerForRecord.Interval = m_MaxRecord * 1000;
				timerForRecord.Start();
			}
			else
			{

				// Clearing stops recording at once; the handler ignores its arguments, so nulls
				// are fine.
				StopRecordWhenTimeOut(null, null);
			}
		}

		/// <summary>
		/// Invokes every public PictureAlarmLinkedCameraVideo method on each operator, with no
		/// break.
		/// </summary>
		private void CaptureSinglePicture()
		{
            foreach (object obj in AddInTree.BuildItems("/Zxvnms/AlarmLinkage/CameraLinkageOperator", null, false))
            {
                Type t = obj.GetType();

                MethodInfo[] methods = t.GetMethods();
                foreach (MethodInfo mif in methods)
                {
                    if ((mif.IsPublic) && (mif.Name == "PictureAlarmLinkedCameraVideo"))
                    {
                        mif.Invoke(obj, new object[] { m_AlarmLinkageEventArgs });
                    }
                }
            }
		}

        void CaptureSinglePicture(object sender, ElapsedEventArgs e)
        {
            lock (thisLock)
            {
                // Each tick takes one picture while the count is above 0; the tick that finds it
                // at 0 stops the timer.
                if (m_CaptureCount > 0)
                {
                    m_CaptureCount--;
                    CaptureSinglePicture();
                }
                else
                {
                    timerForCapture.Stop();
                }
            }
        }

		void StopRecordWhenTimeOut(object sender, ElapsedEventArgs e)
		{
			if (timerForRecord != null)
			{
				// Stopping first cancels a pending timeout when this is called directly on alarm
				// clear.
				timerForRecord.Stop();
			}
			foreach (object obj in AddInTree.BuildItems("/Zxvnms/AlarmLinkage/CameraLinkageOperator", null, false))
			{
                Type t = obj.GetType();

                MethodInfo[] methods = t.GetMethods();
                foreach (MethodInfo mif in methods)
                {
                    if ((mif.IsPublic) && (mif.Name == "StopRecordAlarmLinkedCameraVideo"))
                    {
                        mif.Invoke(obj, new object[] { m_AlarmLinkageEventArgs });
                    }
                }
			}
		}
		#endregion

		public override string ToString()
		{
			return CameraLinkageNotifyString.CameraLinkageNotifyDescription;
		}

		#region IIDName 成员

		string IIDName.ID
		{
			// A fixed key, unlike the localized text from ToString.
			get { return CameraLinkageNotifyString.CameraLinkageNotify; }
		}

		string IIDName.Name
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion

		/// <summary>
		/// Not read anywhere in this class.
		/// </summary>
		object m_Data;
		public object Data
		{
			get { return m_Data; }
			set { m_Data = value; }
		}
	}
}
