/*
 * Holds one entry of a patrol queue: a camera with an optional preset position, plus two UI flags
 * for whether it is playing on the wall and whether it is selected in the list. PlayStates names
 * the queue's play states.
 */
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPatrol
{
    /// <summary>
    /// 巡视队列的播放状态
    /// </summary>
    public enum PlayStates
    {
        Playing,
        Pause,
        Stop
    }

    /// <summary>
    /// 巡视队列中的一个位置：摄像机及其预置位
    /// </summary>
    public class PatrolCamera
    {
        private CameraDevice camera;
        private PreSetPosition preSetPosition;
        private bool isPlaying;
        private bool isSelected;

        /// <summary>
        /// The preset starts empty and both flags start false.
        /// </summary>
        public PatrolCamera(CameraDevice camera)
        {
            this.camera = camera;
        }

        public CameraDevice Camera
        {
            get { return camera; }
            set { camera = value; }
        }

        /// <summary>
        /// 预置位，没有时为空
        /// </summary>
        public PreSetPosition PreSetPosition
        {
            get { return preSetPosition; }
            set { preSetPosition = value; }
        }

        /// <summary>
        /// 是否正在电视墙上播放
        /// </summary>
        public bool IsPlaying
        {
            get { return isPlaying; }
            set { isPlaying = value; }
        }

        /// <summary>
        /// 是否在摄像机列表中被选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }
    }
}
