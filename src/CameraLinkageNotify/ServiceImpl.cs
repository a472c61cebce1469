/*
 * Keeps static camera linkage defaults in step with the logged-in user's property service. The
 * static constructor loads them once, then subscribes so each login loads again and each logout
 * saves. Load replaces stored zeros with fallbacks (interval 1, captures 1, recording 5) and
 * raises Loaded; Save writes all eight values and raises Saved. CameraLinkageNotify instances copy
 * these fields when constructed, so edits here reach only instances built afterwards.
 */
using System;
using TORTAVIA.NetView.Module;

namespace CameraLinkageNotify
{
	/// <summary>
	/// 缓存此模块下次打开后仍然选择的内容
	/// </summary>
	public static class CameraLinkageNotifyConfigService
	{
		#region 字段

		/// <summary>
		/// 告警产生时弹出视频窗口
		/// </summary>
		public static bool isPopupWindow = default(bool);
		
		/// <summary>
		/// 告警清除时关闭视频窗口
		/// </summary>
		public static bool isCloseWindow = default(bool);

		/// <summary>
		/// 告警产生时抓拍
		/// </summary>
		public static bool isCapture = default(bool);

		/// <summary>
		/// 告警产生时录像
		/// </summary>
		public static bool isRecord = default(bool);

		/// <summary>
		/// 摄像头抓拍对话框的抓拍类型
		/// </summary>
		public static CaptureType captureType = default(CaptureType);

		/// <summary>
		/// 联动抓拍间隔
		/// </summary>
		public static int captureInterval = default(int);

		/// <summary>
		/// 联动抓拍张数
		/// </summary>
		public static int maxCapture = default(int);

		/// <summary>
		/// 联动录像时间 
		/// </summary>
		public static int maxRecord = default(int);

		#endregion
		#region 事件
		/// <summary>
		/// Raised at the end of every Load, including the first one inside the static constructor,
		/// before any handler can usually be attached.
		/// </summary>
		public static event EventHandler Loaded;
		static void OnLoaded(object sender, EventArgs e)
		{
			EventHandler handler = Loaded;
			if (handler != null)
			{
				handler(sender, e);
			}

		}

		public static event EventHandler Saved;

		static void OnSaved(object sender, EventArgs e)
		{
			EventHandler handler = Saved;
			if (handler != null)
			{
				handler(sender, e);
			}
		}
		#endregion
		#region 构造器

		/// <summary>
		/// Runs on first access to the class and needs ModuleManager's user context to exist at
		/// that point; Load runs before the login and logout handlers are attached.
		/// </summary>
		static CameraLinkageNotifyConfigService()
		{
            Load();


			ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
			ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
        }




		static void Instance_Logined(object sender, EventArgs e)
        {
            Load();
        }

		static void Instance_Logouted(object sender, EventArgs e)
        {
            Save();
		}


		static void Load()
		{
			isPopupWindow = GetBoolValue("IsPopupWindow");
			isCloseWindow = GetBoolValue("IsCloseWindow");
			isCapture = GetBoolValue("IsCapture");
			isRecord = GetBoolValue("IsRecord");

			// Stored 0 gives Single and 1 gives Multiple; any other stored int yields an unnamed
			// value that Capture treats as single capture.
			captureType=(CaptureType)Enum.ToObject(typeof(CaptureType),GetIntValue("CaptureType"));
			captureInterval=GetIntValue("CaptureInterval");
			// GetIntValue returns 0 for a missing key, so zero counts as unset; negative values
			// are kept as stored.
			if (captureInterval==0)
			{
				captureInterval=1;
			}
			maxCapture=GetIntValue("MaxCapture");
			if (maxCapture==0)
			{
				maxCapture=1;
			}


			// The fallback of 5 gives a 5000 ms recording timer in CameraLinkageNotify.Record.
			maxRecord=GetIntValue("MaxRecord");
			if (maxRecord == 0)
			{
				maxRecord = 5;
			}
			OnLoaded(null, EventArgs.Empty);
		}

		/// <summary>
		/// Public, so callers can save on demand; logout also calls it.
		/// </summary>
		public static void Save()
		{
			SaveValue("IsPopupWindow", isPopupWindow);
			SaveValue("IsCloseWindow", isCloseWindow);
			SaveValue("IsCapture", isCapture);
			SaveValue("IsRecord", isRecord);
			SaveValue("CaptureType", (int)captureType);
			SaveValue("CaptureInterval", (int)captureInterval);
			SaveValue("MaxCapture", (int)maxCapture);
			SaveValue("MaxRecord",(int)maxRecord);


			OnSaved(null, EventArgs.Empty);
		}

		static Boolean GetBoolValue(String name)
		{
			// A missing key reads as false.
			return ModuleManager.Instance.Context.User.PropertyService.Get(name, false);
		}

		static Int32 GetIntValue(String name)
		{
			return ModuleManager.Instance.Context.User.PropertyService.Get(name, default(Int32));
		}

		/// <summary>
		/// The generic Set stores the value under the same names Load reads.
		/// </summary>
		static void SaveValue<T>(String name, T value)
		{
			ModuleManager.Instance.Context.User.PropertyService.Set<T>(name, value);
		}

		

	
		#endregion


	}

	/// <summary>
	/// Single is 0 and Multiple is 1, the ints Save writes and Load converts back.
	/// </summary>
	public enum CaptureType
	{
		Single,
		Multiple
	}




}
