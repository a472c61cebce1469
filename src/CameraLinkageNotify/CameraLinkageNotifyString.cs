/*
 * Supplies the camera linkage's display text: each property looks up its resource key through
 * ResourceService.GetString on every read, so the value follows the current resources. All keys
 * share the "TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera." prefix, and the one
 * field is a plain identifier, not a resource lookup.
 */
using System;
using System.Text;
using ICSharpCode.Core;

namespace CameraLinkageNotify
{
	/// <summary>
	/// Holds no state apart from the identifier field; every property is a lookup that returns
	/// whatever the resource service has for its key.
	/// </summary>
	public static class CameraLinkageNotifyString
	{
		//摄像头联动收集器
		public static string CameraLinkageNotify = "CameraLinkageNotify";



		/// <summary>
		/// Uses the same key as CameraLinkageConfig, so both properties return the same text.
		/// </summary>
		public static string CameraLinkageNotifyName
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.CameraLinkageConfig"); }
		}

		/// <summary>
		/// CameraLinkageNotify.ToString returns this text.
		/// </summary>
		public static string CameraLinkageNotifyDescription
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.CameraLinkageNotifyDescription"); }
		}

		/// <summary>
		/// Two texts whose keys name the free space of the picture and recording paths.
		/// </summary>
		public static string AlarmPicPathRootAvailSpace
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.AlarmPicPathRootAvailSpace"); }
		}

		public static string AlarmRecordPathRootAvailSpace
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.AlarmRecordPathRootAvailSpace"); }
		}
		
		//摄像头联动
		public static string CameraLinkageConfig
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.CameraLinkageConfig"); }
		}

		/// <summary>
		/// Ok and Cancel read their own keys under the camera prefix, not shared ones.
		/// </summary>
		public static string Ok
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Ok"); }
		}

		public static string Cancel
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Cancel"); }
		}

		public static string Normal
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Normal"); }
		}

		/// <summary>
		/// A group label; the full wording for the two window options is in the next two
		/// properties.
		/// </summary>
		public static string PopupWindow
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.PopupWindow"); }
		}

		//告警产生时弹出视频窗口
		public static string PopupVideoWindowWhenAlarmOccurs
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.PopupVideoWindowWhenAlarmOccurs"); }
		}

		//告警清除时关闭视频窗口
		public static string CloseVideoWindowWhenAlarmIsEliminated
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.CloseVideoWindowWhenAlarmIsEliminated"); }
		}

		public static string Capture
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Capture"); }
		}

		//告警产生时抓拍
		public static string CaptureWhenAlarmOccurs
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.CaptureWhenAlarmOccurs"); }
		}

		/// <summary>
		/// Single and Multiple have keys that match the CaptureType member names.
		/// </summary>
		public static string Single
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Single"); }
		}

		public static string Multiple
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Multiple"); }
		}

		/// <summary>
		/// Interval and Second read separate keys, so the unit text can change without touching the
		/// label.
		/// </summary>
		public static string Interval
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Interval"); }
		}

		public static string Second
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Second"); }
		}

		/// <summary>
		/// MaxCapture here is display text, unrelated to the int setting of the same name.
		/// </summary>
		public static string MaxCapture
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.MaxCapture"); }
		}

		public static string Record
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Record"); }
		}

		//告警产生时录像
		public static string RecordWhenAlarmOccurs
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.RecordWhenAlarmOccurs"); }
		}

		/// <summary>
		/// Like MaxCapture above, a label only; the recording length itself is an int in the config
		/// service.
		/// </summary>
		public static string MaxRecord
		{
			get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.MaxRecord"); }
		}






	}
}
