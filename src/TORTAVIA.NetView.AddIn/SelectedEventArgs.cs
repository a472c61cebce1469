/*
 * Event data that carries one selection flag; the constructor sets it, and handlers can change it
 * through IsSelected.
 */
using System;
namespace TORTAVIA.NetView.AddIn
{
	public class SelectedEventArgs : EventArgs
	{
		private bool m_IsSelected;
		
		public bool IsSelected
		{
			get { return m_IsSelected; }
			set { m_IsSelected = value; }
		}
		public SelectedEventArgs(bool flag)
		{
			m_IsSelected = flag;		
		}
    }
}
