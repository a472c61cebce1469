/*
 * Provides the map document view as a single instance that wraps one map control. A new instance
 * is built when the old control has been disposed, which happens when the view is closed.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
	/// <summary>
	/// 电子地图视图（单例）；关闭后再次打开时重新创建
	/// </summary>
	[LogoutClosed]
	public class FlatMapViewContent : AbstractViewContent
	{
		private static FlatMapViewContent instance;

		private MapViewControl mapViewControl;

		private FlatMapViewContent()
		{
			mapViewControl = new MapViewControl();
			this.TitleName = ResourceService.GetString("TORTAVIA.NetView.FenveRix.BitMap");
		}

		public static FlatMapViewContent Instance
		{
			get
			{
				// A disposed control means the view was closed, so a fresh one is created instead
				// of returning a dead view.
				if (instance == null || instance.mapViewControl.IsDisposed)
				{
					instance = new FlatMapViewContent();
				}
				return instance;
			}
		}

		public override Control Control
		{
			get { return mapViewControl; }
		}

		/// <summary>
		/// 局站设备树
		/// </summary>
		public TreeViewControl TreeViewControl
		{
			get { return mapViewControl.TreeViewControl; }
		}

		public override void Dispose()
		{
			// Disposing the control is what makes the Instance getter create a new view next time.
			mapViewControl.Dispose();
			base.Dispose();
		}
	}
}
