/*
 * Serves as a big-toolbar entry for video wall configuration. It supplies caption and title text
 * and background, main and small images, all looked up by key from ResourceService. It reports
 * VideoWallConfigureViewContent as its object type. Running it hands off to a new
 * ShowVideoWallConfigureCommand.
 */
using System;
using System.Text;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Data;
using System.Drawing;

namespace VideoWallConfigure
{
    public class ScreenWallSettingBigToolBar : IPictrueShow, ICommand
    {
        /// <summary>
        /// Each call builds a fresh ShowVideoWallConfigureCommand and runs it at once, so no
        /// command instance is kept between calls.
        /// </summary>
        public void Run()
        {
            ShowVideoWallConfigureCommand cmd = new ShowVideoWallConfigureCommand();
            cmd.Run();
        }

        private string m_Description = "";

        public string Description
        {
            // The text is fetched from ResourceService by key on every read rather than cached.
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Caption.VideoWallConfig");
            }
            set
            {
                m_Description = value;
            }
        }

        private string m_Title = "";

        public string Title
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenWall.ScreenWallConfig");
            }
            set
            {
                m_Title = value;
            }
        }

        #region IPictrueShow 成员

        /// <summary>
        /// Each get loads the bitmap from ResourceService by key, and the empty setter discards any
        /// assigned image.
        /// </summary>
        public Image BackImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.GreenTrans");
            }
            set
            {
            }
        }

        public System.Drawing.Image ShowImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.ScreenWallSetting");
            }
            set
            {
            }
        }

        public System.Drawing.Image SmallImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.ScreenWallSetting_24");
            }
            set
            {
            }
        }

        /// <summary>
        /// Reports VideoWallConfigureViewContent as the type tied to this entry, and the setter
        /// ignores its value.
        /// </summary>
        public Type ObjectType
        {
            get
            {
                return typeof(VideoWallConfigureViewContent);
            }
            set
            {
            }
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Both accessors throw, so callers must neither read nor assign Owner on this class.
        /// </summary>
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

        public event EventHandler OwnerChanged;

        #endregion
    }
}
