
/*
 * Maps platform state events onto a ViewPlay. Construction subscribes OnDataRate to the owner's
 * ReceivingDataRate and takes the shared PlatStateManager, and OnPlatState writes the resolved
 * PlatStates value to the owner.
 */
namespace TORTAVIA.NetView.UI
{
    class IconManager
    {
        internal ViewPlay m_Owner;
  
        private PlatStateManager m_PlatStateManager = null;

        public IconManager(ViewPlay Owner)
        {
            m_Owner = Owner;
            
            m_Owner.ReceivingDataRate += OnDataRate;
           
            m_PlatStateManager = PlatStateManager.Instance;             
        }
        public void OnPlatState(object sender, StateEventArgs  e)
        {
            int ID = int.Parse(e.State.ID);
            // A negative ID means AbNormal. Otherwise the ID is a position in Items, not a key, so
            // "3" reads Items[3].
            if (int.Parse(e.State.ID) < 0)
            {
                m_Owner.PlatStateIsNormal = PlatStates.AbNormal;
            }
            else
            {           
                m_Owner.PlatStateIsNormal = m_PlatStateManager.Items[ID].State;
            }
        }
        public void OnDataRate(object sender, DataRateEventArgs e)
        {
            
        }
    }
}
