/*
 * Base entity holding an ID, a trimmed name, a description and a location, with validation state
 * inherited from ValidItem. Save checks the broken rules, calls the virtual InternalSave hook,
 * takes the returned string as the ID when a new item has none, and then raises created and
 * updated notifications through ModuleManager.Instance. Delete first offers listeners a
 * cancellable deleting notification, and only then calls InternalDelete. BeginEdit, CancelEdit and
 * EndEdit use reflection to copy properties marked RollBack(true) into a fresh instance of the
 * same runtime type and back again, and recurse into properties whose type derives from BaseItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using TORTAVIA.NetView.Proxy;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module.Entity
{
	[Serializable]
	public class BaseItem : ValidItem, IEditableObject, IIDName, IDisposable
	{
		private string m_Description;
		private bool m_IsDirty;
		/// <summary>
		/// Snapshot made by BeginEdit that holds the rollback values; CancelEdit and EndEdit set it
		/// back to null.
		/// </summary>
		private BaseItem m_BaseItem = null;

		/// <summary>
		/// 构造方法，其中一个做法是调用基类无参构造方法，之后调用PreConstruction方法
		/// </summary>
		public BaseItem()
		{
			// Runs from the base constructor, so an override runs before any derived constructor
			// body; per the remarks, derived initialisation belongs there.
			PreConstruction();
		}
		/// <summary>
		/// 构造前要做的任何事
		/// <remarks>由于在BaseItem基类中也包括自动对自己的一些公共字段进行初始化的属性（ColumnAttribute）
		/// 这些初始化操作是在构造函数调用后执行，所以这些初始化操作将会影响到对于PreConstruction方法中所作初始化的属性。
		/// 实际上，不仅是PreConstruction方法里面设置的属性，在派生类构造方法中的所有字段都将受到影响。
		/// 目前的解决方案是派生类的构造函数不做任何事，与此相关的任何操作都放到PreConstruction方法中。
		/// 在PreConstruction方法中，字段的设置用原有的return attribute.Name形式，属性的设置请用base.Property的形式。
		/// </remarks>
		/// </summary>
		protected virtual void PreConstruction(){}
		

		[ReadOnly(true)]
		[Description("ID号")]
		public string ID
		{
			get
			{
				return m_ID;
			}
			set
			{
				// Trim means a null value throws, and a whitespace-only value becomes "", which
				// IsNew treats as a new item.
				m_ID = value.Trim();
			}
		}
		
		[Description("对象名称")]
		[RollBack(true)]
		public virtual string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				// The name is stored even when it is empty, with a "Name" broken rule recorded;
				// for example "  " becomes "", the rule is added and a later Save throws.
				string name = value.Trim();
				RuleBroken("Name", string.IsNullOrEmpty(name), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.NameNull"));
				m_Name = name;
			}
		}
		private string m_ID = "";
		private string m_Name = "";

		[Description("描述")]
		public virtual string Description
		{
			get
			{
				return m_Description;
			}

			set
			{
				m_Description = value;
			}
		}
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// The result has three lines: the runtime type name, then "ID:" and "Name:" followed
			// by their values.
			sb.AppendLine(this.GetType().Name);
			sb.AppendLine("ID:" + this.ID);
			sb.AppendLine("Name:" + this.Name);
			return sb.ToString();
		}
		
		[Browsable(false)]
		public bool IsDirty
		{
			get
			{
				return m_IsDirty;
			}

			// Save resets this to false once InternalSave returns.
			protected internal set
			{
				m_IsDirty = value;
			}
		}

		[Browsable(false)]
		public bool IsNew
		{
			get
			{
				return string.IsNullOrEmpty(this.ID.Trim());
			}
		}

		/// <summary>
		/// Kept out of serialization, so subscribers are not carried with the item's serialized
		/// state.
		/// </summary>
		[NonSerialized]
		private EventHandler<EventArgs> m_ItemUpdated;
		/// <summary>
		/// 实体更新事件 
		/// <remarks>当保存，修改后都会触发</remarks>
		/// </summary>
		public event EventHandler<EventArgs> Updated
		{
			add { m_ItemUpdated += value; }
			remove { m_ItemUpdated -= value; }
		}



		/// <summary>
		/// Marked for rollback, so BeginEdit and CancelEdit snapshot and restore it together with
		/// Name.
		/// </summary>
		[RollBack(true)]
		public Point Location
		{
			get
			{
				return m_Location;
			}
			set
			{
				m_Location = value;
			}
		}
		Point m_Location = new Point();

		#region Save && Delete
		/// <summary>
		/// Sets Name and then saves; if either step throws, the previous name is put back through
		/// the setter, which also re-evaluates the "Name" rule, and the exception is rethrown.
		/// </summary>
		protected internal virtual void InternalRename(string name)
		{
			if (this.Name != name)
			{
				string temp = this.Name;
				try
				{
					this.Name = name;
					this.InternalSave();
				}
				catch(Exception ex)
				{
					this.Name = temp;
					throw ex;
				}
				
			}
		}

		/// <summary>
		/// Returns false for null or for a name equal to the current one after trimming, for
		/// example current "A" and input "A "; otherwise it renames, raises Updated and returns
		/// true.
		/// </summary>
		public virtual bool Rename(string name)
		{
			if ((name == null) || (this.Name == name.Trim()))
			{
				return false;
			}
			else
			{
				this.InternalRename(name);
				this.OnItemUpdated();
				return true;
			}
		}

		/// <summary>
		/// Hook for subclasses; Save treats the returned string as the new ID when a new item still
		/// has an empty ID afterwards.
		/// </summary>
		protected internal virtual string InternalSave()
		{
			LoggingService.Info(this.Name + " InternalSave.");
			return "";
		}

		/// <summary>
		/// 保存该实体
		/// </summary>
		/// <returns>0表示成功保存</returns>
		public virtual int Save()
		{
			// An invalid item is not saved and raises no events; the exception message lists each
			// broken rule's description on its own line.
			if (!this.IsValid)
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> pair in this.BrokenRules)
				{
					sb.AppendLine(pair.Value); ;
				}
				throw new TORTAVIAValidationException(this, sb.ToString());

				
				
			}
			else
			{
                // Taken before InternalSave, because an override may assign the ID itself.
                bool isNew = string.IsNullOrEmpty(this.ID);
                {
                    string id = this.InternalSave();
                    m_IsDirty = false;
                    if(isNew)
                    {
                        // For a new item whose ID is still empty, the returned value is used; for
                        // example a return of "42" gives ID "42", then created and updated
                        // notifications. If both are empty the method throws after IsDirty has
                        // already been cleared.
                        if (string.IsNullOrEmpty(this.ID))
                        {
                            if (string.IsNullOrEmpty(id))
                            {
                                throw new TORTAVIAException("InternalSave应该给实体ID赋值或者返回一个不为空的值.");
                            }
                            this.ID = id;
                        }
                        OnItemCreated();
                    }
                   
                    this.OnItemUpdated();
                    // Success always returns 0; failures come out as exceptions.
                    return 0;
                }
			}
		}

		protected internal virtual void InternalDelete()
		{
			LoggingService.Info(this.GetType().Name + ":" + this.Name + " InternalDelete.");
		}

		/// <summary>
		/// If any listener sets Cancel on the deleting arguments, nothing is deleted and 0 is
		/// returned; otherwise InternalDelete runs, the deleted notification follows, and 1 is
		/// returned.
		/// </summary>
		public virtual int Delete()
		{
            ItemDeletingEventArgs cancelArgs = new ItemDeletingEventArgs(this);
            this.OnItemDeleting(cancelArgs);
            if (!cancelArgs.Cancel)
            {
                this.InternalDelete();
                OnItemDeleted();
                return 1;
            }
            return 0;
		}
		#endregion

		#region IEditableObject (Edit support through GUI interfaces)

		/// <summary>
		/// The snapshot is created with Activator, so the runtime type needs a public parameterless
		/// constructor, and its PreConstruction runs too; a second BeginEdit reuses and overwrites
		/// the existing snapshot.
		/// </summary>
		public virtual void BeginEdit()
		{
			Type t = this.GetType();

			if(m_BaseItem == null)
				m_BaseItem = Activator.CreateInstance(t) as BaseItem;

			System.Reflection.PropertyInfo[] properties = t.GetProperties();
			foreach(System.Reflection.PropertyInfo pi in properties)
			{	
				// Any exception for a single property is swallowed, so the remaining properties
				// are still copied.
				try
				{
					object[] attributes = pi.GetCustomAttributes(typeof(RollBackAttribute),true);
					if(attributes.Length == 0)
						continue;

					RollBackAttribute attr = attributes[0] as RollBackAttribute;
					if(attr != null && attr.RollBack == true)
					{
						Type propertyType = pi.PropertyType;
						// Nested items are not copied; each one snapshots itself instead.
						// IsSubclassOf excludes the BaseItem type itself, so a property typed
						// exactly as BaseItem goes to the copy branch.
						if(propertyType.IsSubclassOf(typeof(BaseItem)))
						{
							BaseItem baseItemTemp = pi.GetValue(this,null) as BaseItem;
							if(baseItemTemp != null)
							{
								baseItemTemp.BeginEdit();
							}
						}
						else if(pi.CanRead && pi.CanWrite)
						{
							// Copies through the snapshot's setters, so setter logic such as
							// trimming and rule checks also runs on the snapshot.
							pi.SetValue(m_BaseItem,pi.GetValue(this,null),null);
						}
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Writes the snapshot values back through this item's setters, so the Name rule is
		/// re-evaluated, and cancels nested items; clearing the snapshot afterwards makes a second
		/// call throw.
		/// </summary>
		public virtual void CancelEdit()
		{
			if(m_BaseItem == null)
				throw new Exception("调用CancelEdit前必须先要调用BeginEdit");

			Type t = this.GetType();
						
			System.Reflection.PropertyInfo[] properties = t.GetProperties();
			foreach(System.Reflection.PropertyInfo pi in properties)
			{	
				try
				{
					object[] attributes = pi.GetCustomAttributes(typeof(RollBackAttribute),true);
					if(attributes.Length == 0)
						continue;

					RollBackAttribute attr = attributes[0] as RollBackAttribute;
					if(attr != null && attr.RollBack == true)
					{
						Type propertyType = pi.PropertyType;
						if(propertyType.IsSubclassOf(typeof(BaseItem)))
						{
							BaseItem baseItemTemp = pi.GetValue(this,null) as BaseItem;
							if(baseItemTemp != null)
							{
								baseItemTemp.CancelEdit();
							}
						}
						else if(pi.CanRead && pi.CanWrite)
						{
							pi.SetValue(this,pi.GetValue(m_BaseItem,null),null);
						}					
					}
				}
				catch
				{
				}
			}
			m_BaseItem = null;
		}

		public virtual void EndEdit()
		{
			// Keeps the current values and drops the snapshot, so the next BeginEdit builds a new
			// one.
			m_BaseItem = null;
		}
		#endregion

		#region Events

		/// <summary>
		/// Created, deleting and deleted notifications go only to the module manager; updated also
		/// fires the item's own Updated event.
		/// </summary>
		protected internal virtual void OnItemCreated()
		{
			ItemEventArgs args = new ItemEventArgs(this);
			ModuleManager.Instance.OnItemCreated(args);
		}

		protected internal virtual void OnItemDeleting(ItemDeletingEventArgs e)
		{
			ModuleManager.Instance.OnItemDeleting(e);
		}

		protected internal virtual void OnItemDeleted()
		{
			ModuleManager.Instance.OnItemDeleted(new ItemEventArgs(this));
		}

		protected internal virtual void OnItemUpdated()
		{
			// Local subscribers are notified before module-wide listeners.
			if(m_ItemUpdated != null)
				m_ItemUpdated(this, EventArgs.Empty);

			ItemEventArgs args = new ItemEventArgs(this);
			ModuleManager.Instance.OnItemUpdated(args);
		}

		#endregion		

		#region IDisposable member

		public virtual void Dispose()
		{
			// Releases nothing; it only logs.
			LoggingService.Debug("Dispose " + this.Name);
		}

		#endregion
	}
}
