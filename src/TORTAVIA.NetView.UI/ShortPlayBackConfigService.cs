
/*
 * Holds two process-wide playback settings in static fields, an enable flag that starts false and
 * a Time value that starts at 10. Both are read and written through static properties without any
 * range check.
 */
namespace TORTAVIA.NetView.UI
{
    class ShortPlayBackConfigService
    {
        private static bool enable = false;
        private static int time = 10;

        public static bool Enable
        {
            get { return ShortPlayBackConfigService.enable; }
            set { ShortPlayBackConfigService.enable = value; }
        }
        public static int Time
        {
            get { return ShortPlayBackConfigService.time; }
            set { ShortPlayBackConfigService.time = value; }
        }
    }
}
