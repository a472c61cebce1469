/*
 * Runs the alarm box module's setup and records in a static flag whether it succeeded, so other
 * code can check it before using the module. On failure it logs an error and pops up a yellow
 * notice, and the flag is left as it was.
 */
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Controls;

namespace AlarmBoxLinkageNotify
{
	/// <summary>
	/// 对告警盒子组件的静态成员进行初始化
	/// </summary>
	public class AlarmBoxInit
	{
		//文件是否正常且能够调用
		public static bool IsAlarmBoxInited = false;

		//初始化静态成员
		public static void InitAlarmBox()
		{
			// A failed call leaves IsAlarmBoxInited unchanged, so a later call to InitAlarmBox can
			// try again.
			if (AlarmBox.InitModule() == false)
			{
				LoggingService.Error("AlarmBox Linkage: InitModule UnSuccessfully");
				MessageNotifier messageNotifer = new MessageNotifier();
				messageNotifer.Image = ResourceService.GetBitmap("Icons.32x32.Error");
				messageNotifer.TitleText = AlarmBoxLinkageNotifyString.InitTitle;
				messageNotifer.ContentText = AlarmBoxLinkageNotifyString.InitUnsuccessfully;
				messageNotifer.BodyColor = Color.Yellow;
                messageNotifer.TitleColor = Color.Black;
				messageNotifer.ContentColor = Color.Black;
				messageNotifer.Popup();
			}
			else
			{
                LoggingService.Debug("AlarmBox Linkage: InitModule Successfully");
				IsAlarmBoxInited = true;
			}
		}
	}
}
