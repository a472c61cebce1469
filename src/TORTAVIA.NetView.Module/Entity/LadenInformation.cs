/*
 * Plain holders for server load figures: counts of encoder and camera devices, each split into
 * SDK, standard and total, together with the DataRow they came from. InputServerLadenInformation
 * adds the same three-way split for DI and DO devices. Nothing here computes or checks the counts;
 * every value is set from outside.
 */
using System.Data;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
		/// <summary>
		/// 负载信息。
		/// </summary>
		public class LadenInformation
		{
				public System.Data.DataRow DataRow
				{
						get { return m_DataRow; }
						// The setter is internal, so only code in this assembly can attach the
						// source row.
						internal set { m_DataRow = value; }
				}

				public int SDKEncoderDeviceCount
				{
						get { return m_SDKEncoderDeviceCount; }
						set { m_SDKEncoderDeviceCount = value; }
				}

				public int SDKCameraDeviceCount
				{
						get { return m_SDKCameraDeviceCount; }
						set { m_SDKCameraDeviceCount = value; }
				}

				public int StandardEncoderDeviceCount
				{
						get { return m_StandardEncoderDeviceCount; }
						set { m_StandardEncoderDeviceCount = value; }
				}

				public int StandardCameraDeviceCount
				{
						get { return m_StandardCameraDeviceCount; }
						set { m_StandardCameraDeviceCount = value; }
				}

				/// <summary>
				/// Stored on its own; nothing here keeps the total equal to the SDK count plus the
				/// standard count.
				/// </summary>
				public int TotalEncoderDeviceCount
				{
						get { return m_TotalEncoderDeviceCount; }
						set { m_TotalEncoderDeviceCount = value; }
				}

				public int TotalCameraDeviceCount
				{
						get { return m_TotalCameraDeviceCount; }
						set { m_TotalCameraDeviceCount = value; }
				}

				private System.Data.DataRow m_DataRow;
				private int m_SDKEncoderDeviceCount;
				private int m_SDKCameraDeviceCount;
				private int m_StandardEncoderDeviceCount;
				private int m_StandardCameraDeviceCount;
				private int m_TotalEncoderDeviceCount;
				private int m_TotalCameraDeviceCount;
		}

		/// <summary>
		/// Load figures for an input server, adding DI and DO device counts to the encoder and
		/// camera counts.
		/// </summary>
		public class InputServerLadenInformation : LadenInformation
		{
				private int m_SDKDIDeviceCount;
				private int m_SDKDODeviceCount;
				private int m_StandardDIDeviceCount;
				private int m_StandardDODeviceCount;
				private int m_TotalDIDeviceCount;
				private int m_TotalDODeviceCount;

				public int SDKDIDeviceCount
				{
						get { return m_SDKDIDeviceCount; }
						set { m_SDKDIDeviceCount = value; }
				}

				public int SDKDODeviceCount
				{
						get { return m_SDKDODeviceCount; }
						set { m_SDKDODeviceCount = value; }
				}

				public int StandardDIDeviceCount
				{
						get { return m_StandardDIDeviceCount; }
						set { m_StandardDIDeviceCount = value; }
				}

				public int StandardDODeviceCount
				{
						get { return m_StandardDODeviceCount; }
						set { m_StandardDODeviceCount = value; }
				}

				public int TotalDIDeviceCount
				{
						get { return m_TotalDIDeviceCount; }
						set { m_TotalDIDeviceCount = value; }
				}

				public int TotalDODeviceCount
				{
						get { return m_TotalDODeviceCount; }
						set { m_TotalDODeviceCount = value; }
				}
		}
}
