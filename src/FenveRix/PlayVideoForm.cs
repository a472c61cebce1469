/*
 * Shows a single camera's video in its own small window. Play connects the player to the server,
 * then starts the stream. Closing the form stops the stream and releases the player.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;

namespace FenveRix
{
	/// <summary>
	/// 在独立窗口中播放地图上的摄像机视频
	/// </summary>
	public class PlayVideoForm : Form
	{
		private CameraDevice cameraDevice;
		private ViewPlay viewPlay;

		public PlayVideoForm(CameraDevice cd)
		{
			this.cameraDevice = cd;
			this.Text = cd.Name;
			this.Icon = ResourceService.GetIcon("Icons.ZxvnmsIcon");
			this.ClientSize = new Size(400, 300);
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			viewPlay = new ViewPlay();
			viewPlay.Dock = DockStyle.Fill;
			this.Controls.Add(viewPlay);
		}

		/// <summary>
		/// 连接服务器并播放摄像机
		/// </summary>
		public void Play()
		{
			// The player is initialized only once, so calling Play again reuses the connection.
			if (!viewPlay.Initialized)
			{
				viewPlay.Initialize(ModuleManager.Instance.Context.IP, ModuleManager.Instance.Context.Port, ModuleManager.Instance.Context.User.ID);
			}
			viewPlay.PlayVideo(cameraDevice);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Failures while stopping the player are logged as warnings so that the form still
			// finishes closing.
			try
			{
				viewPlay.StopVideo();
				if (viewPlay.Initialized)
				{
					viewPlay.UnInitialize();
				}
			}
			catch (Exception ex)
			{
				LoggingService.Warn("PlayVideoForm", ex);
			}
			base.OnFormClosed(e);
		}
	}
}
