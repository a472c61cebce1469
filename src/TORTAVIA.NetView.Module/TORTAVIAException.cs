using System;
using ICSharpCode.Core;
namespace TORTAVIA.NetView.Module
{
	/// <summary>
	/// 拳磅逛
	/// </summary>
	public class TORTAVIAException:Exception
	{
		/// <summary>
		/// 朞淃句빵
		/// </summary>
		/// <param name="message"></param>
		public TORTAVIAException(string message):base(message)
		{
			// Messages passed in directly get the generic unknown-error code, since there is no
			// protocol code to keep.
			m_ExceptionID = UnKnownError;
		}

		/// <summary>
		/// The parameterless form leaves the id at its field default of 99999, not UnKnownError.
		/// </summary>
		public TORTAVIAException():base()
		{

		}
		/// <summary>
		/// 朞淃句빵
		/// </summary>
		/// <param name="exceptionid"></param>
		public TORTAVIAException(int exceptionid):base(Protocols.V00003_ERROR_MESSAGE(exceptionid))
		{
			// The message text was already looked up from this same code in the base call.
			m_ExceptionID = exceptionid;
		}
		/// <summary>
		/// 뚤蹶宮係鑒
		/// </summary>
		public static readonly int CustomGroupAdminNameIsNull=-9997;
		/// <summary>
		/// 뚤蹶角뤠닸瞳냔
		/// </summary>
		public static readonly int CustomGroupAdminNameIsExist =-9998;
		/// <summary>
		/// 矜狼路劤딜繫법
		/// </summary>
		public static readonly int LoginAgain =-10001;
		/// <summary>
		/// 拳磅謎鑒
		/// </summary>
		public static readonly int UnKnownError =-1;


		/// <summary>
		/// Only the parameterless constructor leaves this default in place.
		/// </summary>
		int m_ExceptionID=99999;
		/// <summary>
		/// 무陋謎
		/// </summary>
		public int ExceptionID
		{
			get
			{
				return this.m_ExceptionID;
			}
			set
			{
				this.m_ExceptionID = value;
			}
		}
		/// <summary>
		/// 鞏
		/// </summary>
		public void ShowMessage()
		{
			MessageService.ShowError(this.Message);
		}
	}
}
