/*
 * Finds the drive roots of a camera's picture and recording paths and shows each drive's free
 * space, in megabytes, in the status bar.
 */
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.AddIn;

namespace CameraLinkageNotify
{
	public static class DiskInfo
	{
		/// <summary>
		/// The first out value is the space free to the calling user.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

		public static void DisplayFreeSpace(CameraDevice Camera)
		{
			string pictureFullName = VideoConfigService.GetPictureFullName(Camera, true);
			string recordFullName = VideoConfigService.GetRecordFullName(Camera, true);
			// Reduces a full path to its root, e.g. "D:\pics\a.jpg" gives "D:\", for the disk
			// query.
			string pathRoot = Path.GetPathRoot(pictureFullName);
			string pathRoot2 = Path.GetPathRoot(recordFullName);
			ulong num;
			ulong num2;
			// Both queries share num3 and num4, whose totals go unused.
			ulong num3;
			ulong num4;
			if (DiskInfo.GetDiskFreeSpaceEx(pathRoot, out num, out num3, out num4))
			{
				// Integer division turns bytes into megabytes, e.g. 5368709120 becomes 5120,
				// dropping fractions.
				num /= 1048576UL;
			}
			if (DiskInfo.GetDiskFreeSpaceEx(pathRoot2, out num2, out num3, out num4))
			{
				num2 /= 1048576UL;
			}
			ICSharpCode.SharpDevelop.StatusBarService.SetMessage(CameraLinkageNotifyString.AlarmPicPathRootAvailSpace + ": " + num.ToString() + "M " + CameraLinkageNotifyString.AlarmRecordPathRootAvailSpace + ": " + num2.ToString() + "M");
		}
	}
}
