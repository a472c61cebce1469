/*
 * Supplies a fixed IIDName entry whose ID is always "0" and whose Name is the localized all-alarms
 * label, read from the resource service on every access.
 */
namespace SearchAddIns.AlarmSearch
{
    using ICSharpCode.Core;
    using TORTAVIA.NetView.Module;

    public class AllExceptionType : IIDName
    {
        public string ID
        {
            get
            {
                return "0";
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
