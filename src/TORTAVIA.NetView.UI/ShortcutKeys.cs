/*
 * Key commands for the player view; each is an AbstractKeyStoke or AbstrackDirection subclass
 * whose Run does the work and whose Stop is empty. Tab and the arrow keys act on the current
 * layout only when it implements ILayout. F8 and F7 switch layout outside browse mode, while
 * PageDown and PageUp change page only in browse mode. Escape leaves the full-screen layout, R
 * restores video order, F6 saves a snapshot of the selected player and F5 toggles its recording.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// TAB键切换到下一个播放器
    /// </summary>
    public class NextViewPlay : AbstractKeyStoke
    {
        public NextViewPlay()
            : base(false, false, Keys.Tab, "Tab of Keys Pressed")
        {
        }

        public override void Run()
        {
            // A layout that does not implement ILayout ignores Tab.
            if (Owner.CurrentLayout is ILayout)
                (Owner.CurrentLayout as ILayout).Next();
        }

        public override void Stop()
        {
        }
    }

    /// <summary>
    /// 向上转变
    /// </summary>
    class UpViewPlay : AbstrackDirection
    {
        public UpViewPlay()
            : base(false, false, Keys.Up, "Up Pressed")
        {
        }

        public override void Run()
        {
            // base.Run runs before the layout moves the selection.
            base.Run();

            if (Owner.CurrentLayout is ILayout)
                (Owner.CurrentLayout as ILayout).Up();
        }

        public override void Stop()
        {
        }
    }

    /// <summary>
    /// 向下转变
    /// </summary>
    class DownViewPlay : AbstrackDirection
    {
        public DownViewPlay()
            : base(false, false, Keys.Down, "Down Pressed")
        {
        }

        public override void Run()
        {
            base.Run();

            if (Owner.CurrentLayout is ILayout)
                (Owner.CurrentLayout as ILayout).Down();
        }

        public override void Stop()
        {
        }
    }

    /// <summary>
    /// 向左转变
    /// </summary>
    class LeftViewPlay : AbstrackDirection
    {
        public LeftViewPlay()
            : base(false, false, Keys.Left, "Left Pressed")
        {
        }


        public override void Run()
        {
            base.Run();

            if (Owner.CurrentLayout is ILayout)
                (Owner.CurrentLayout as ILayout).Left();

        }

        public override void Stop()
        {
        }
    }

    /// <summary>
    /// 向右转变
    /// </summary>
    class RightViewPlay : AbstrackDirection
    {
        public RightViewPlay()
            : base(false, false, Keys.Right, "Right Pressed")
        {
        }

        public override void Run()
        {
            base.Run();
            
            if (Owner.CurrentLayout is ILayout)
                (Owner.CurrentLayout as ILayout).Right();

        }

        public override void Stop()
        {
        }
    }

    /// <summary>
    /// F8切换到下一个布局
    /// </summary>
    class NextLayoutKey : AbstractKeyStoke
    {
        public NextLayoutKey()
            : base(false, false, Keys.F8, "F8 Run Next Layout")
        {
        }


        public override void Run()
        {
            // Layout switching is blocked while Owner.IsBrowse is true; otherwise, assigning
            // CurrentLayout performs the switch to the strategy's cyclic next layout.
            if (Owner.IsBrowse)
                return;

            //设置下一个布局
            Owner.CurrentLayout = Owner.StrategyManager.CycleNextLayout;
        }

        public override void Stop()
        {
        }
    }

    /// <summary>
    /// F7切换到上一个布局
    /// </summary>
    class PreviewLayoutKey : AbstractKeyStoke
    {
        public PreviewLayoutKey()
            : base(false, false, Keys.F7, "F7 Run Preview Layout")
        {
        }

        public override void Run()
        {
            // Same browse-mode guard as F8, switching to the cyclic previous layout instead.
            if (Owner.IsBrowse)
                return;

            //设置上一个布局
            Owner.CurrentLayout = Owner.StrategyManager.CyclePreviewLayout;
        }

        public override void Stop()
        {
        }
    }

    /// <summary>
    /// 回退至当前布局
    /// </summary>
    class ReStoreCurrentLayout : AbstractKeyStoke
    {
        public ReStoreCurrentLayout()
            : base(false, false, Keys.Escape, "")
        {
        }

        /// <summary>
        /// Escape switches to Owner.ExchangeLayout only when the full-screen layout is current, and
        /// does nothing in any other layout. The test compares object references.
        /// </summary>
        public override void Run()
        {
            //转到退出时播放的布局
            if (Owner.CurrentLayout == Owner.FullScreenLayout)
                Owner.CurrentLayout = Owner.ExchangeLayout;
        }

        public override void Stop()
        {
        }
    }

    /// <summary>
    /// 恢复视频默认位置
    /// </summary>
    class ReStoreVideoOrder : AbstractKeyStoke
    {
        /// <summary>
        /// Keys.R with the first flag true; all the work is handed to the strategy's RestoreOrder.
        /// </summary>
        public ReStoreVideoOrder()
            : base(true, false, Keys.R,"")
        {
        }

        public override void Run()
        {
            Owner.StrategyManager.RestoreOrder();
        }


        public override void Stop()
        {
        }
    }

    /// <summary>
    /// 播放下一个页面
    /// </summary>
    class NextPageKey : AbstractKeyStoke
    {
        /// <summary>
        /// Keys.Next is the WinForms name for PageDown, as Keys.Prior is for PageUp.
        /// </summary>
        public NextPageKey()
            : base(false, false, Keys.Next, "PageDown run next page")
        {
        }

        public override void Run()
        {
            // Paging acts only in browse mode, the reverse of the F7 and F8 layout keys.
            if (!Owner.IsBrowse)
                return;

            // EndUpdate sits in finally, so it runs even if PlayNextPage throws. BeginUpdate is
            // inside the try, so EndUpdate also runs if BeginUpdate itself fails.
            try
            {
                Owner.BeginUpdate();
                Owner.PlayNextPage();
            }
            finally
            {
                Owner.EndUpdate();
            }

        }

        public override void Stop()
        {

        }
    }

    /// <summary>
    /// 播放上一个页面
    /// </summary>
    class LastPageKey : AbstractKeyStoke
    {
        public LastPageKey()
            : base(false, false, Keys.Prior, "PageUp run last page")
        {
        }

        public override void Run()
        {
            if (!Owner.IsBrowse)
                return;

            try
            {
                Owner.BeginUpdate();

                Owner.PlayLastPage();
            }
            finally
            {
                Owner.EndUpdate();
            }
        }

        public override void Stop()
        {

        }

    }

    /// <summary>
    /// 截取新图
    /// </summary>
    class SavePicture : AbstractKeyStoke
    {
        public SavePicture()
            : base(false, false, Keys.F6, "Save Picture as File")
        {
        }

        //窗体定时器声明
        System.Windows.Forms.Timer timerChenge = new System.Windows.Forms.Timer();

        /// <summary>
        /// Path of the last snapshot, kept in a field so the timer handler can copy it later; a
        /// newer F6 press overwrites it.
        /// </summary>
        string m_FileName = "";//全局变量获取文件地址和文件名
        string fileNametext = "";//新文件名

        public override void Run()
        {
            // Only a ControlViewPlay selection has a Player to capture; any other selection
            // returns at once.
            if (!(Owner.SelectedItem is ControlViewPlay))
                return;

            IPlay play = (Owner.SelectedItem as ControlViewPlay).Player;

            if (play is IViewPlay)
            {
                IViewPlay vp = play as IViewPlay;

                m_FileName = VideoConfigService.GetPictureFullName(vp.CameraDevice, false);

                // IsCatchPicture, default false, decides whether a renamed copy is scheduled; the
                // snapshot itself is saved either way.
                bool isCatchPic = PropertyService.Get<bool>("IsCatchPicture", false);

                // The code is the text before the first '[' with everything up to its last '.'
                // removed, so a name like pic\cam.123[x].jpg gives 123.
                if (isCatchPic)
                {
                    //从文件全名获取路径和文件名

                    string strMjcCode = m_FileName.Remove(m_FileName.IndexOf('[')).Remove(0, m_FileName.Remove(m_FileName.IndexOf('[')).LastIndexOf('.') + 1);
                    string strPicTime = DateTime.Now.ToString("yyyyMMddHHmmss");

                    // Built from C777, the 14 timestamp digits, nine zeros, the code and then
                    // 1.jpg; code 123 gives C777, the timestamp, 000000000 and 1231.jpg.
                    fileNametext = "C777" + strPicTime + "000000000" + strMjcCode + "1.jpg";

                    //设置窗体定时器属性
                    timerChenge.Tick -= new EventHandler(timerChenge_Tick);
                    // Removing the handler before adding it keeps exactly one Tick subscription,
                    // however many times F6 is pressed.
                    timerChenge.Tick += new EventHandler(timerChenge_Tick);
                    // The copy happens on a tick 2000 ms later, and the timer keeps firing at that
                    // interval until the handler stops it.
                    timerChenge.Interval = 2000;
                    timerChenge.Start();
                }

                //保存截图
                vp.SavePicture(m_FileName);
            }
            else if (play is IFilePlayBack)
            {
                IFilePlayBack vp = play as IFilePlayBack;

                // Playback snapshots are named from the file's camera, creation time and source
                // position rather than from a live camera.
                FileSaveInformation ffi = new FileSaveInformation(vp.VideoFile.Camera, vp.VideoFile.FileCreateTime);

                ffi.StorePosition = vp.VideoFile.SourceFilePosition;

                //截图
                vp.SavePicture(VideoConfigService.GetPictureFullName(ffi));
            }
        }


        //设置定时器工作状态
        private void timerChenge_Tick(object sender, EventArgs e)
        {
            // The settings are reread on every tick. The copy to Imagepath runs only if
            // IsChangeImage is true and Imagepath is not empty; otherwise the timer just stops.
            string strImgFilepath = PropertyService.Get<string>("Imagepath", "");
            bool IsChImg = PropertyService.Get<bool>("IsChangeImage", false);
            if (IsChImg && strImgFilepath != "")
            {
                //按新名称复制图片
                string newpath = strImgFilepath + "\\" + fileNametext;
                try
                {
                    // File.Copy does not overwrite, so an existing target throws. Any failure
                    // returns before Stop, which leaves the timer to try again every 2000 ms.
                    System.IO.File.Copy(m_FileName, newpath);
                }
                catch
                {
                    return;
                }
            }

            //关闭定时器
            timerChenge.Stop();

        }

        public override void Stop()
        {
        }

    }
 
    /// <summary>
    /// 录像
    /// </summary>
    class SaveRecord : AbstractKeyStoke
    {
        public SaveRecord()
            : base(false, false, Keys.F5, "Save Picture as File")
        {
        }

        public override void Run()
        {
            // Nothing happens without an Owner or without a ControlViewPlay selection.
            if (Owner != null)
            {
                if (!(Owner.SelectedItem is ControlViewPlay))
                    return;

                // The as-cast yields null for players that are not IViewPlay, and the null check
                // below then ignores them.
                IViewPlay viewPlay = ((Owner.SelectedItem as ControlViewPlay).Player as IViewPlay);

                if (viewPlay != null)
                {
                    // F5 toggles recording. A player that is not recording starts, using a path
                    // from GetRecordFullName, and returns; a player already recording is stopped.
                    if (!viewPlay.IsRecording)
                    {
                        viewPlay.StartRecordVideo(VideoConfigService.GetRecordFullName(viewPlay.CameraDevice, false));
                        return;
                    }

                    viewPlay.StopRecordVideo();
                }
            }

        }

        public override void Stop()
        {
        }
    }

}
