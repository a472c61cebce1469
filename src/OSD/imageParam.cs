/*
 * Holds four public integer image adjustment values with no range checks; each starts at zero.
 */
using System;

namespace OSD
{
    public class imageParam
    {
        public Int32 bright;
        public Int32 contrast;
        public Int32 saturation;
        public Int32 gray;
    }
}
