/*
 * Mutable event data describing a rectangle by integer X, Y, Width and Height. The parameterless
 * constructor leaves all four at zero, so each must be set through its property.
 */
using System;

namespace TORTAVIA.NetView.UI
{
    public class NotifySelectRECTArgs : EventArgs
    {
        private int m_Width;

        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }
        private int m_Height;

        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
        private int m_X;

        public int X
        {
            get { return m_X; }
            set { m_X = value; }
        }
        private int m_Y;

        public int Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        public NotifySelectRECTArgs()
        {

        }
    }
}
