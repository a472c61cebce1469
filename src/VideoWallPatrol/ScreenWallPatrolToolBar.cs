/*
 * Big-toolbar tile that opens the video wall patrol window. Every image and text getter reads
 * ResourceService on each call, so what the tile shows follows the registered resources. Run hands
 * over to ShowVideoWallPatrolCommand, so clicking the tile either opens the patrol window or
 * brings the open one forward. ObjectType reports VideoWallPatrolViewContent as the view type
 * linked to this tile.
 */
using System;
using System.Text;
using GraphLib;

using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using System.Drawing;

namespace VideoWallPatrol
{
    /// <summary>
    /// 电视墙轮询的工具条
    /// </summary>
    public class ScreenWallPatrolToolBar : TORTAVIA.NetView.AddIn.IPictrueShow, ICommand
    {
        #region IPictrueShow 成员
        private string m_Description = "";
        private string m_Title = "";

        /// <summary>
        /// Fetched from resources on every get; the empty setter has no effect.
        /// </summary>
        public Image BackImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.Yellow");
            }
            set
            {
            }
        }

        public Image ShowImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.ScreenWallPatrol");
            }
            set
            {

            }
        }

        /// <summary>
        /// Reuses ShowVideoWallPatrolCommand, so the tile and the menu command share the
        /// single-window behaviour.
        /// </summary>
        public void Run()
        {
            new ShowVideoWallPatrolCommand().Run();
        }

        /// <summary>
        /// The getter always returns the resource string and never reads what the setter stores.
        /// </summary>
        public string Description
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Caption.ScreenWallPatrol");
            }
            set
            {
                m_Description = value;
            }
        }

        /// <summary>
        /// Like Description, the getter returns the resource string whatever was assigned.
        /// </summary>
        public string Title
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenWall.Patrol");
            }
            set
            {
                m_Title = value;
            }
        }

        public Image SmallImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.ScreenWallPatrol_24");
            }
            set
            {
            }
        }

        #endregion


        #region ICommand 成员

        /// <summary>
        /// Always VideoWallPatrolViewContent; assignments are ignored.
        /// </summary>
        public Type ObjectType
        {
            get
            {
                return typeof(VideoWallPatrolViewContent);
            }
            set
            {
            }
        }

        #endregion

        #region IOwnerableCommand 成员

        public object Owner
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion


        #region ICommand 成员


        public event EventHandler OwnerChanged;
        #endregion
    }
}
