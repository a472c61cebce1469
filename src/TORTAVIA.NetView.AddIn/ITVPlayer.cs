/*
 * Declares the contract for a player in a screen-wall unit that can show either a live camera or a
 * recorded file. Callers drive it with play, pause, stop, restart, seek and speed commands, and
 * with Bind and UnBind by number. Events named after those actions let listeners follow its state.
 */
namespace TORTAVIA.NetView.AddIn {
    using TORTAVIA.NetView.Module.Entity;
    using System;
    using TORTAVIA.NetView.Controls;

    public interface ITVPlayer {
        ScreenWallUnit Owner {
            get;
        }

        void PlayCamera(CameraDevice camera);

        void PlayFile(TORTAVIA.NetView.UI.VideoFile file);

        void Play();

        void Stop();

        void Pause();

        void Restart();

        void Seek(int progress);

        int Progress {
            get;
            set;
        }

        void IncSpeed();

        void DecSpeed();

        int PlaySpeed {
            get;
            set;
        }

        event EventHandler<IDNameEventArgs> CameraPlayed;

        event EventHandler<IDNameEventArgs> FilePlayed;

        event EventHandler PlayedAfterPause;

        event EventHandler Stoped;

        event EventHandler Paused;

        event EventHandler Restarted;

        event EventHandler<IntEventArgs> Seeked;

        event EventHandler<SpeedEventArgs> SpeedChanged;

        event EventHandler<IntEventArgs> Binded;

        event EventHandler UnBinded;

        bool Sound {
            get;
            set;
        }

        void Bind(int no);

        void UnBind();

        /// <summary>
        /// These signatures match the Binded and UnBinded events, so they can be attached directly
        /// as handlers for them.
        /// </summary>
        void OnBinded(object sender, IntEventArgs e);

        void OnUnBinded(object sender, EventArgs e);
    }
}
