/*
 * Pairs a video name with a playing-state text, and wraps a single Exception as event arguments.
 * Both classes take their values in the constructor.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
	public class DecodeInformation
	{
		private string m_VideoName;
		private string m_PlayingState;

		public string VideoName
		{
			get
			{
				return m_VideoName;
			}
			set
			{
				this.m_VideoName = value;
			}
		}

		public string PlayingState
		{
			get
			{
				return m_PlayingState;
			}
			set
			{
				this.m_PlayingState = value;
			}
		}

		/// <summary>
		/// Either text may be null, since nothing here checks it.
		/// </summary>
		public DecodeInformation(string videoName, string playState)
		{
			this.m_VideoName = videoName;
			this.m_PlayingState = playState;
		}

	}

	public class DecodeExceptionEventArgs : EventArgs
	{
		private Exception m_Exception;

		public Exception Exception
		{
			get
			{
				return m_Exception;
			}
		}

		public DecodeExceptionEventArgs(Exception e)
		{
			m_Exception = e;
		}
	}
}
