/*
 * Abstract entity that belongs to an Office and records its creator and creation time. It resolves
 * the creator lazily, and on save it requires a parent office with a province and a city. Moving
 * it between offices updates both offices' Items collections and raises changing and changed
 * events around the move. It also creates its property bag collection on demand, defaults its
 * route to the module's local route, forwards property bag events only for bags it owns, and
 * builds a backslash path from the chain of parent offices.
 */
using System;
using System.Collections.Generic;

using System.Text;
using TORTAVIA.NetView.Proxy;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module.Entity
{
	[PropertyBag("/PropertyBags/SubItem")]
	public abstract class SubItem : BaseItem
	{
		#region Members
		private DateTime? m_CreateTime = null;
		/// <summary>
		/// Creator ID set by InitCreateInfomation; Creator resolves it into a Role.
		/// </summary>
		internal string m_CreatorID = null;
		private Role m_Creator = null;


        private string m_ParentOfficeID = string.Empty;
        private Office m_Office = null;

		[NonSerialized]
		private EventHandler<EventArgs> m_ParentOfficeChanged;
		[NonSerialized]
		private EventHandler<EventArgs> m_ParentOfficeChanging;
		#endregion

		#region Properties
		
		public Role Creator
		{
			get
			{
				// Cached after the first resolution. If the identity is not a Role, the cast gives
				// null and the lookup runs again on the next read.
				if (m_Creator == null)
				{
                    // Also matches when both IDs are null.
                    if(m_CreatorID == ModuleManager.Instance.Context.User.ID)
                    {
                        m_Creator = ModuleManager.Instance.Context.User.Identity as Role;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(m_CreatorID))
                        {
                            IDNameCollection<Role> roles = ModuleManager.Instance.GetAllItems<Role>();
                            m_Creator = roles[m_CreatorID];
                        }
                        // Falls back to the ghost role when the ID is empty or no role is found.
                        if (m_Creator == null)
                        {
                            m_Creator = Entity.GhostRole.Ghost;
                        }
                    }
				}
				return m_Creator;
			}
		}
		
		public DateTime? CreateTime
		{
			get
			{
				return m_CreateTime;
			}
			internal set
			{
				m_CreateTime = value;
			}
		}
		/// <summary>
		/// 初始化创建信息
		/// </summary>
		protected internal virtual void InitCreateInfomation()
		{
			// Stamps the current user's ID and the local time.
			this.m_CreatorID = ModuleManager.Instance.Context.User.ID;
			this.CreateTime = DateTime.Now;
		}

		protected internal override void InternalDelete()
		{
			// Detaches from the parent office before the base logs; setting ParentOffice to null
			// records the "ParentOffice" broken rule.
			if (this.ParentOffice != null)
			{
				this.ParentOffice.Items.Remove(this);
				this.ParentOffice = null;
			}
			
			base.InternalDelete();
			
		}

		protected internal override string InternalSave()
		{
            // ParentOffice is dereferenced, so it must be set. The base returns "", so for a new
            // item a further override must assign the ID or return one, or Save throws.
            if(this.ParentOffice.Province == null || 
                this.ParentOffice.City==null)
            {
                throw new TORTAVIAException(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.ParentOfficeProvinceNUllPart1") + this.ParentOffice.Name + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.ParentOfficeProvinceNullPart2"));
            }
            return base.InternalSave();
		}


		[ReadOnly(true)]
		[Browsable(false)]
        public string ParentOfficeID
		{
			get
			{
                return m_ParentOfficeID;
			}
			protected internal set
			{
                m_ParentOfficeID = value;
			}
		}

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual Office ParentOffice
        {
            get
            {
                return m_Office;
            }
            protected internal set
            {
                // Null records the "ParentOffice" rule; any other value clears it.
                RuleBroken("ParentOffice", value == null, ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.OfficeNull"));
                m_Office = value;
            }
        }

		public bool MoveToOffice(Office o)
		{
			// A null office returns false and raises no events.
			if(o == null)
				return false;
			// Raised while the item is still in its old office. Moving to the same office removes
			// the item and adds it again. Nothing is saved here.
			OnParentOfficeChanging();
			this.InternalMoveToOffice(o);

			if (this.ParentOffice != null)  
				this.ParentOffice.Items.Remove(this);


			o.Items.Add(this);
			this.ParentOffice = o;

            OnParentOfficeChanged();
			
			return true;
		}

		protected virtual void InternalMoveToOffice(Office o)
		{
		}

		#endregion

		#region Events

		public event EventHandler<EventArgs> ParentOfficeChanged
		{
			add{m_ParentOfficeChanged += value;}
			remove{m_ParentOfficeChanged -= value;}
		}

		protected virtual void OnParentOfficeChanged()
		{
			if(m_ParentOfficeChanged!= null)
				m_ParentOfficeChanged(this,EventArgs.Empty);

		}

		public event EventHandler<EventArgs> ParentOfficeChanging
		{
			add{m_ParentOfficeChanging +=value;}
			remove{m_ParentOfficeChanging -= value;}
		}

		protected virtual void OnParentOfficeChanging()
		{
			if(m_ParentOfficeChanging != null)
				m_ParentOfficeChanging(this,EventArgs.Empty);
		}

		#endregion


		#region PropertyBagsCollection
		private PropertyBagCollection m_PropertyBags;

		[Browsable(false)]
		public virtual PropertyBagCollection PropertyBags
		{
			get 
			{
				if (m_PropertyBags == null)
				{
					// Created on first access with this item as owner.
					m_PropertyBags = new PropertyBagCollection(this);
				}

				return m_PropertyBags;
			}
		}

		#endregion

		#region IncludedRoute
		private Route m_IncludedRoute;
		public Route IncludedRoute
		{
			get
			{
				// An unset or null route falls back to the module's local route, which is then
				// cached; setting null makes the next read fall back again.
				if(m_IncludedRoute == null)
					m_IncludedRoute = ModuleManager.Instance.LocalRoute;

				return m_IncludedRoute;
			}

			set
			{
				m_IncludedRoute = value;
			}
		}
		#endregion

		#region PropertyBag Events


		[field: NonSerialized]
		private EventHandler<PropertyBagEventArgs> m_PropertyBagUpdated;

		public event EventHandler<PropertyBagEventArgs> PropertyBagUpdated
		{
			add { m_PropertyBagUpdated += value; }
			remove { m_PropertyBagUpdated -= value; }
		}

		public virtual void RaisePropertyBagUpdatedEvent(IPropertyBag bag)
		{
			// Bags owned by another item are ignored and no event is raised.
			if (bag.Owner != this)
				return;

			if (m_PropertyBagUpdated != null)
			{
				PropertyBagEventArgs e = new PropertyBagEventArgs(bag);
				m_PropertyBagUpdated(this, e);
			}
		}

		[field: NonSerialized]
		private EventHandler<PropertyBagEventArgs> m_PropertyBagRefreshed;

		public event EventHandler<PropertyBagEventArgs> PropertyBagRefreshed
		{
			add { m_PropertyBagRefreshed += value; }
			remove { m_PropertyBagRefreshed -= value; }
		}

		public virtual void RaisePropertyBagRefreshedEvent(IPropertyBag bag)
		{
			// Same ownership check as for updates.
			if (bag.Owner != this)
				return;

			if (m_PropertyBagRefreshed != null)
			{
				PropertyBagEventArgs e = new PropertyBagEventArgs(bag);
				m_PropertyBagRefreshed(this, e);
			}
		}

		[field: NonSerialized]
		private EventHandler<PropertyBagEventArgs> m_PropertyBagInitialized;

		public event EventHandler<PropertyBagEventArgs> PropertyBagInitialized
		{
			add { m_PropertyBagInitialized += value; }
			remove { m_PropertyBagInitialized -= value; }
		}

		public virtual void RaisePropertyBagInitializedEvent(IPropertyBag bag)
		{
			// Same ownership check as for updates.
			if (bag.Owner != this)
				return;

			if (m_PropertyBagInitialized != null)
			{
				PropertyBagEventArgs e = new PropertyBagEventArgs(bag);
				m_PropertyBagInitialized(this, e);
			}
		}
		#endregion


        /// <summary>
        /// 获取完整路径
        /// </summary>
        /// <returns></returns>
        public string GetFullPath()
        {
            // Walks up the parent office chain, putting each name in front; for example office "B"
            // under "A" gives "\A\B", and an item with no office gives "\".
            Office p = ParentOffice;
            string path = string.Empty;
            for (; p != null; p = p.ParentOffice)
            {
                if (string.IsNullOrEmpty(path))
                {
                    path = p.Name;
                }
                else
                {
                    path = p.Name + "\\" + path;
                }
            }
            path = "\\" + path;
            return path;
        }
    }
}
