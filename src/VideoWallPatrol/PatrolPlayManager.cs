/*
 * Cycles a patrol queue's cameras across its TV players on a WinForms timer. Start plays the first
 * batch when the position index is 0 and then starts the timer. Each tick moves every player to
 * the next camera and wraps to the start of the list. Pause stops the timer but keeps the index,
 * while Stop and assigning PatrolQueue reset it to 0. State changes raise PlayStateChanged.
 */
using System;
using VideoWallPlay;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPatrol
{
    /// <summary>
    /// 巡视队列的播放
    /// </summary>
    public class PatrolPlayManager:IDisposable
    {
        #region 事件
        /// <summary>
        /// 播放状态改变事件
        /// </summary>
        public event EventHandler PlayStateChanged;
        #endregion

        private PlayStates playState = PlayStates.Stop;
        /// <summary>
        /// 播放状态
        /// </summary>
        public PlayStates PlayState
        {
            get { return playState; }
            private set
            {
                // The event fires only when the state actually changes, so repeated Pause calls
                // notify only once.
                if (playState != value)
                {
                    playState = value;
                    if (PlayStateChanged != null)
                    {
                        PlayStateChanged(this, new EventArgs());
                    }
                }
            }
        }

        private Timer timer;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="patrolQueue"></param>
        public PatrolPlayManager(PatrolQueue patrolQueue)
        {
            this.patrolQueue = patrolQueue;
            timer = new Timer();
            // PatrolInterval is in seconds; the default of 30 gives a 30000 ms tick.
            timer.Interval = patrolQueue.PatrolInterval * 1000;
            timer.Tick += new EventHandler(timer_Tick);
        }

        void timer_Tick(object sender, EventArgs e)
        {
            TimerPlay();
        }

        /// <summary>
        /// 定时轮询播放
        /// </summary>
        private void TimerPlay()
        {
            // Rotation happens only with more cameras than players; with equal or fewer cameras
            // FirstPlay already shows all of them and ticks do nothing.
            if (patrolQueue != null && patrolQueue.PatrolCameraList.Count  > patrolQueue.TVPlayerList.Count )
            {
                for (int i = 0; i < patrolQueue.TVPlayerList.Count; i++)
                {
                    // cameraIndex persists between ticks. Example: with 5 cameras and 2 players,
                    // FirstPlay leaves the index at 2; the first tick shows cameras 2 and 3, the
                    // next shows 4 and 0, and the index ends at 1.
                    patrolQueue.TVPlayerList[i].PlayCamera(patrolQueue.PatrolCameraList[cameraIndex].Camera);
                    cameraIndex++;
                    if (cameraIndex >= patrolQueue.PatrolCameraList.Count)
                    {
                        cameraIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 首次播放
        /// </summary>
        private void FirstPlay()
        {
            // With more cameras than players, the n players take cameras 0 to n-1 and the index is
            // left at n for the first tick; otherwise camera i goes to player i.
            if ( patrolQueue.PatrolCameraList.Count  > patrolQueue.TVPlayerList.Count)
            {
                cameraIndex = 0;
                int i = 0;
                while (i < patrolQueue.TVPlayerList.Count)
                {
                    patrolQueue.TVPlayerList[i].PlayCamera(patrolQueue.PatrolCameraList[cameraIndex].Camera);

                    cameraIndex++;
                    i++;
                }
            }
            else
            {
                // Players beyond the camera count are left untouched.
                for (int i = 0; i < patrolQueue.PatrolCameraList.Count; i++)
                {
                    patrolQueue.TVPlayerList[i].PlayCamera(patrolQueue.PatrolCameraList[i].Camera);
                }
            }

        }

        /// <summary>
        /// 相关的巡视队列
        /// </summary>
        private PatrolQueue patrolQueue;

        /// <summary>
        /// 获取或设置播放的队列
        /// </summary>
        public PatrolQueue PatrolQueue
        {
            get { return patrolQueue; }
            set 
            { 
                patrolQueue = value;
                // Resetting the index makes the next Start replay the first batch from the new
                // queue.
                cameraIndex = 0;
            }
        }



        /// <summary>
        /// 开始播放
        /// </summary>
        public void Start()
        {
            if (patrolQueue != null)
            {
                // A non-zero index, as left by Pause during rotation, skips FirstPlay so playback
                // resumes where the ticks left off.
                if (cameraIndex == 0)
                {
                    FirstPlay();
                }
                timer.Start();
                PlayState = PlayStates.Playing;
            }
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public void Pause()
        {
            timer.Stop();
            PlayState = PlayStates.Pause;
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void Stop()
        {
            timer.Stop();
            cameraIndex = 0;
            PlayState = PlayStates.Stop;
        }

        /// <summary>
        /// 设置间隔时间
        /// </summary>
        /// <param name="minute"></param>
        public void SetInterval(int minute)
        {
            // The value is in seconds: 45 becomes 45000 ms.
            timer.Interval = minute * 1000;
        }

        /// <summary>
        /// 巡视队列中摄像头的当前索引位
        /// </summary>
        private int cameraIndex = 0;

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The timer is stopped before disposal so that no further ticks switch cameras.
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
        }
    }
}
