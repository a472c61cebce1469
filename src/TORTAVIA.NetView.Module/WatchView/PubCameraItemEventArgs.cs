/*
 * Event data carrying a single public camera item, fixed at construction and exposed read-only.
 */
using System;

namespace TORTAVIA.NetView.Module.WatchView
{
    public class PubCameraItemEventArgs : EventArgs
    {
        private PubCameraBaseItem m_Item;
        public PubCameraBaseItem Item { get { return m_Item; } }
        public PubCameraItemEventArgs( PubCameraBaseItem item)
        {
            m_Item = item;
        }
    }
}
