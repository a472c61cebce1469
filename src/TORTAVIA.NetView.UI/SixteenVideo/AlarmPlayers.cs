/*
 * Carries out alarm-linkage actions on cameras: play, stop, start or stop recording, and take a
 * snapshot. Playing opens the video view and picks a pane. Every other action works only on the
 * pane already showing the camera live and does nothing when there is none. The linked item must
 * be a CameraDevice; otherwise every action returns without effect.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;

namespace SixteenVideo
{
    /// <summary>
    /// 告警联动的视频: 在告警窗格(AlarmPlayWindowConfig.xml 所列的窗格号, 从1起)中播放联动的摄像机,
    /// 录像、抓图和停止. 作为 /Zxvnms/AlarmLinkage/CameraLinkageOperator 下的联动操作者, 其方法按名称被调用.
    /// </summary>
    public class AlarmPlayers
    {
        private static readonly AlarmPlayers m_Instance = new AlarmPlayers();

        public static AlarmPlayers Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// 留给告警视频的窗格号(从1起)
        /// </summary>
        public IList<int> AlarmWindows
        {
            // Returns QueueManager.ExcludeList itself, so it reflects any later changes to that
            // list.
            get { return QueueManager.ExcludeList; }
        }

        private static ControlViewPlay FindPlaying(ViewPlayManager manager, CameraDevice camera)
        {
            foreach (ControlViewPlay cvp in manager.Items)
            {
                // A pane counts only while its current player is the live player for this camera,
                // so a pane showing recorded playback of the same camera is ignored.
                if (cvp.Player == cvp.LivePlayer && cvp.LivePlayer.CameraDevice == camera) return cvp;
            }
            return null;
        }

        private static ControlViewPlay Window(ViewPlayManager manager, int VideoNo)
        {
            foreach (ControlViewPlay cvp in manager.Items)
            {
                // Matches on VideoNo, not on the pane's position in Items. The first match wins,
                // and an unknown number gives null.
                if (cvp.VideoNo == VideoNo) return cvp;
            }
            return null;
        }

        private static ControlViewPlay PlayingWindow(AlarmLinkageEventArgs e, out CameraDevice camera)
        {
            camera = e == null ? null : e.LinkageItem as CameraDevice;
            return camera == null ? null : FindPlaying(SixteenVideoViewContentHelper.Manager, camera);
        }

        /// <summary>
        /// 打开视频视图, 在空闲的告警窗格(没有时在第一个告警窗格, 没有告警窗格时在空闲窗格)中播放联动的摄像机
        /// </summary>
        public void PlayAlarmLinkedCameraVideo(AlarmLinkageEventArgs e)
        {
            CameraDevice camera = e == null ? null : e.LinkageItem as CameraDevice;
            if (camera == null) return;
            SixteenVideoViewContentHelper.Open();
            ViewPlayManager manager = SixteenVideoViewContentHelper.Manager;
            // If the camera is already live somewhere, that pane is only selected and not
            // restarted.
            ControlViewPlay cvp = FindPlaying(manager, camera);
            if (cvp == null)
            {
                foreach (int no in AlarmWindows)
                {
                    ControlViewPlay w = Window(manager, no);
                    if (w != null && !w.IsPlaying && !w.IsPatroling)
                    {
                        cvp = w;
                        break;
                    }
                }
                // Example: with alarm panes [3, 4], where 3 is playing and 4 is idle, pane 4 is
                // picked; if both are busy, pane 3 is taken over. With no pane at all, the alarm
                // is dropped.
                if (cvp == null && AlarmWindows.Count > 0) cvp = Window(manager, AlarmWindows[0]);
                if (cvp == null) cvp = manager.StrategyManager.GetFreeViewPlay() as ControlViewPlay;
                if (cvp == null) return;
                manager.StrategyManager.GotoLayout(cvp);
                cvp.PlayVideo(camera);
                LoggingService.Info(ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.AlarmPlay") + camera.ID);
            }
            manager.SelectedItem = cvp;
        }

        public void StopPlayAlarmLinkedCameraVideo(AlarmLinkageEventArgs e)
        {
            CameraDevice camera;
            ControlViewPlay cvp = PlayingWindow(e, out camera);
            if (cvp != null) cvp.Stop();
        }

        public void RecordAlarmLinkedCameraVideo(AlarmLinkageEventArgs e)
        {
            CameraDevice camera;
            ControlViewPlay cvp = PlayingWindow(e, out camera);
            // A pane that is already recording keeps its current file, and no second recording is
            // started.
            if (cvp != null && !cvp.IsRecording)
            {
                cvp.StartRecordVideo(VideoConfigService.GetRecordFullName(camera, true));
            }
        }

        public void StopRecordAlarmLinkedCameraVideo(AlarmLinkageEventArgs e)
        {
            CameraDevice camera;
            ControlViewPlay cvp = PlayingWindow(e, out camera);
            if (cvp != null && cvp.IsRecording)
            {
                cvp.StopRecordVideo();
            }
        }

        public void PictureAlarmLinkedCameraVideo(AlarmLinkageEventArgs e)
        {
            CameraDevice camera;
            ControlViewPlay cvp = PlayingWindow(e, out camera);
            if (cvp != null)
            {
                cvp.SavePicture(VideoConfigService.GetPictureFullName(camera, true));
            }
        }
    }
}
