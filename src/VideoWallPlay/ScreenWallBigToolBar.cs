/*
 * Entry on the large tool panel that opens video wall playback. Its images, title and description
 * are looked up from ResourceService on every read, so changing resources changes what is shown
 * without touching this class. Run hands off to ShowVideoWallPlayCommand, and ObjectType returns
 * the VideoWallPlayViewContent type.
 */
using System;
using System.Text;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace VideoWallPlay
{
    /// <summary>
    /// 大工具条信息
    /// </summary>
    public class ScreenWallBigToolBar : IPictrueShow, ICommand
    {
        /// <summary>
        /// 获取工作区背景图
        /// </summary>
        public System.Drawing.Image BackImage
        {
            get
            {
                // Fetched on each get; the setter discards any assigned value.
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.BlueTrans");
            }
            set { }
        }

        /// <summary>
        /// 获取工作区显示图
        /// </summary>
        public System.Drawing.Image ShowImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.ScreenWall");
            }
            set { }
        }
        public void Run()
        {
            // Delegates to a fresh ShowVideoWallPlayCommand each time, so no state is kept between
            // runs.
            new ShowVideoWallPlayCommand().Run();

        }
      
        private string m_Description = "";
        private string m_Title = "";

        public string Description
        {
            get
            {
                // The getter reads the resource string on each call, independent of what the
                // setter stored.
                return ResourceService.GetString(@"TORTAVIA.NetView.Caption.ScreenWallPlay");
            }
            set
            {
                m_Description = value;
            }
        }

        public string Title
        {
            get
            {
                return ResourceService.GetString(@"TORTAVIA.NetView.AddIns.TV.Supervise");
            }
            set
            {
                m_Title = value;
            }
        }

        public System.Drawing.Image SmallImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.ScreenWall_24");
            }
            set
            {
                
            }
        }

        public Type ObjectType
        {
            get
            {
                // Reports VideoWallPlayViewContent as the type this entry is tied to; assignments
                // are ignored.
                return typeof( VideoWallPlayViewContent );
            }
            set
            {
                
            }
        }

        #region ICommand 成员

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
