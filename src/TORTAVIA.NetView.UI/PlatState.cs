/*
 * Classifies every status-bar state as Normal, Dynamic or AbNormal. PlatState is an immutable
 * record of an ID string, a description and its category. PlatStateManager is a lazily created
 * single instance. On first use it builds one PlatState for each entry in Resource.BarState, using
 * the entry's number as the ID and its text as the description. IconManager then reads a category
 * by list position.
 */
using System;
using System.Collections.Generic;

namespace TORTAVIA.NetView.UI
{
    public class PlatState
    {
        private PlatStates m_State = PlatStates.Normal;
        private String m_ID = "";
        private String m_Description = "";

       public  PlatState(String ID, String Description, PlatStates State)
        {
            m_ID = ID;
            m_Description = Description;
            m_State = State;
        }
       public String ID
        {
            get { return m_ID; }
        }
        public  String Description
        {
            get { return m_Description; }
        }
        public PlatStates State
        {
            get { return m_State; }
        }
    }
    public class PlatStateManager
    {
        private static PlatStateManager m_Manager = null;

        /// <summary>
        /// Created on first access and reused afterwards. The list is built only once, so BarState
        /// entries added later are not reflected.
        /// </summary>
        public static PlatStateManager Instance
        {
            get 
            {
                if (m_Manager != null)
                {
                    return m_Manager;
                }
                else
                {
                    return m_Manager = new PlatStateManager();
                }
            }
        }
        
        private List<PlatState> m_PlatStates = new List<PlatState>();

        private PlatStateManager()
        {
            // Each entry yields exactly one item. Items therefore holds as many entries as
            // BarState had, in its enumeration order rather than key order.
            foreach (KeyValuePair<Int32, String> p in Resource.BarState)
	        {
		        switch(p.Key)
                {
                    //稳态
                    case (int)PlayStateType.Ready          ://稳定状态
                    case (int)PlayStateType.Connected      :
                    case (int)PlayStateType.Stop           :
                    case (int)PlayStateType.Pause_Replay_VideoFile :
                        m_PlatStates.Add(new PlatState(p.Key.ToString(), Resource.BarState[p.Key], PlatStates.Normal));
                        break;
                    //动态状态
                    case (int)PlayStateType.Connecting         ://动态变化状态
                    case (int)PlayStateType.Getting_Router     :
                    case (int)PlayStateType.ReConnecting       : 
                    case (int)PlayStateType.Requesting_Video   : 
                    case (int)PlayStateType.Playing            : 
                    case (int)PlayStateType.Playing_Recording  :                    
                        m_PlatStates.Add(new PlatState(p.Key.ToString(), Resource.BarState[p.Key], PlatStates.Dynamic));
                        break;
                    //非稳态
                    case (int)PlayStateType.Connected_Fail     ://非正常状态      
                    case (int)PlayStateType.Requested_Fail     :
                    case (int)PlayStateType.Interrupt_Video    : 
                    case (int)PlayStateType.Interrupt_Recording:            
                    // The listed failure cases share this branch with every unlisted key, such as
                    // Other, the overtime and error states, and the negative codes loaded from
                    // system_message.xml, so all become AbNormal.
                    default:
                        m_PlatStates.Add(new PlatState(p.Key.ToString(), Resource.BarState[p.Key], PlatStates.AbNormal));
                        break;
                }             
	        }
        }
        public IList<PlatState> Items
        {
            get
            {
                return this.m_PlatStates;
            }
        }

    }
}
