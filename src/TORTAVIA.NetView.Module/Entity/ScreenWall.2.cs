/*
 * Models a video screen wall device: its grid size, the screens it is split into, and the decoder
 * output each screen is wired to. The screen layout is loaded from the data service the first time
 * Screens is read. Each result row becomes a SingleScreen with bounds, an OutputChannel on the
 * matching decoder and a run of DecodeChannels, and SaveScreens sends the same shape back.
 * Device-level save and delete send their own requests around the base Device behavior.
 * DecodeChannel links to an IVideoDecode and raises events when that link changes or when a decode
 * state query fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using System.Security.Principal;


namespace TORTAVIA.NetView.Module.Entity
{
	/// <summary>
	/// A Device whose layout state is m_Rows, m_Columns and the lazily filled m_Screens; Rows and
	/// Columns stay at 1 until a query or a caller sets them.
	/// </summary>
	[PropertyBag("/PropertyBags/ScreenWall")]
	[DefaultUIInfo("TORTAVIA.NetView.Utility","TORTAVIA.NetView.Utility.Base.DefaultUIInfo.ScreenWallUIInfo")]
	public class ScreenWall:Device
	{
        private int m_Rows = 1;
        private int m_Columns = 1;

		#region 构造函数


		public ScreenWall()
		{
			// Fixed kind code for screen walls; InternalSave sends it as device_kind.
			this.DeviceKind = 7;
		}

		#endregion

		#region Public 属性

		public IList<DecoderDevice> DecoderDevices
		{
			get
			{
				// Rebuilt on every get by walking Screens, which may trigger the server query.
				// Screens without an output are skipped and each decoder is added once, so two
				// screens on the same decoder give one entry. Changes to the returned list do not
				// affect the wall.
				IList<DecoderDevice> devices = new List<DecoderDevice>();
				foreach (SingleScreen s in this.Screens)
				{
					if (s.OutputChannel != null && ! devices.Contains(s.OutputChannel.DecoderDevice))
					{
						devices.Add(s.OutputChannel.DecoderDevice);
					}
				}

				return devices;
			}

		}

		private TORTAVIA.NetView.Module.Collection.EditableCollection<SingleScreen> m_Screens;
		public TORTAVIA.NetView.Module.Collection.EditableCollection<SingleScreen> Screens
		{
			get
			{
                // Loads on first access only; after that the cached collection is returned until
                // RefreshScreens reloads it.
                if (m_Screens == null)
				{
					this.GetScreenConfig();
				}
				return m_Screens;
			}
		}

		/// <summary>
		/// Rebuilds from the server and replaces m_Screens with a new collection; callers still
		/// holding the old collection keep the old screens.
		/// </summary>
		public void RefreshScreens()
		{
			this.GetScreenConfig();
		}

		#endregion

		#region GetScreenConfig
        /// <summary>
        /// 获得屏幕配置的数据
        /// </summary>
		private void GetScreenConfig()
		{
			ProtocolBuilder proto = new ProtocolBuilder(55643);

			ProtocolNode node = proto.CreateNode("IE_SCREENWALL_RECT_QUERY");
			node.AddAttribute("device_id", this.ID);

			ICSharpCode.Core.LoggingService.Debug(proto.GetXML());
			DataSet ds = DataService.Proxy.ProcessToDataSet(proto.GetXML());
			// The collection is created before the response is checked, so a null response or a
			// missing table leaves Screens empty rather than null.
			m_Screens = new EditableCollection<SingleScreen>();

			if (ds != null)
			{
				DataTable dt = ds.Tables["IE_SCREENWALL_RECT_QUERY_RES"];
				if (dt != null)
				{
					foreach (DataRow dr in dt.Rows)
					{
						// Every row carries the grid size, so Rows and Columns end up with the
						// values from the last row.
						this.m_Rows = Convert.ToInt32(dr["row"].ToString());
						this.m_Columns = Convert.ToInt32(dr["col"].ToString());
						SingleScreen ss = new SingleScreen(this);
						m_Screens.Add(ss);
                        
                        // x1/y1 map to Left/Top and x2/y2 to Right/Bottom, the same names
                        // SaveScreens writes; a non-numeric value makes Convert.ToInt32 throw and
                        // ends the load with only the screens added so far.
                        ss.Bounds.Left = Convert.ToInt32(dr["x1"].ToString());
						ss.Bounds.Top = Convert.ToInt32(dr["y1"].ToString());
						ss.Bounds.Right = Convert.ToInt32(dr["x2"].ToString());
						ss.Bounds.Bottom = Convert.ToInt32(dr["y2"].ToString());

						string output = dr["output_num"].ToString();
						ModuleManager manager=ModuleManager.Instance;
						// The decoder list is fetched again for each row, and the trimmed
						// decoder_id is looked up by ID; a miss leaves this screen with no
						// OutputChannel.
						IDNameCollection<DecoderDevice> devices = manager.GetAllItems<DecoderDevice>();
						DecoderDevice decoder = devices[dr["decoder_id"].ToString().Trim()];
						if (decoder != null)
						{
							ss.OutputChannel = new OutputChannel(decoder, output);

							// The output number is also the first decode channel number: output
							// "3" with nos 2 gives decode channels "3" and "4". int.Parse throws
							// if output_num is not numeric.
							int iBeginChannel = int.Parse(output);

							int decodeChannels = Convert.ToInt32(dr["nos"].ToString());

							for (int i = iBeginChannel; i < iBeginChannel + decodeChannels; i++)
							{
								DecodeChannel dc = new DecodeChannel(ss.OutputChannel, i.ToString());
								ss.OutputChannel.DecodeChannels.Add(dc);

							}
						}

					}
				}
			}
		}

		#endregion

		#region 内部属性

		public int Rows
		{
			get
			{
				return m_Rows;
			}
			set
			{
				this.m_Rows = value;
			}
		}

		public int Columns
		{
			get
			{
				return this.m_Columns;
			}
			set
			{
				this.m_Columns = value;
			}
		}

		#endregion

		#region 内部方法
		/// <summary>
		/// Writes the grid and every screen in m_Screens as one save request, with Rows sent as x
		/// and Columns as y. Screens without an OutputChannel are sent with bounds only. nos is the
		/// current DecodeChannels count, which matches how GetScreenConfig rebuilds the channel
		/// run. The response is not read.
		/// </summary>
		public void SaveScreens()
		{
			ProtocolBuilder proto = new ProtocolBuilder(55641);

			ProtocolNode node = proto.CreateNode("IE_SCREENWALL_RECT_SAVE");
			
			node.AddAttribute("device_id", this.ID);

			node.AddAttribute("x", this.Rows);
			node.AddAttribute("y", this.Columns);

			foreach (SingleScreen s in m_Screens)
			{
				ProtocolNode node2 = node.CreateNode("SCREENWALL_RECT");
				
				node2.AddAttribute("x1",s.Bounds.Left);
				node2.AddAttribute("y1",s.Bounds.Top);
				node2.AddAttribute("x2",s.Bounds.Right);

                node2.AddAttribute("y2",s.Bounds.Bottom);
				if (s.OutputChannel != null)
				{
					node2.AddAttribute("decoder_id", s.OutputChannel.DecoderDevice.ID);
					node2.AddAttribute("output_num", s.OutputChannel.ID);
					node2.AddAttribute("nos", s.OutputChannel.DecodeChannels.Count);
				}

			}
			ICSharpCode.Core.LoggingService.Debug(proto.GetXML());
			DataService.Proxy.ProcessToDataSet(proto.GetXML());
		}
		#endregion



		#region InternalInitProperties
		protected override System.Data.DataRow InternalInitProperties()
		{
			DataRow row=base.InternalInitProperties();
			return row;
		}
		#endregion

		#region InternalDelete
		protected internal override void InternalDelete()
		{
			// Asks the server to remove the screen wall record, ignores the response, then runs
			// the base device delete.
			ProtocolBuilder proto = new ProtocolBuilder("55639");

			ProtocolNode node = proto.CreateNode("IE_SCREENWALL_DEV_DEL");
			node.AddAttribute("device_id", this.ID);
			DataSet ds = DataService.Proxy.ProcessToDataSet(proto.GetXML());

			base.InternalDelete();
		}


		#endregion

		#region InternalRename
		protected internal override void InternalRename(string name)
		{
			base.InternalRename(name);

		}
		#endregion

		#region InternalSave
		/// <summary>
		/// Sends every device field in one save request and returns device_id from the first result
		/// row; it falls back to the current ID when there is no response or no result table.
		/// </summary>
		protected internal override string InternalSave()
		{
			ProtocolBuilder proto = new ProtocolBuilder("55637");
			ProtocolNode node = proto.CreateNode("IE_SCREENWALL_DEV_SAVE");
			node.AddAttribute("device_id", this.ID);
			node.AddAttribute("device_name", this.Name);
			// Uses the stored ParentOfficeID when the office object is not loaded.
			if (this.ParentOffice == null)
			{
				node.AddAttribute("office_id", this.ParentOfficeID);
			}
			else
			{
				node.AddAttribute("office_id", this.ParentOffice.ID);
			}

			node.AddAttribute("device_kind", this.DeviceKind);
			node.AddAttribute("device_type", 0);
			node.AddAttribute("device_use_state", Convert.ToInt32(this.DeviceUseState));
			node.AddAttribute("connect_mode", Convert.ToInt32(this.ConnectMode));
			node.AddAttribute("device_model", this.DeviceModel);
			node.AddAttribute("manufacture_id", this.Manufacture.ID);
			// Dates are sent as year-month-day strings.
			node.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
			node.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
			node.AddAttribute("use_years", this.UseYears);
			node.AddAttribute("install_site", this.InstallSite);
			node.AddAttribute("device_principal", this.Principal);
			node.AddAttribute("principal_tel", this.PrincipalPhone);
			node.AddAttribute("principal_email", this.PrincipalEmail);
			node.AddAttribute("x", this.Location.X);
			node.AddAttribute("y", this.Location.Y);

			DataSet ds = DataService.Proxy.ProcessToDataSet(proto.GetXML());
			if (ds != null)
			{
				DataTable dt = ds.Tables["IE_SCREENWALL_DEV_SAVE_RES"];
				if (dt != null)
				{
					return (dt.Rows[0]["device_id"].ToString());
				}
			}
			return this.ID;
		}
		#endregion
	}

	#region SingleScreen

	/// <summary>
	/// One cell of the wall: its owning wall, a bounds object created along with the screen, and an
	/// optional output channel that is null while no decoder is assigned.
	/// </summary>
	public class SingleScreen
	{
		ScreenWall m_Owner;

		public ScreenWall Owner
		{
			get
			{
				return m_Owner;
			}
		}
		private OutputChannel m_OutputChannel;

        private ScreenBounds m_Bounds = new ScreenBounds();

		public SingleScreen(ScreenWall sw)
		{
			m_Owner = sw;
		}

		public OutputChannel OutputChannel
		{
			get
			{
				return m_OutputChannel;
			}
			set
			{
				this.m_OutputChannel = value;
			}
		}

		public ScreenBounds Bounds
		{
			get
			{
				return m_Bounds;

			}
			set
			{
                this.m_Bounds = value;
			}
		}

	}
	#endregion

	#region ScreenBounds

	/// <summary>
	/// Plain edge coordinates with no checks, so a Right below Left or a Bottom above Top is stored
	/// as given.
	/// </summary>
	public class ScreenBounds : EditableObject
	{
		private int m_Top;

		private int m_Bottom;

		private int m_Left;

		private int m_Right;

		public int Top
		{
			get
			{
				return m_Top;
			}
			set
			{
				m_Top = value;
			}
		}

		public int Bottom
		{
			get
			{
				return m_Bottom;
			}
			set
			{
				m_Bottom = value;
			}
		}

		public int Left
		{
			get
			{
				return m_Left;
			}
			set
			{
				m_Left = value;
			}
		}

		public int Right
		{
			get
			{
				return m_Right;
			}
			set
			{
				m_Right = value;
			}
		}

	}
	#endregion

	#region OutputChannel

	/// <summary>
	/// A decoder output identified by its output number as text; Name is built from it, so ID "3"
	/// gives "OutputChannel 3".
	/// </summary>
	public class OutputChannel : IIDName
	{
		private DecoderDevice m_Decoder;

        private string m_ID;

		private List<DecodeChannel> m_DecodeChannels;

		public List<DecodeChannel> DecodeChannels
		{
			get
			{
				// Created on first use so callers never get a null list.
				if (m_DecodeChannels == null)
				{
					m_DecodeChannels = new List<DecodeChannel>();
				}
				return m_DecodeChannels;

			}
		}

		public DecoderDevice DecoderDevice
		{
			get
			{
				return m_Decoder;
			}
		}

		public OutputChannel(DecoderDevice decoder, string id)
		{
			m_Decoder = decoder;
			this.m_ID = id;
		}

		#region IIDName 成员

		public string ID
		{
			get
			{
				return m_ID;
			}
		}

		public string Name
		{
			get
			{
				return ("OutputChannel " + m_ID);
			}
		}

		#endregion
	}

	#endregion

	#region DecodeChannel

	/// <summary>
	/// One decode slot under an output channel; ID is its channel number as text.
	/// </summary>
	public class DecodeChannel
	{
		private OutputChannel m_OutputChannel;

		private string m_ID;

		public event EventHandler VideoDecodeChanged; 

		private IVideoDecode m_VideoDecode;

		public event EventHandler<DecodeExceptionEventArgs> GetDecodeStateFailed;

		public OutputChannel OutputChannel
		{
			get
			{
				return m_OutputChannel;
			}
		}

		public DecodeChannel(OutputChannel oc, string id)
		{
			m_OutputChannel = oc;
			this.m_ID = id;
		}

		public string ID
		{
			get
			{
				return m_ID;
			}
		}

		public IVideoDecode VideoDecode
		{
			get
			{
				return m_VideoDecode;
			}
			// Links the decoder back to this channel before notifying; the event fires on every
			// assignment, including null or the same value.
			set
			{
				m_VideoDecode = value;
				if (m_VideoDecode != null)
				{

					m_VideoDecode.DecodeChannel = this;
				}
				this.OnVideoDecodeChanged();
			}
		}

		private void OnVideoDecodeChanged()
		{
			if (this.VideoDecodeChanged != null)
			{
				// Handlers receive null event args.
				EventHandler h = new EventHandler(this.VideoDecodeChanged);
				h(this, null);
			}
		}

		/// <summary>
		/// Raises GetDecodeStateFailed with the given args to current subscribers; with none it
		/// does nothing.
		/// </summary>
		public void OnGetDecodeStateFailed(DecodeExceptionEventArgs e)
		{
			if (this.GetDecodeStateFailed != null)
			{
				EventHandler<DecodeExceptionEventArgs> h = this.GetDecodeStateFailed;
				h(this, e);
			}
		}	

	}

	#endregion

}
