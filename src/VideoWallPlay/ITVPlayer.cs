/*
 * Defines the contract for a player that shows a camera or a recorded video file on a decode
 * channel, with play, pause, stop, restart, seek, speed and sound controls. It also declares
 * events that report those actions. The enums and EventArgs classes below carry the data for those
 * events.
 */
using System;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.AddIn;

namespace VideoWallPlay
{
    public interface ITVPlayer
    {
        DecodeChannel DecodeChannel { get; set;}
        void PlayCamera(CameraDevice camera);
        void PlayFile(VideoFile file);
        void Play();
        void Stop();
        void Pause();
        void Restart();
        void Seek(int progress);
        int Progress { get; set; }
        void IncSpeed();
        void DecSpeed();
        int PlaySpeed { get; set; }
        event EventHandler<IDNameEventArgs> CameraPlayed;
        event EventHandler<IDNameEventArgs> FilePlayed;
        event EventHandler PlayedAfterPause;
        event EventHandler Stoped;
        event EventHandler Paused;
        event EventHandler Restarted;
        event EventHandler<IntEventArgs> Seeked;
        event EventHandler<SpeedEventArgs> SpeedChanged;
        bool Sound { get; set; }
    }

    /// <summary>
    /// Fast has the value 0 and Slow the value 2, so no named member has the value 1.
    /// </summary>
    public enum Speed
    {
        Fast,
        Slow = 2,
    }

    /// <summary>
    /// Vacant is the first member and so the default value, meaning a player with nothing loaded.
    /// </summary>
    public enum PlayerKind
    {
        Vacant,
        PlayingCamera,
        PlayingFile
    }

    /// <summary>
    /// Speed can be set after construction, unlike the values in the other argument classes here.
    /// </summary>
    public class SpeedEventArgs : EventArgs
    {
        Speed m_Speed;
        public Speed Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }
        public SpeedEventArgs(Speed speed)
        {
            m_Speed = speed;
        }
    }

    public class PlayerStateEventArgs : EventArgs
    {
        PlayerKind m_State;
        public PlayerKind State
        {
            get { return m_State; }
        }
        public PlayerStateEventArgs(PlayerKind state)
        {
            m_State = state;
        }
    }

    /// <summary>
    /// Carries one integer, such as the position reported by Seeked.
    /// </summary>
    public class IntEventArgs : EventArgs
    {
        int m_Param;
        public int Param
        {
            get { return m_Param; }
        }
        public IntEventArgs(int param)
        {
            m_Param = param;
        }
    }
}
