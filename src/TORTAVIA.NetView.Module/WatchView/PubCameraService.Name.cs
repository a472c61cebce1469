using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module.WatchView
{
    public partial class PubCameraService
    {
        private static IDNameCollection<PubCameraGroup> m_Groups;

        /// <summary>
        /// Created on demand. UnInit sets m_Groups to null, so the next access starts with an empty
        /// collection.
        /// </summary>
        private static IDNameCollection<PubCameraGroup> Groups
        {
            get {
                if (m_Groups == null)
                {
                    m_Groups = new IDNameCollection<PubCameraGroup>();
                }
                return m_Groups;
            }
        }

        public static PubCameraGroup CreateRootPubCameraGroup(string groupName)
        {
            if(Initialized)
            {
                // Allowed only after Init, which builds _PubCameraGroup. The new group has no
                // Parent yet, so it is saved with up_parameter "0" before it joins the root's items.
                PubCameraGroup PCG = new PubCameraGroup();
                PCG.Name = groupName;
                PCG.Save();
                PCG.Parent = _PubCameraGroup;
                _PubCameraGroup.Items.Add(PCG);
                return PCG;
            }
            else
            {
                throw new TORTAVIAException("CreateRootPubCameraGroup Error.");
            }
        }
    }
}
