/*
 * Contract for controlling one video decode: play, pause, stop and restart, seeking by a progress
 * value, speed, a sound toggle, a settable DecodeChannel and callback, the current DecodeState,
 * and an event for communication failures.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    using System;

    public interface IVideoDecode
    {
        void Pause();
        void Play();
        void Restart();
        void Seek(int progress);
        void SetDecodeConfig();
        void Speed(int speed);
        void Stop();

        event EventHandler<DecodeExceptionEventArgs> CommunicationFailed;

        DecodeChannel DecodeChannel { get; set; }

        DecodeInformation DecodeInfo { get; }

        VideoDecodeCallBack Callback
        {
            get;
            set;
        }

        bool Sound { get; set; }

        DecodeState State { get; }
    }
}
