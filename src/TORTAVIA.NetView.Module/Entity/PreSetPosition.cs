/*
 * Holds an ID and a name for an entry owned by one CameraDevice, which is fixed at construction.
 * Only this assembly can set ID, while any caller can change Name.
 */
namespace TORTAVIA.NetView.Module.Entity
{
	/// <summary>
	/// 獎痰듯볠
	/// </summary>
	public class PreSetPosition:IIDName
	{
		CameraDevice m_CameraDevice;
		string m_ID = string.Empty;
		string m_Name = string.Empty;
		
		/// <summary>
		/// The constructor is internal, so only this assembly creates these entries.
		/// </summary>
		internal PreSetPosition (CameraDevice cameraDevice)
		{
			this.m_CameraDevice = cameraDevice;
		}

		public CameraDevice CameraDevice
		{
			get {return m_CameraDevice;}
		}
		
		public string ID
		{
			get {return m_ID;}
			internal set {m_ID = value;}
		}

		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}
	}
}
