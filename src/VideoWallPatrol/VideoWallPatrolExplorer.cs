/*
 * Gives the Explorer base the view content and toolbar paths for the video wall patrol explorer.
 */
using SixteenVideo;

namespace VideoWallPatrol
{
	class VideoWallPatrolExplorer : Explorer
	{
		protected override string ViewContentPath
		{
			get
			{
				return "/Zxvnms/Workbench/VideoWallPatrol/Explorer/ViewContent";
			}
		}

		protected override string ToolBarsPath
		{
			get
			{
				return "/Zxvnms/Workbench/VideoWallPatrol/Explorer/ToolBars";
			}
		}
	}
}
