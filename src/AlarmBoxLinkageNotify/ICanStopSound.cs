/*
 * Declares one check of whether a given alarm lets the sound stop.
 */
using TORTAVIA.NetView.Module;

namespace AlarmBoxLinkageNotify
{
    internal interface ICanStopSound
    {
        bool CanStop(TORTAVIA.NetView.Module.Alarm alarm);
    }
}
