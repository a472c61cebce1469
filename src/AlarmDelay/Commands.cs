/*
 * Declares an empty Commands class with only a parameterless constructor.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;

namespace AlarmDelay
{
	public class Commands
	{
		public Commands()
		{
		}

	}
}
