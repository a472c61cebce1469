/*
 * Event data carrying a single integer offset, stored by the constructor and readable only through
 * OffSet.
 */
using System;

namespace TORTAVIA.NetView.UI
{
    public class MoveToOffsetArgs : EventArgs
    {
        private int offSet;

        public MoveToOffsetArgs(int offSet)
        {
            this.offSet = offSet;
        }

        public int OffSet
        {
            get
            {
                return offSet;
            }
        }
    }
}
