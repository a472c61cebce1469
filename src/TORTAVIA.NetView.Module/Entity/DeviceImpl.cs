/*
 * Defines the device entity types that sit on SubPlatformDevice, plus a parser for encoder device
 * status. Most classes only set DeviceType in their constructor and inherit everything else.
 * VirtualF5InputServer, VAUServer and StoreGroup also save their member lists in a fixed order.
 * InternalSave runs the base save first. RemoveRelation then sends a SAVE_VIRTUAL_ACCESS request
 * with fg 2 listing removed members, and a second request with fg 1 lists the current members.
 * Every server reply is checked through its IE_RESULT ErrorCode, and failures are logged and shown
 * to the user rather than thrown to the caller.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;

using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;


using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;


#endregion

namespace TORTAVIA.NetView.Module.Entity
{
	#region VirtualF5InputServer

	[DefaultEditor(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.Utility.DefaultEditor.VirtualF5InputServerEditForm")]
	[DefaultUIInfo(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.UI.Base.DefaultUIInfo.VirtualF5InputServerUIInfo")]
	public class VirtualF5InputServer : SubPlatformDevice
	{
		/// <summary>
		/// Members removed since the last save. The property below returns this live list, so
		/// callers add to it directly. RemoveRelation clears it only after a reply with ErrorCode
		/// 0, so after a failed or null reply the same ids are sent again on the next save.
		/// </summary>
		private IList<InputServer> m_RemovedInputServer = new List<InputServer>();
		public IList<InputServer> RemovedInputServerCollection
		{
			get
			{
				return m_RemovedInputServer;
			}
		}
		public VirtualF5InputServer()
		{
			DeviceType = DeviceType.VIRTUALINPUTSERVER;
		}

		/// <summary>
		/// Sends the ids of removed members so the server drops their link to this device. A new
		/// device has nothing stored to unlink, so it returns at once. An empty removed list still
		/// sends a request, just one with no access nodes.
		/// </summary>
		private void RemoveRelation()
		{
			if (this.IsNew)
			{
				return;
			}
			ProtocolBuilder builder = new ProtocolBuilder(50259);
			ProtocolNode node = builder.CreateNode("SAVE_VIRTUAL_ACCESS");
			node.AddAttribute("virtual_access_id", this.ID);
			node.AddAttribute("fg", 2);
			foreach (InputServer inputServer in m_RemovedInputServer)
			{
				ProtocolNode cellNode = node.CreateNode("access");
				cellNode.AddAttribute("id", inputServer.ID);
			}
			string strXml = builder.GetXML();
			try
			{
				// A null DataSet skips every check, so the removed list is neither cleared nor
				// reported as an error.
				DataSet ds = DataService.Proxy.ProcessToDataSet(strXml);
				if (ds != null)
				{
					System.Data.DataTable table = ds.Tables["IE_RESULT"];
					// Reading the reply needs an IE_RESULT table with at least one row. A missing
					// table, a missing row or a non-numeric code throws, and the catch below
					// handles that.
					int code = Convert.ToInt16(table.Rows[0]["ErrorCode"].ToString());
					if (code != 0)
					{
						// This throw is caught by the catch in the same method, so a server error
						// never reaches the caller. It ends as a log entry and an error box.
						throw new TORTAVIAException(DataService.Proxy.GetErrorMessage(code));
					}
					else
					{
						m_RemovedInputServer.Clear();
					}
				}
			}
			catch (Exception e)
			{
				LoggingService.Error(e);
				MessageService.ShowError(e.Message);
			}
		}

		/// <summary>
		/// The base save runs first so a new device has an id to link against. Removals go out
		/// before the full member list with fg 1 is sent.
		/// </summary>
		protected internal override string InternalSave()
		{
			string deviceID = base.InternalSave();

			RemoveRelation();

			ProtocolBuilder builder = new ProtocolBuilder(50259);
			ProtocolNode node = builder.CreateNode("SAVE_VIRTUAL_ACCESS");
			// When IsNew is true, the id returned by the base save is used in place of ID for this
			// request.
			node.AddAttribute("virtual_access_id", this.IsNew ? deviceID : this.ID);
			node.AddAttribute("fg", 1);
			// Only children that are VirtualRelation instances are sent, each by the ID of its
			// ChildDevice. Any other IDeviceRelation child is skipped.
			foreach (IDeviceRelation irelation in this.Children)
			{
				VirtualRelation relation = irelation as VirtualRelation;
				if (relation != null)
				{
					ProtocolNode cellNode = node.CreateNode("access");
					cellNode.AddAttribute("id", ((VirtualRelation)relation).ChildDevice.ID);
				}
			}

			string strXml = builder.GetXML();
			try
			{
				DataSet ds = DataService.Proxy.ProcessToDataSet(strXml);
				if (ds != null)
				{
					System.Data.DataTable table = ds.Tables["IE_RESULT"];
					int code = Convert.ToInt16(table.Rows[0]["ErrorCode"].ToString());
					if (code != 0)
					{
						throw new TORTAVIAException(DataService.Proxy.GetErrorMessage(code));
					}
				}
			}
			catch (Exception e)
			{
				LoggingService.Error(e);
				MessageService.ShowError(e.Message);
			}

			// The id from the base save is returned even when a relation request failed, because
			// those failures are caught above.
			return deviceID;
		}
	}
	#endregion


	#region BackupVAUServer
	/// <summary>
	/// Represents a device entity instance.
	/// </summary>
	public class BackupVAUServer : SubPlatformDevice
	{
		/// <summary>
		/// This class and the other classes that only set DeviceType keep all loading and saving
		/// from SubPlatformDevice.
		/// </summary>
		public BackupVAUServer()
		{
			this.DeviceType = DeviceType.VAUSERVERBACKER;
		}
	}
	#endregion

	#region BackupInputServer
	/// <summary>
	/// Represents a device entity instance.
	/// </summary>
	public class BackupInputServer : SubPlatformDevice
	{
		public BackupInputServer()
		{
			DeviceType = DeviceType.INPUTSERVERBACKER;
		}
	}
	#endregion

	#region BackupDispatchServer
	/// <summary>
	/// Represents a device entity instance.
	/// </summary>
	public class BackupDispatchServer : SubPlatformDevice
	{
		public BackupDispatchServer()
		{
			DeviceType = DeviceType.DISPATCHSERVERBACKER;
		}
	}
	#endregion

	#region BackupStoreServer
	/// <summary>
	/// Represents a device entity instance.
	/// </summary>
	public class BackupStoreServer : SubPlatformDevice
	{
		public BackupStoreServer()
		{
			DeviceType = DeviceType.STORESERVERBACKER;
		}
	}
	#endregion

	#region VAUServer
	/// <summary>
	/// Represents a device entity instance.
	/// </summary>
	[DefaultEditor(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.Utility.DefaultEditor.VAUServerDeviceEditForm")]
	[DefaultUIInfo(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.UI.Base.DefaultUIInfo.VAUServerUIInfo")]
	public class VAUServer : SubPlatformDevice
	{
		/// <summary>
		/// Current encoder members. InternalSave sends every non-null entry with fg 1, and
		/// RemovedDeviceCollection holds those to unlink with fg 2.
		/// </summary>
		private IList<EncoderDevice> m_EncoderDeviceCollection = new List<EncoderDevice>();
		private IList<EncoderDevice> m_RemovedDeviceCollection = new List<EncoderDevice>();

		public VAUServer()
		{
			DeviceType = DeviceType.VAUSERVER;
		}

		public IList<EncoderDevice> EncoderDeviceCollection
		{
			get
			{
				return m_EncoderDeviceCollection;
			}
		}

		public IList<EncoderDevice> RemovedDeviceCollection
		{
			get
			{
				return m_RemovedDeviceCollection;
			}
		}
		/// <summary>
		/// Adds the sip_port column to what the base loads. An empty or non-numeric value throws
		/// out of this method, since nothing here catches it.
		/// </summary>
		protected override System.Data.DataRow InternalInitProperties()
		{
			System.Data.DataRow recordRow = base.InternalInitProperties();
			SipPort = Convert.ToInt32(recordRow["sip_port"].ToString());
			return recordRow;
		}

		/// <summary>
		/// Works like the VirtualF5InputServer version but lists removed encoder devices. It clears
		/// that list only on ErrorCode 0.
		/// </summary>
		private void RemoveRelation()
		{
			if (this.IsNew)
			{
				return;
			}
			ProtocolBuilder builder = new ProtocolBuilder(50259);
			ProtocolNode node = builder.CreateNode("SAVE_VIRTUAL_ACCESS");
			node.AddAttribute("virtual_access_id", this.ID);
			node.AddAttribute("fg", 2);
			foreach (EncoderDevice encoderDevice in m_RemovedDeviceCollection)
			{
				ProtocolNode cellNode = node.CreateNode("access");
				cellNode.AddAttribute("id", encoderDevice.ID);
			}
			string strXml = builder.GetXML();
			try
			{
				DataSet ds = DataService.Proxy.ProcessToDataSet(strXml);
				if (ds != null)
				{
					System.Data.DataTable table = ds.Tables["IE_RESULT"];
					int code = Convert.ToInt16(table.Rows[0]["ErrorCode"].ToString());
					if (code != 0)
					{
						throw new TORTAVIAException(DataService.Proxy.GetErrorMessage(code));
					}
					else
					{
						m_RemovedDeviceCollection.Clear();
					}
				}
			}
			catch (Exception e)
			{
				LoggingService.Error(e);
				MessageService.ShowError(e.Message);
			}
		}

		/// <summary>
		/// Same order as the other InternalSave methods: base save, removals with fg 2, then the
		/// current encoders with fg 1 under the id from the base save for a new device.
		/// </summary>
		protected internal override string InternalSave()
		{
			string deviceID = base.InternalSave();

			RemoveRelation();

			ProtocolBuilder builder = new ProtocolBuilder(50259);
			ProtocolNode node = builder.CreateNode("SAVE_VIRTUAL_ACCESS");
			node.AddAttribute("virtual_access_id", this.IsNew ? deviceID : this.ID);
			node.AddAttribute("fg", 1);
			// Null entries in the collection are skipped rather than sent as an empty id.
			foreach (EncoderDevice encoderDevice in m_EncoderDeviceCollection)
			{
				if (encoderDevice != null)
				{
					ProtocolNode cellNode = node.CreateNode("access");
					cellNode.AddAttribute("id", encoderDevice.ID);
				}
			}
			string strXml = builder.GetXML();
			try
			{
				DataSet ds = DataService.Proxy.ProcessToDataSet(strXml);
				if (ds != null)
				{
					System.Data.DataTable table = ds.Tables["IE_RESULT"];
					int code = Convert.ToInt16(table.Rows[0]["ErrorCode"].ToString());
					if (code != 0)
					{
						throw new TORTAVIAException(DataService.Proxy.GetErrorMessage(code));
					}
				}
			}
			catch (Exception e)
			{
				LoggingService.Error(e);
				MessageService.ShowError(e.Message);
			}

			return deviceID;
		}
	}
	#endregion

	#region StoreServer
	/// <summary>
	/// Represents a device entity instance.
	/// </summary>
	[DefaultEditor(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.Utility.DefaultEditor.StoreServerGroupEditForm")]
	[DefaultUIInfo(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.UI.Base.DefaultUIInfo.StoreGroupUIInfo")]
	public class StoreGroup : SubPlatformDevice
	{
		/// <summary>
		/// 标识成服务器群的码流服务器类型。
		/// </summary>
		private const int GROUPSERVER_DEVICE_TYPE = 8192;
		/// <summary>
		/// Store servers currently in the group. Both lists are returned live by their properties
		/// and feed InternalSave and RemoveRelation.
		/// </summary>
		private IList<StoreServer> m_StoreServerCollection = new List<StoreServer>();
		private IList<StoreServer> m_RemovedStoreServerCollection = new List<StoreServer>();

		public StoreGroup()
		{
			DeviceType = DeviceType.STOREGROUP;
		}

		public IList<StoreServer> StoreServerCollection
		{
			get
			{
				return m_StoreServerCollection;
			}
		}

		public IList<StoreServer> RemovedStoreServerCollection
		{
			get
			{
				return m_RemovedStoreServerCollection;
			}
		}

		/// <summary>
		/// 设置某码流服务器的配置到服务器。
		/// </summary>
		public void StoreServerConfigToServer(StoreConfig config)
		{
			// Sends one store server's limits under command 52097, using the current user's id
			// from the module context. Numeric limits are written as their ToString text. Errors
			// are shown to the user and never thrown.
			ProtocolBuilder builder = new ProtocolBuilder(52097);
			ProtocolNode node = builder.CreateNode("IE_STORE_LIMIT_INFO_SAVE");

			node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
			node.AddAttribute("store_id", config.StoreID);
			node.AddAttribute("store_name", config.StoreName);
			node.AddAttribute("store_num", config.StoreNum.ToString());
			node.AddAttribute("num_threshold", config.StoreNumThreshold.ToString());
			node.AddAttribute("store_space", config.StoreSpaceLimit.ToString());
			node.AddAttribute("space_threshold", config.SpaceThreshold.ToString());
			string strXml = builder.GetXML();
			try
			{
				DataSet ds = DataService.Proxy.ProcessToDataSet(strXml);
				if (ds != null)
				{
					System.Data.DataTable table = ds.Tables["IE_RESULT"];
					int code = Convert.ToInt16(table.Rows[0]["ErrorCode"].ToString());
					if (code != 0)
					{
						throw new TORTAVIAException(DataService.Proxy.GetErrorMessage(code));
					}
				}
			}
			catch (Exception e)
			{
				LoggingService.Error(e);
				MessageService.ShowError(e.Message);
			}
		}

		protected override System.Data.DataRow InternalInitProperties()
		{
			System.Data.DataRow recordRow = base.InternalInitProperties();
			return recordRow;
		}

		/// <summary>
		/// Same removal request as the other classes, built from the removed store servers. The
		/// list is kept when the server reports an error or returns null.
		/// </summary>
		private void RemoveRelation()
		{
			if (this.IsNew)
			{
				return;
			}
			ProtocolBuilder builder = new ProtocolBuilder(50259);
			ProtocolNode node = builder.CreateNode("SAVE_VIRTUAL_ACCESS");
			node.AddAttribute("virtual_access_id", this.ID);
			node.AddAttribute("fg", 2);
			foreach (StoreServer storeServer in m_RemovedStoreServerCollection)
			{
				ProtocolNode cellNode = node.CreateNode("access");
				cellNode.AddAttribute("id", storeServer.ID);
			}
			string strXml = builder.GetXML();
			try
			{
				DataSet ds = DataService.Proxy.ProcessToDataSet(strXml);
				if (ds != null)
				{
					System.Data.DataTable table = ds.Tables["IE_RESULT"];
					int code = Convert.ToInt16(table.Rows[0]["ErrorCode"].ToString());
					if (code != 0)
					{
						throw new TORTAVIAException(DataService.Proxy.GetErrorMessage(code));
					}
					else
					{
						m_RemovedStoreServerCollection.Clear();
					}
				}
			}
			catch (Exception e)
			{
				LoggingService.Error(e);
				MessageService.ShowError(e.Message);
			}
		}

		/// <summary>
		/// The same three-step save as VAUServer, using the store server lists.
		/// </summary>
		protected internal override string InternalSave()
		{
			string deviceID = base.InternalSave();

			RemoveRelation();

			ProtocolBuilder builder = new ProtocolBuilder(50259);
			ProtocolNode node = builder.CreateNode("SAVE_VIRTUAL_ACCESS");
			node.AddAttribute("virtual_access_id", this.IsNew ? deviceID : this.ID);
			node.AddAttribute("fg", 1);
			// Null store servers are left out of the fg 1 list.
			foreach (StoreServer storeServer in m_StoreServerCollection)
			{
				if (storeServer != null && storeServer != null)
				{
					ProtocolNode cellNode = node.CreateNode("access");
					cellNode.AddAttribute("id", storeServer.ID);
				}
			}

			string strXml = builder.GetXML();
			try
			{
				DataSet ds = DataService.Proxy.ProcessToDataSet(strXml);
				if (ds != null)
				{
					System.Data.DataTable table = ds.Tables["IE_RESULT"];
					int code = Convert.ToInt16(table.Rows[0]["ErrorCode"].ToString());
					if (code != 0)
					{
						throw new TORTAVIAException(DataService.Proxy.GetErrorMessage(code));
					}
				}
			}
			catch (Exception e)
			{
				LoggingService.Error(e);
				MessageService.ShowError(e.Message);
			}

			return deviceID;
		}
	}
	#endregion


	#region PUDELEGATESERVER
	/// <summary>
	/// 一代代理服务器
	/// </summary>
	[DefaultUIInfo(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.UI.Base.DefaultUIInfo.PUDELEGATESERVERUIInfo")]
	[DefaultEditor(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.Utility.DefaultEditor.VAUServerDeviceEditForm")]
	public class PUDELEGATESERVER : VAUServer
	{
		// 指定PU代理服务器接受的编码设备ID类型列表，目前为 上海接入，BSS上海接入，网络电视系统节目源服务器，数字电视MSC
		public static IList<string> ValidEncodeDeviceTypeID
		{
			// Builds a fresh list of four ids on each read, so changes made to a returned list are
			// not seen by later readers.
			get
			{
				IList<string> list = new List<string>();
				list.Add("8481");
				list.Add("8485");

				//高清PU代理服务器版本添加网络电视系统节目源服务器、数字电视MSC类型
				list.Add("8489");
				list.Add("8490");
				return list;
			}
		}

		#region Constructor

		/// <summary>
		/// PUDELEGATESERVER inherits VAUServer's encoder lists, sip_port loading and two-request
		/// relation save; only the DeviceType set here differs.
		/// </summary>
		public PUDELEGATESERVER()
		{
			// 设置设备类型为 PU代理服务器
			DeviceType = DeviceType.PUDELEGATESERVER;
		}



		#endregion
	}
	#endregion

	#region TVSServer
	/// <summary>
	/// Represents a device entity instance.
	/// </summary>
	public class TVSServer : SubPlatformDevice
	{
		public TVSServer()
		{
			this.DeviceType = DeviceType.TVS_Server;
		}
	}
	#endregion

	#region VideoBakeServer
	/// <summary>
	/// Represents a device entity instance.
	/// </summary>
	public class VideoBakeServer : SubPlatformDevice
	{
		public VideoBakeServer()
		{
			this.DeviceType = DeviceType.FileBake_Server;
		}
	}
	#endregion

	#region EncoderDeviceWatcher
	/// <summary>
	/// Holds one status snapshot of an encoder device, filled from XML by FillData. Setters are
	/// internal, but the four lists are returned live and could be changed by callers.
	/// </summary>
	public class EncoderDeviceStateWatcher
	{
		private string m_Description;
		private IList<HardDisk> m_Disks = new List<HardDisk>();
		private IList<VideoChannel> m_VideoChannels = new List<VideoChannel>();
		private IList<DI> m_DIs = new List<DI>();
		private IList<DO> m_DOs = new List<DO>();
		/// <summary>
		/// Settable only inside the assembly; FillData does not touch it.
		/// </summary>
		private DateTime m_DateTime;
		private bool m_EncoderDeviceState;

		public string Description
		{
			get
			{
				return m_Description;
			}
			internal set
			{
				m_Description = value;
			}
		}

		public bool EncoderDeviceState
		{
			get
			{
				return m_EncoderDeviceState;
			}
			internal set
			{
				m_EncoderDeviceState = value;
			}
		}

		public IList<HardDisk> Disks
		{
			get
			{
				return m_Disks;
			}
		}

		public IList<VideoChannel> VideoChannels
		{
			get
			{
				return m_VideoChannels;
			}
		}

		public IList<DI> DIs
		{
			get
			{
				return m_DIs;
			}
		}

		public IList<DO> DOs
		{
			get
			{
				return m_DOs;
			}
		}

		public DateTime DateTime
		{
			get
			{
				return m_DateTime;
			}
			internal set
			{
				m_DateTime = value;
			}
		}

		/// <summary>
		/// Static and shared by all instances. While EncoderDevice.WatchTimer exists, reads and
		/// writes go to that timer. Otherwise they go to a stored property that defaults to 5000.
		/// </summary>
		public static double Interval
		{
			get
			{
				if (EncoderDevice.WatchTimer != null)
				{
					return EncoderDevice.WatchTimer.Interval;
				}
				return ICSharpCode.Core.PropertyService.Get<double>("EncoderDevice.WatchTimer.Interval", 5000d);
				
			}
			set 
			{
				if (EncoderDevice.WatchTimer != null)
				{
					// The Enabled flag is saved so a stopped timer stays stopped after the change.
					// A running timer is stopped, given the new interval, then started again.
					bool enabled = EncoderDevice.WatchTimer.Enabled;
					if (enabled)
					{
						EncoderDevice.WatchTimer.Enabled = false;
					}
					EncoderDevice.WatchTimer.Interval = value;
					EncoderDevice.WatchTimer.Enabled = enabled;
				}
				else
				{
					// With no timer, the value is only stored in the property. A value written to
					// a live timer is not stored in the property.
					ICSharpCode.Core.PropertyService.Set<double>("EncoderDevice.WatchTimer.Interval", value);
				}
			}
		}

		public class HardDisk
		{
			/// <summary>
			/// FillData casts the raw integer status to this enum. Values other than 1 and 2 give
			/// an unnamed enum value without any error.
			/// </summary>
			public enum DiskStatus
			{OK = 1, NotOK = 2}
			private string diskId;
			private int totalSize;
			private int freeSize;
			private DiskStatus status;

			public string DiskId
			{
				get
				{
					return diskId;
				}
				internal set
				{
					diskId = value;
				}
			}

			public int TotalSize
			{
				get
				{
					return totalSize;
				}
				internal set
				{
					totalSize = value;
				}
			}

			public int FreeSize
			{
				get
				{
					return freeSize;
				}
				internal set
				{
					freeSize = value;
				}
			}

			public DiskStatus Status
			{
				get
				{
					return status;
				}
				internal set
				{
					status = value;
				}
			}
		}

		/// <summary>
		/// Flags as set by FillData: RecordStatus is true for a non-zero input. SignalStatus and
		/// HardwareStatus are inverted, so an input of 0 reads as true.
		/// </summary>
		public class VideoChannel
		{
			private string videoId;
			private bool recordStatus;
			private bool signalStatus;
			private bool hardwareStatus;
			private int bitRate;

			public string VideoId
			{
				get
				{
					return videoId;
				}
				internal set
				{
					videoId = value;
				}
			}

			public bool RecordStatus
			{
				get
				{
					return recordStatus;
				}
				internal set
				{
					recordStatus = value;
				}
			}

			public bool SignalStatus
			{
				get
				{
					return signalStatus;
				}
				internal set
				{
					signalStatus = value;
				}
			}

			public bool HardwareStatus
			{
				get
				{
					return hardwareStatus;
				}
				internal set
				{
					hardwareStatus = value;
				}
			}

			public int BitRate
			{
				get
				{
					return bitRate;
				}
				internal set
				{
					bitRate = value;
				}
			}
		}

		/// <summary>
		/// DI and DO Status have public setters, unlike the other snapshot fields.
		/// </summary>
		public class DI
		{
			private string channelNumber;
			private bool status;

			public string ChannelNumber
			{
				get
				{
					return channelNumber;
				}
				internal set
				{
					channelNumber = value;
				}
			}

			public bool Status
			{
				get
				{
					return status;
				}
				set
				{
					status = value;
				}
			}
		}

		public class DO
		{
			private string channelNumber;
			private bool status;

			public string ChannelNumber
			{
				get
				{
					return channelNumber;
				}
				internal set
				{
					channelNumber = value;
				}
			}

			public bool Status
			{
				get
				{
					return status;
				}
				set
				{
					status = value;
				}
			}
		}

		/// <summary>
		/// Parses the status XML with DataSet.ReadXml and reads the tables parameters, disk,
		/// videoChannel, alarmIn and alarmOut. Each list is cleared and refilled on every call, and
		/// a missing table leaves its list empty. Any parse or conversion error is caught, so lists
		/// filled before the error stay partly updated.
		/// </summary>
		internal void FillData(string str)
		{
			System.Data.DataSet ds = new System.Data.DataSet();
			System.IO.StringReader sr = new System.IO.StringReader(str);
			try
			{
				ds.ReadXml(sr);

				//设置设备状态
				DataTable dt = ds.Tables["parameters"];
				int deviceStatus;
				if (dt != null)
				{
					// 0 sets the state true with OK, 1 gives CPUHigh and 2 gives HardError. Any
					// other value, for example 3, sets the state false and leaves Description as
					// it was before.
					deviceStatus = Convert.ToInt32(dt.Rows[0]["deviceStatus"].ToString());
					EncoderDeviceState = deviceStatus == 0 ? true : false;
					if (deviceStatus == 0)
					{
						Description = "OK";
					}
					if (deviceStatus == 1)
					{
						Description = "CPUHigh";
					}
					if (deviceStatus == 2)
					{
						Description = "HardError";
					}
				}
				else
				{
					this.EncoderDeviceState = false;
					Description = "没有取到EncoderDevice的状态.";
					// Returning here skips the clears below, so disk, channel, DI and DO data from
					// the previous call remain.
					return;
				}

				//设置磁盘列表信息
				Disks.Clear();
				dt = ds.Tables["disk"];

				HardDisk hardDisk;
				if (dt != null)
				{
					foreach (DataRow row in dt.Rows)
					{
						hardDisk = new HardDisk();
						hardDisk.DiskId = row["diskId"].ToString();
						hardDisk.FreeSize = Convert.ToInt32(row["freeSize"].ToString());
						hardDisk.TotalSize = Convert.ToInt32(row["totalSize"].ToString());
						// A status of "1" maps to DiskStatus.OK and "2" to NotOK.
						hardDisk.Status = (HardDisk.DiskStatus)Convert.ToInt32(row["status"].ToString());
						Disks.Add(hardDisk);
					}
				}

				//设置视频信息
				VideoChannels.Clear();
				dt = ds.Tables["videoChannel"];
				VideoChannel videoChannel;
				if (dt != null)
				{
					foreach (DataRow row in dt.Rows)
					{
						videoChannel = new VideoChannel();
						videoChannel.VideoId = row["videoId"].ToString();
						// Convert.ToBoolean on an int is true for any non-zero value. A
						// signalStatus of "0" gives SignalStatus true and "1" gives false, because
						// of the negation.
						videoChannel.RecordStatus = Convert.ToBoolean(Convert.ToInt32(row["recordStatus"].ToString()));
						videoChannel.SignalStatus = !Convert.ToBoolean(Convert.ToInt32(row["signalStatus"].ToString()));
						videoChannel.HardwareStatus = !Convert.ToBoolean(Convert.ToInt32(row["hardwareStatus"].ToString()));
						videoChannel.BitRate = Convert.ToInt32(row["bitRate"].ToString());
						VideoChannels.Add(videoChannel);
					}
				}

				//设置DI信息
				DIs.Clear();
				dt = ds.Tables["alarmIn"];
				DI diItem;
				if (dt != null)
				{
					foreach (DataRow row in dt.Rows)
					{
						diItem = new DI();
						diItem.ChannelNumber = row["channelNumber"].ToString();
						// Any non-zero status text such as "1" makes the input true, and "0" makes
						// it false.
						diItem.Status = Convert.ToBoolean(Convert.ToInt32(row["status"].ToString()));
						DIs.Add(diItem);
					}
				}

				//设置DO信息
				DOs.Clear();
				dt = ds.Tables["alarmOut"];
				DO doItem;
				if (dt != null)
				{
					foreach (DataRow row in dt.Rows)
					{
						doItem = new DO();
						doItem.ChannelNumber = row["channelNumber"].ToString();
						// DO status is read the same way as DI: non-zero means true.
						doItem.Status = Convert.ToBoolean(Convert.ToInt32(row["status"].ToString()));
						DOs.Add(doItem);
					}
				}
			}
			catch
			{
                // Only the raw input string is logged, not the exception itself. The caller gets
                // no sign that parsing failed.
                LoggingService.Error(str);
			}
		}
	}
	#endregion
}
