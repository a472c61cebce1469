/*
 * Supplies a fixed IIDName entry with ID "-1". Its Name reuses the same localized all-alarms
 * resource key as AllExceptionType and is fetched on every read.
 */
namespace SearchAddIns.AlarmSearch
{
    using ICSharpCode.Core;
    using TORTAVIA.NetView.Module;

    public class AllFaultType : IIDName
    {
        public string ID
        {
            get
            {
                return "-1";
            }
        }

        public string Name
        {
            get
            {
                return ResourceService.GetString("SearchAddIns.AlarmSearch.AllAlarm");
            }
        }
    }
}
