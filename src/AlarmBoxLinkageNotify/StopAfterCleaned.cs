/*
 * Defines two sound-stop rules, each with a fixed ID and a localized name. One lets the alarm
 * sound stop once the alarm is cleared, and the other once it is affirmed.
 */
using System.Text;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;

namespace AlarmBoxLinkageNotify
{
    /// <summary>
    /// 声音停止情况，在“清除后”停止播放声音
    /// </summary>
    class StopAfterCleaned : IIDName, ICanStopSound
    {
        #region IIDName Members

        public string ID
        {
            // GetInstanceByID compares against this "0", so it must stay distinct from the other
            // rule's "1".
            get { return "0"; }
        }

        public string Name
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.StopAfterClear"); }
        }

        #endregion

        #region ICanStopSound Members

        /// <summary>
        /// Returns the alarm state's Cleaned flag; a null alarm throws.
        /// </summary>
        public bool CanStop(Alarm a)
        {
            return (a.State.Cleaned);
        }

        #endregion
    }

    class StopAfterAffirmed : IIDName, ICanStopSound
    {
        #region IIDName Members

        public string ID
        {
            get { return "1"; }
        }

        public string Name
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.StopAfterAffirm"); }
        }

        #endregion

        #region ICanStopSound Members

        /// <summary>
        /// Only the Affirmed flag is checked here, so Cleaned plays no part in this rule.
        /// </summary>
        public bool CanStop(Alarm a)
        {
            return (a.State.Affirmed);
        }

        #endregion
    }
}
