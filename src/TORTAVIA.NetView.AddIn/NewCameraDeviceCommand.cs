/*
 * Creates new camera, alarm and screen-wall entities, presetting the new object's parent link from
 * the current selection before the editor is shown. The EnterpriseNew...Command classes wrap the
 * device creators. They put the selected Enterprise in NewEnterpriseDevice's static field,
 * subscribe its ItemCreated handler, run the base creation, then always unsubscribe and clear the
 * field. While subscribed, a created item is recorded against that enterprise through the data
 * proxy, and when its first parent device sits in another office, the item is moved there. The
 * static field and handler are shared state, so these steps must keep this order.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
	public class NewCameraDeviceCommand: NewEntityCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(CameraDevice);
		}

		/// <summary>
		/// Links the new camera to the selected node: an encoder becomes its EncoderDevice through
		/// the EncoderChildrenDevice view, and a store server becomes its StoreServer; any other
		/// selection leaves both unset.
		/// </summary>
		protected override void PreShowEditor( SubItem si)
		{
			SubItem item = this.GetSelectedItem();

			if( item is EncoderDevice)
			{
				(si as EncoderChildrenDevice).EncoderDevice =item as EncoderDevice;
			}
            if (item is StoreServer)
            {
                (si as CameraDevice).StoreServer = item as StoreServer;
            }
		}
		
        /// <summary>
        /// Undoes PreShowEditor when the editor is cancelled by clearing both links, so a discarded
        /// camera keeps no reference to the encoder or store server.
        /// </summary>
        protected override void CancelShowEditor(SubItem si)
        {
            var capture = si as CameraDevice;
            if (capture != null)
            {
                capture.EncoderDevice = null;
                capture.StoreServer = null;
            }
        }
	}

	public class NewAnnunciatorReceiver: NewEntityCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(AnnunciatorReceiver );
		}

		protected override void CancelShowEditor( SubItem si)
		{
		}
	}

	public class NewAnnunciatorHost : NewEntityCommand
	{
		protected override Type GetEntityType()
		{
			return typeof( AnnunciatorHost );
		}
		protected override void CancelShowEditor( SubItem si)
		{
		}
		/// <summary>
		/// Sets ParentReceiver when the selected node is an AnnunciatorReceiver, so the host is
		/// created under it.
		/// </summary>
		protected override void PreShowEditor(SubItem si)
		{
			SubItem item = this.GetSelectedItem();

			if( item is AnnunciatorReceiver)
			{
				(si as AnnunciatorHost).ParentReceiver = item as AnnunciatorReceiver;
			}
		}
	}
	
	public class NewAnnunciator: NewEntityCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(Annunciator );
		}
		
		protected override void CancelShowEditor( SubItem si)
		{
		}
		
		/// <summary>
		/// Same pattern one level down: a selected AnnunciatorHost becomes the new annunciator's
		/// ParentHost.
		/// </summary>
		protected override void PreShowEditor(SubItem si)
		{
			SubItem item = this.GetSelectedItem();
			
			if( item is AnnunciatorHost)
			{
				(si as Annunciator).ParentHost = item as AnnunciatorHost;
			}
		}		
	}
	
	public class NewScreenWall: NewEntityCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(ScreenWall );
		}
	}
    /// <summary>
    /// New EntityDevice.
    /// </summary>
    internal class EnterpriseNewEncoderDeviceCommand : NewEncoderDeviceCommand
    {
        /// <summary>
        /// Acts only when the first selected list item is an Enterprise; otherwise nothing happens.
        /// The enterprise is stored before subscribing so the handler can see it if creation raises
        /// ItemCreated. The finally block unsubscribes and clears it even if creation throws,
        /// leaving no stale enterprise for later creations.
        /// </summary>
        public override void Run()
        {
            ListView lv = this.Owner as ListView;
            if (lv != null && lv.SelectedItems.Count > 0 && lv.SelectedItems[0].Tag is Enterprise)
            {
                try
                {
                    NewEnterpriseDevice.Enterprise = lv.SelectedItems[0].Tag as Enterprise;
                    NewEnterpriseDevice.AddDistributionEventHandler();
                    base.Run();
                }
                catch (Exception ex)
                {
                    // Errors are both logged and shown, and the finally block below still runs.
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }
                finally
                {
                    NewEnterpriseDevice.RemoveDistributionEventHandler();
                    NewEnterpriseDevice.Enterprise = null;
                }
            }
        }
    }

    /// <summary>
    ///  new EntityDevice.
    /// </summary>
    internal class EnterpriseNewDecoderDeviceCommand : NewDecoderDeviceCommand
    {
        /// <summary>
        /// Same enterprise wrapping as the encoder command, here around decoder creation.
        /// </summary>
        public override void Run()
        {
            ListView lv = this.Owner as ListView;
            if (lv != null && lv.SelectedItems.Count > 0 && lv.SelectedItems[0].Tag is Enterprise)
            {
                try
                {
                    NewEnterpriseDevice.Enterprise = lv.SelectedItems[0].Tag as Enterprise;
                    NewEnterpriseDevice.AddDistributionEventHandler();
                    base.Run();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }
                finally
                {
                    NewEnterpriseDevice.RemoveDistributionEventHandler();
                    NewEnterpriseDevice.Enterprise = null;
                }
            }
        }
    }
    /// <summary>
    ///create cameradevice
    /// </summary>
    internal class EnterpriseNewCameraDeviceCommand : NewCameraDeviceCommand
    {
        public override void Run()
        {
            ListView lv = this.Owner as ListView;
            if (lv != null && lv.SelectedItems.Count > 0 && lv.SelectedItems[0].Tag is Enterprise)
            {
                try
                {
                    Enterprise enterOrganize = lv.SelectedItems[0].Tag as Enterprise;
                    enterOrganize.GetDistribution();
                    // Blocks creation only when the enterprise restricts camera count and is at or
                    // over capacity: with CameraCapacity 16, a CurrentCameraCount of 16 shows the
                    // limit message and 15 proceeds; an unrestricted enterprise always proceeds.
                    if (!(enterOrganize.RestrictedCameraCount && enterOrganize.CurrentCameraCount >= enterOrganize.CameraCapacity))
                    {
                        NewEnterpriseDevice.Enterprise = lv.SelectedItems[0].Tag as Enterprise;
                        NewEnterpriseDevice.AddDistributionEventHandler();
                        base.Run();
                    }
                    else
                    {
                        // The message is built from resource strings around the enterprise name
                        // and its capacity. The finally block still unsubscribes, which has no
                        // effect because nothing was added.
                        MessageService.ShowMessage(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.Name") + enterOrganize.Name + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.ReachUperLimit") + enterOrganize.CameraCapacity + "," + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.Operation returned"));
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }
                finally
                {
                    NewEnterpriseDevice.RemoveDistributionEventHandler();
                    NewEnterpriseDevice.Enterprise = null;
                }
            }
        }
    }
    /// <summary>
    ///create DIdevice
    /// </summary>
    internal class EnterpriseNewDIDeviceCommand : NewDIDeviceCommand
    {
        /// <summary>
        /// Same enterprise wrapping, around DI device creation.
        /// </summary>
        public override void Run()
        {
            ListView lv = this.Owner as ListView;
            if (lv != null && lv.SelectedItems.Count > 0 && lv.SelectedItems[0].Tag is Enterprise)
            {
                try
                {
                    NewEnterpriseDevice.Enterprise = lv.SelectedItems[0].Tag as Enterprise;
                    NewEnterpriseDevice.AddDistributionEventHandler();
                    base.Run();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }
                finally
                {
                    NewEnterpriseDevice.RemoveDistributionEventHandler();
                    NewEnterpriseDevice.Enterprise = null;
                }
            }
        }
    }
    /// <summary>
    /// create DOdevice
    /// </summary>
    internal class EnterpriseNewDODeviceCommand : NewDODeviceCommand
    {
        /// <summary>
        /// Same enterprise wrapping, around DO device creation.
        /// </summary>
        public override void Run()
        {
            ListView lv = this.Owner as ListView;
            if (lv != null && lv.SelectedItems.Count > 0 && lv.SelectedItems[0].Tag is Enterprise)
            {
                try
                {
                    NewEnterpriseDevice.Enterprise = lv.SelectedItems[0].Tag as Enterprise;
                    NewEnterpriseDevice.AddDistributionEventHandler();
                    base.Run();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }
                finally
                {
                    NewEnterpriseDevice.RemoveDistributionEventHandler();
                    NewEnterpriseDevice.Enterprise = null;
                }
            }
        }
    }
    /// <summary>
    /// create aidevice
    /// </summary>
    internal class EnterpriseNewAIDeviceCommand : NewAIDeviceCommand
    {
        /// <summary>
        /// Same enterprise wrapping, around AI device creation.
        /// </summary>
        public override void Run()
        {
            ListView lv = this.Owner as ListView;
            if (lv != null && lv.SelectedItems.Count > 0 && lv.SelectedItems[0].Tag is Enterprise)
            {
                try
                {
                    NewEnterpriseDevice.Enterprise = lv.SelectedItems[0].Tag as Enterprise;
                    NewEnterpriseDevice.AddDistributionEventHandler();
                    base.Run();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }
                finally
                {
                    NewEnterpriseDevice.RemoveDistributionEventHandler();
                    NewEnterpriseDevice.Enterprise = null;
                }
            }
        }
    }
    /// <summary>
    /// Static holder shared by all EnterpriseNew...Command classes; only one enterprise can be
    /// pending at a time, and it is set just for the span of one Run.
    /// </summary>
    internal class NewEnterpriseDevice
    {
        private static Enterprise m_Enterprise = null;
        public static Enterprise Enterprise
        {
            get { return m_Enterprise; }
            set { m_Enterprise = value; }
        }
        /// <summary>
        /// ItemCreated handler. The save record is sent only while an enterprise is set, but the
        /// office move below runs for every created item while subscribed.
        /// </summary>
        private static void Instance_ItemCreated(object sender, ItemEventArgs e)
        {
            if (m_Enterprise != null)
            {
                // The record holds the enterprise ID, the new item's ID and issave 1, and is sent
                // as XML through DataService.Proxy.ProcessToDataSet.
                ProtocolBuilder builder = new ProtocolBuilder(50079);
                ProtocolNode node = builder.CreateNode("IE_D_ENTERPRISE_DEVICE_SAVE");

                node.AddAttribute("enterprise_id", m_Enterprise.ID);
                node.AddAttribute("device_id", e.Item.ID);
                node.AddAttribute("issave", 1);
                DataService.Proxy.ProcessToDataSet(builder.GetXML());
            }
            Device device = e.Item as Device;
            // Looks at the first MasterRelation in the device's Parents; its ParentDevice decides
            // the office.
            if (device.Parents.First<MasterRelation>() != null)
            {
                Device parent = device.Parents.First<MasterRelation>().ParentDevice;
                if (parent != null)
                {
                    //如果新增的设备所在区域与父区域的区域不属于同一个区域，则移动设备到父区域的区域中。
                    if (device.ParentOffice != parent.ParentOffice)
                    {
                        device.MoveToOffice(parent.ParentOffice);
                    }
                }
            }
        }
        public static void AddDistributionEventHandler()
        {
            // Each call adds one more subscription, so Add and Remove must stay paired within each
            // Run.
            ModuleManager.Instance.ItemCreated += new EventHandler<ItemEventArgs>(Instance_ItemCreated);
        }
        public static void RemoveDistributionEventHandler()
        {
            // A new delegate for the same static method compares equal, so this removes the
            // subscription added above.
            ModuleManager.Instance.ItemCreated -= new EventHandler<ItemEventArgs>(Instance_ItemCreated);
        }
    }
}
