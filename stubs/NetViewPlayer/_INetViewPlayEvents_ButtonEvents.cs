// Stand-in for the mouse event argument classes of the AxImp wrapper (AxInterop.NETVIEWPLAYERADVLib) that
// src/AxNETVIEWPLAYERADVLib declares handlers for but does not hold: the pointer position in player pixels.
namespace AxNETVIEWPLAYERADVLib
{
    public class _INetViewPlayEvents_LButtonDownEvent
    {
        public int x;
        public int y;

        public _INetViewPlayEvents_LButtonDownEvent(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class _INetViewPlayEvents_LButtonUpEvent
    {
        public int x;
        public int y;

        public _INetViewPlayEvents_LButtonUpEvent(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class _INetViewPlayEvents_RButtonDownEvent
    {
        public int x;
        public int y;

        public _INetViewPlayEvents_RButtonDownEvent(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class _INetViewPlayEvents_RButtonUpEvent
    {
        public int x;
        public int y;

        public _INetViewPlayEvents_RButtonUpEvent(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class _INetViewPlayEvents_MouseMoveEvent
    {
        public int x;
        public int y;

        public _INetViewPlayEvents_MouseMoveEvent(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
