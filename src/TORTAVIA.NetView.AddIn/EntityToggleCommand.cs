/*
 * Keeps each tree list view's Filter, a set of entity types, in step with checkable menu and
 * toolbar entries. Every toggle finds its TreeListViewControl by walking up from the caller
 * control and reports checked while its type is in Filter. On change it adds or removes that type
 * and stores the choice in the user's properties. The module commands instead replace Filter with
 * a fixed group of types and read as checked only while Filter holds exactly that group, while
 * DeviceFilterModuleCommand hands off to the tree's SetFilterCommand.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
	public abstract class EntityToggleCommand : AbstractCheckableMenuCommand
	{
		/// <summary>
		/// Entity type this toggle adds to or removes from the tree's Filter; it also forms the
		/// stored preference key.
		/// </summary>
		public abstract Type GetEntityType();
		/// <summary>
		/// Suffix appended to the type's full name to build the preference key; for example, a
		/// CameraDevice toggle stores under the type's ToString() text followed by ".Toggle".
		/// </summary>
		static string m_Prefix = ".Toggle";
		
		public static string Prefix
		{
			get
			{
				return m_Prefix;
			}
		}
		
		/// <summary>
		/// Starts from the control that raised the menu or toolbar checkbox and climbs Parent links
		/// until a TreeListViewControl is found; returns null for any other owner kind or when no
		/// ancestor qualifies.
		/// </summary>
		protected TreeListViewControl GetTreeListViewControl()
		{
			Control owner = null;
			if( this.Owner is MenuCheckBox )
				owner = (Owner as MenuCheckBox).Caller as Control;
			else if( this.Owner is ToolBarCheckBox )
				owner = (Owner as ToolBarCheckBox).Caller as Control;
			else
				return null;
			
			while( owner != null)
			{
				if( owner is TreeListViewControl )
				{
					break;
				}
				
				owner = owner.Parent;
			}
			
			return owner as TreeListViewControl;
		}
		
		#region IMenuItem Members

		public override bool IsChecked
		{
			get
			{
				try
				{
					TreeListViewControl tree = this.GetTreeListViewControl();
					
					if( tree != null)
					{
						// The state comes from the tree's Filter, so several entries bound to the
						// same tree all read one set.
						bool ret = tree.Filter.Contains(this.GetEntityType());
						return ret;
					}
					return false;
				}
				catch 
				{
					// Any failure while reading the filter reports the entry as checked.
					return true;
				}
			}
			// Adds or removes the type only when a tree is found, but writes the preference in
			// either case; exceptions from either step are swallowed.
			set
			{
				try
				{
					TreeListViewControl tree = this.GetTreeListViewControl();
					
					if( tree != null)
					{
						if( !value )
							tree.Filter.Remove( this.GetEntityType() );
						else
							tree.Filter.Add( this.GetEntityType() );
					}
					
					ModuleManager.Instance.Context.User.PropertyService.Set( this.GetEntityType().ToString() + m_Prefix, value );
				}
				catch{}
			}
		}

		#endregion
	}

	#region 平台设备过滤
	/// <summary>
	/// Each Toggle...Command below only names its entity type; checking, filtering and preference
	/// storage all come from EntityToggleCommand.
	/// </summary>
	public class TogglePlatformDeviceCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( PlatformDevice );
		}

		#endregion
	}
	#endregion

	#region 企业过滤
	public class ToggleEnterpriseCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( Enterprise );
		}

		#endregion
	}
	#endregion

	#region 企业管理员过滤
	public class ToggleEnterpriseAdminCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( EnterpriseAdmin );
		}

		#endregion
	}
	#endregion
	#region 编码器过滤
	public class ToggleEncoderDeviceCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( EncoderDevice );
		}

		#endregion
	}
	#endregion
	#region 解码

	public class ToggleDecoderDeviceCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( DecoderDevice );
		}

		#endregion
	}
	#endregion
	#region 区域
	public class ToggleOfficeCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( Office );
		}

		#endregion
	}
	#endregion
	#region 摄像头过滤
	public class ToggleCameraDeviceCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( CameraDevice );
		}

		#endregion
	}
	#endregion
	#region 探头过滤
	public class ToggleDIDeviceCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( DIDevice );
		}

		#endregion
	}
	#endregion
	#region 告警灯过滤
	public class ToggleAIDeviceCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( AIDevice );
		}

		#endregion
	}
	#endregion
	#region 继电器过滤
	public class ToggleDODeviceCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( DODevice );
		}

		#endregion
	}
	#endregion
	#region 平台用户过滤
	public class TogglePlatformUserCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( PlatformUser );
		}

		#endregion
	}
	#endregion
	#region 告警接收机过滤
	public class ToggleAnnunciatorReceiverCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( AnnunciatorReceiver );
		}

		#endregion
	}
	#endregion
	#region 告警主机过滤
	public class ToggleAnnunciatorHostCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( AnnunciatorHost );
		}

		#endregion
	}
	#endregion
	#region 告警器过滤
	public class ToggleAnnunciatorCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( Annunciator );
		}

		#endregion
	}
	#endregion
	#region 电视墙过滤
	public class ToggleScreenWallCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override Type GetEntityType()
		{
			return typeof( ScreenWall );
		}

		#endregion
	}
	#endregion
	#region 用户模块过滤
	public class PlatformUserModuleCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		/// <summary>
		/// Checked only when PlatformUser is the sole filter type; for example, a Filter of
		/// PlatformUser and Enterprise has Count 2, so the entry reads unchecked.
		/// </summary>
		public override bool IsChecked {
			get {
				TreeListViewControl tree = this.GetTreeListViewControl();

				if( tree != null)
				{
					if( tree.Filter.Contains(typeof( PlatformUser ))&& tree.Filter.Count == 1 )
						return true;

					return false;
				}
				return false;
			}
			// Unchecking does nothing, and unlike the base toggle, no preference is stored;
			// checking narrows Filter to PlatformUser alone.
			set {

				TreeListViewControl tree = this.GetTreeListViewControl();

				if( tree != null)
				{
					if( value )
					{
						tree.Filter.Clear();
						tree.Filter.Add(typeof( PlatformUser ));
					}
				}
			}
		}
		public override Type GetEntityType()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
	}
	#endregion
	#region 设备模块过滤
	public class DeviceModuleCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override bool IsChecked {
			get {
				TreeListViewControl tree = this.GetTreeListViewControl();

				if( tree != null)
				{
					// All six device types must be present and Count must be exactly 6, so any
					// extra type such as Office leaves the entry unchecked.
					if(	tree.Filter.Contains(typeof( PlatformDevice )) &&
					   tree.Filter.Contains(typeof( EncoderDevice )) &&
					   tree.Filter.Contains(typeof( DecoderDevice )) &&
					   tree.Filter.Contains(typeof( CameraDevice )) &&
					   tree.Filter.Contains(typeof( DIDevice )) &&
					   tree.Filter.Contains(typeof( DODevice )) &&
					   tree.Filter.Count == 6 )
					{
						return true;
					}
					return false;
				}
				return false;
			}
			set {

				TreeListViewControl tree = this.GetTreeListViewControl();

				if( tree != null)
				{
					if( value )
					{
						// The clear and the six adds sit between BeginUpdate and EndUpdate; any
						// new steps belong inside that pair so EndUpdate still follows them.
						tree.Filter.BeginUpdate();

						tree.Filter.Clear();
						tree.Filter.Add(typeof( PlatformDevice ));
						tree.Filter.Add(typeof( EncoderDevice ));
						tree.Filter.Add(typeof( DecoderDevice ));
						tree.Filter.Add(typeof( CameraDevice ));
						tree.Filter.Add(typeof( DIDevice ));
						tree.Filter.Add(typeof( DODevice ));

						tree.Filter.EndUpdate();
					}
				}
			}
		}
		public override Type GetEntityType()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
	}
	#endregion
	#region 客户管理模块
	public class CustomerModuleCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override bool IsChecked {
			get {
				TreeListViewControl tree = this.GetTreeListViewControl();
				
				if( tree != null)
				{
					// Checked only when Filter holds exactly Enterprise plus EnterpriseAdmin.
					if( tree.Filter.Contains(typeof( Enterprise ) ) &&
					   tree.Filter.Contains(typeof( EnterpriseAdmin ) ) &&
					   tree.Filter.Count == 2 )
						return true;
					
					return false;
				}
				return false;
			}
			set {
				
				TreeListViewControl tree = this.GetTreeListViewControl();
				
				if( tree != null)
				{
					if( value )
					{
						tree.Filter.BeginUpdate();
						tree.Filter.Clear();
						// Filter was cleared first, so earlier types such as devices are dropped
						// before the customer pair goes in.
						tree.Filter.Add(typeof( Enterprise ));
						tree.Filter.Add(typeof( EnterpriseAdmin ));
						tree.Filter.EndUpdate();
					}
				}
			}
		}

		public override Type GetEntityType()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
	}
	#endregion
	#region 所有类型
	public class AllTypeModuleCommand : EntityToggleCommand
	{
		#region IEntityOperator Members

		public override bool IsChecked {
			get {
				TreeListViewControl tree = this.GetTreeListViewControl();
				
				if( tree != null)
				{
					// Compares counts only, not membership: a Filter with as many types as
					// Office.SubItemTypes reads as checked even if its types differ.
					if( tree.Filter.Count == Office.SubItemTypes.Count )
						return true;
					
					return false;
				}
				return false;
			}
			set {
				
				TreeListViewControl tree = this.GetTreeListViewControl();
				
				if( tree != null)
				{
					if( value )
					{
						tree.Filter.BeginUpdate();
						// Adds each missing sub-item type without clearing, so types already in
						// Filter stay and no type is added twice.
						foreach( Type item in  Office.SubItemTypes )
						{
							if( !tree.Filter.Contains(item))
								tree.Filter.Add( item );
						}
						tree.Filter.EndUpdate();
					}
				}
			}
		}
		
		public override Type GetEntityType()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		
		#endregion
	}
	#endregion
	
	#region
	public class DeviceFilterModuleCommand : AbstractMenuCommand
	{
		/// <summary>
		/// Climbs Parent links from the owning control to the nearest TreeListViewControl, then
		/// asks that tree to run its filter command.
		/// </summary>
		public override void Run()
		{
			Control owner = this.Owner as Control;
			
			while( owner != null )
			{
				if( owner is TreeListViewControl )
					break;
				
				owner = owner.Parent;
			}
			
			(owner as TreeListViewControl).SetFilterCommand();
		}
	}
	#endregion
}
