/*
 * A site in the office tree: an Office is itself a SubItem with a parent office, and holds its
 * children in Items. Province, City and MapPath are loaded lazily by one 50339 query on first
 * access and then kept. Create builds a SubItem of a given type, attaches it, lets handlers of
 * OnItemCreating cancel it or skip the save, and undoes the attachment on cancel or on a failed
 * save. Deleting removes all children first, then sends the server delete and finishes with the
 * base cleanup. A static list records the SubItem types that are registered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
		/// <summary>
		/// 网点
		/// </summary>
		[PropertyBag("/PropertyBags/Office"),
		DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.OfficeEditForm"),
		DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.OfficeUIInfo")]
		public class Office : SubItem, IParentOfficeChangeable
		{
				/// <summary>
				/// Static, so it is shared by all offices; duplicates are not checked.
				/// </summary>
				private static IList<Type> m_SubItemTypes = new List<Type>();

				/// <summary>
				/// Office的子类型。如用户添加了新的SubItem子类，并想让NetView内核了解新的SubItem子类，则需要调用Office.RegisterType。
				/// </summary>
				public static IList<Type> SubItemTypes
				{
						get { return m_SubItemTypes;}
				}

				/// <summary>
				/// 注册Office子类型。
				/// </summary>
				public static void RegisterType<T>()
						where T : SubItem
				{
						m_SubItemTypes.Add(typeof(T));
				}

				/// <summary>
				/// 注册Office子类型。
				/// </summary>
				public static void RegisterType(Type t)
				{
						// A type that is not a subclass of SubItem, including SubItem itself, is
						// logged and ignored rather than thrown.
						if(t.IsSubclassOf(typeof(SubItem)))
						{
								m_SubItemTypes.Add(t);
						}
						else
						{
								LoggingService.Error("注册的类型不是SubItem的子类。");
						}
				}

				public Office()
				{
				}

				/// <summary>
				/// 创建子类型,此方法会调用子类型的Save，自动根据返回的ID值，保存类型。
				/// </summary>
				/// <param name="t"></param>
				public virtual SubItem Create(Type t)
				{
						SubItem item = null;
						// Activator needs a public parameterless constructor; if the object is not
						// a SubItem nothing is attached and null is returned.
						object o = Activator.CreateInstance(t);
						if (o is SubItem)
						{
								//保存到父窗口中。
								this.Items.Add(o as SubItem);
								(o as SubItem).ParentOffice = this;
								item = o as SubItem;
						}
						if (item != null)
						{

								ItemCreatingEventArgs argsStart = new ItemCreatingEventArgs(this, item);
								ModuleManager.Instance.OnItemCreating(argsStart);
								// On cancel, an item that already has an ID (for example one a
								// handler saved) is deleted on the server, then detached from this
								// office and null is returned.
								if (argsStart.Cancel)
								{
										if (argsStart.Item.ID != "")
										{
												argsStart.Item.Delete();
										}

										if (item != null && item.ParentOffice != null)
										{
												item.ParentOffice.Items.Remove(item);
												item.ParentOffice = null;
												item = null;
										}
								}
								else
								{
										try
										{
												// A handler can clear InternalSave to leave the item
												// attached but unsaved.
												if (argsStart.InternalSave)
												{
														item.Save();
												}

										}
										catch (Exception ex)
										{
												// A failed save undoes the attachment so no unsaved
												// child is left in Items, then the exception is
												// rethrown.
												item.ParentOffice.Items.Remove(item);
												item.ParentOffice = null;
												item = null;
												throw ex;
										}

								}
						}
						return item;
				}

				/// <summary>
				/// 判断是否为指定网点的下级网点。
				/// </summary>
				public bool IsSubOfficeOf(Office o)
				{
						// Walks up the parent chain: with A above B above C, C.IsSubOfficeOf(A) is
						// true, while A.IsSubOfficeOf(C), a null office or the office itself give
						// false.
						if (o == null || object.ReferenceEquals(o, this))
								return false;
						Office parent = ParentOffice;
						while (parent != null)
						{
								if (object.ReferenceEquals(parent, o))
										return true;
								parent = parent.ParentOffice;
						}
						return false;
				}

				/// <summary>
				/// 删除元素，删除前会调用其下所有子节点的Delete方法，也会删除自己。
				/// </summary>
				protected internal override void InternalDelete()
				{
						// The loop ends only because each child's Delete takes it out of Items;
						// children are removed before the office itself on the server.
						while (Items.Count > 0)
								Items[0].Delete();
						//调用服务器端删除
						Protocols.P50321_IE_D_OFFICE_DELETE(this);
						//执行删除父窗口中该子元素，并触发事件。
						base.InternalDelete();
				}

				/// <summary>
				/// 保存到服务器。
				/// </summary>
				/// <returns></returns>
				protected internal override string InternalSave()
				{
						ProtocolBuilder pb = new ProtocolBuilder("50319");


						//创建局
						ProtocolNode pn0 = pb.CreateNode("IE_D_OFFICE_SAVE");
						pn0.AddAttribute("office_id", this.ID);
						pn0.AddAttribute("office_name", this.Name);
						// An office with no parent sends "0" as its upper office.
						pn0.AddAttribute("upoffice_id", this.ParentOffice == null ? "0" : this.ParentOffice.ID);
						//X,Y坐标
						pn0.AddAttribute("X", Convert.ToInt32(this.Location.X).ToString());
						pn0.AddAttribute("Y", Convert.ToInt32(this.Location.Y).ToString());
						// Reading MapPath, Province or City can start the lazy 50339 query, so
						// saving may issue that query first.
						pn0.AddAttribute("map", this.MapPath);
						//省市
						if (Province != null)
						{
								pn0.AddAttribute("province_id", Province.ID);
						}
						if (City != null)
						{
								pn0.AddAttribute("city_id", City.ID);
						}

						DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
						string id ="";
						// Only a new office (empty ID) reads the id from the response and, when it
						// is not empty, is added to ModuleManager.Offices; an existing office
						// returns its own ID.
						if (ID == "")
						{
								
								id = ds.Tables["IE_D_OFFICE_SAVE_RES"].Rows[0]["office_id"].ToString();
								//新添加的插入ModuleManager中。
								if (!string.IsNullOrEmpty(id))
										ModuleManager.Instance.Offices.Add(this);
								return id;
						}

						return ID;
				}

				private Province m_Province;
				private City m_City;

				/// <summary>
				/// The getter loads from the server on first access. The setter reports a broken
				/// rule for null and loads before assigning, so a later lazy load cannot overwrite
				/// the new value; City and MapPath follow the same order.
				/// </summary>
				[RollBack(true)]
				public Province Province
				{
						get
						{
								InitProperties();
								return m_Province;
						}
						set
						{
								RuleBroken("Province",value==null,ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Office.ProvinceNull"));
								InitProperties();
								m_Province = value;
						}
				}

				[RollBack(true)]
				public City City
				{
						get
						{
								InitProperties();
								return m_City;
						}
						set
						{
								RuleBroken("City", value == null, ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Office.CityNull"));
								InitProperties();
								m_City = value;
						}
				}

				private void InitProperties()
				{
						// m_Init is set at the end even when the response or its table is missing,
						// so the query is not retried.
						if (m_Init) return;
						//以下代码获取,地图、省份、市
						//获取省市信息
						ProtocolBuilder pb = new ProtocolBuilder(50339);
						ProtocolNode pn = pb.CreateNode("IE_D_DEVICE_QUERY");
						pn.AddAttribute("kind", 0);
						pn.AddAttribute("device_id", this.ID);
						pn.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
						DataSet ds = DataService.Proxy.ProcessToDataSet(pb.BuildString());
						if (ds != null)
						{
                                DataTable dt = ds.Tables["IE_D_DEVICE_QUERY_RES"];
								if(dt!=null)
								{
										// Reads the first row only; the city is searched only in
										// the matching province, and IDs are compared after
										// trimming, so no match leaves the field unchanged.
										var row = dt.Rows[0];
										var prvinceId = row["province_id"].ToString().Trim();
										var cityId = row["city_id"].ToString().Trim();
										// Reading Province.Provinces can start its own region
										// query when the province list is not cached.
										foreach (Province p in Province.Provinces)
										{
												if (p.ID == prvinceId)
												{
														m_Province = p;
														foreach (City c in p.Citys)
														{
																if (c.ID == cityId)
																{
																		m_City = c;
																		break;
																}
														}
														break;
												}
										}
										this.m_MapPath = row["Map"].ToString();
								}
						}
						m_Init = true;
				}


				internal string m_MapPath = "";

				/// <summary>
				/// 地图路径
				/// </summary>
				[RollBack(true)]
				public string MapPath
				{
						get
						{
								InitProperties();
								return m_MapPath;
						}
						// Assigning null makes Trim throw.
						set { InitProperties(); m_MapPath = value.Trim(); }
				}

				private bool m_Init;

				private SubItemCollection<SubItem> m_Items;

				/// <summary>
				/// 获取下级的子结点。
				/// </summary>
				[ReadOnly(true), Browsable(false)]
				public SubItemCollection<SubItem> Items
				{
						get
						{
								// Created on first access and bound to this office.
								if (m_Items == null)
										m_Items = new SubItemCollection<SubItem>(this);
								return m_Items;
						}
				}


				/// <summary>
				/// 获取本局站及其所有下级局站中类型为T的子结点。
				/// </summary>
				public IDNameCollection<T> GetItems<T>() where T : SubItem
				{
						// Own items come first, then the items of each descendant office in
						// depth-first order.
						IDNameCollection<T> list = new IDNameCollection<T>();
						foreach (T item in Items.GetEnumerator<T>())
								list.Add(item);
						foreach (Office o in GetAllChildOffice())
								foreach (T item in o.Items.GetEnumerator<T>())
										list.Add(item);
						return list;
				}

				private string m_DelayLoadTime = "";

				/// <summary>
				/// 延迟加载时本局站下一次查询使用的起始时间（50301返回的starttime）。
				/// </summary>
				[Browsable(false)]
				public string DelayLoadTime
				{
						get { return m_DelayLoadTime; }
						set { m_DelayLoadTime = value; }
				}

				internal IDNameCollection<Office> GetAllChildOffice()
				{
						IDNameCollection<Office> list = new IDNameCollection<Office>();
						GetChildOffice(this,list);
						return list;
				}

				/// <summary>
				/// Adds each child office and then its descendants, so a parent always precedes its
				/// children in the list.
				/// </summary>
				private void GetChildOffice(Office office,IDNameCollection<Office> offices)
				{
						office.Items.GetItems<Office>();
						foreach (var o in office.Items.GetEnumerator<Office>())
						{
								offices.Add(o);
								GetChildOffice(o,offices);
						}
				}

				/// <summary>
				/// 设置父窗口,此类型用于特殊情况。用户不应修改此类型。
				/// </summary>
				[Browsable(false)]
				public override Office ParentOffice
				{
						get
						{
								return m_ParentOffice;
						}
						protected internal set
						{
								m_ParentOffice = value;
						}
				}

				private Office m_ParentOffice;

				/// <summary>
				/// 移动设备器至到指定的窗口中。
				/// </summary>
				/// <param name="o"></param>
				protected override void InternalMoveToOffice(Office o)
				{
						// The base move runs first, then the server is told the new upper office
						// through a 50231 request.
						base.InternalMoveToOffice(o);
						ProtocolBuilder pb = new ProtocolBuilder("50231");
						ProtocolNode pn = pb.CreateNode("IE_OFFICE_MOVE");
						pn.AddAttribute("office_id", this.ID);
						pn.AddAttribute("new_upoffice_id", o.ID);
						DataService.Proxy.ProcessToDataSet(pb.GetXML());
				}

				/// <summary>
				/// 局站移动后通知ModuleManager，以便各视图重建该局站的结点。
				/// </summary>
				protected override void OnParentOfficeChanged()
				{
						// Lets ModuleManager tell the views that this office has moved.
						base.OnParentOfficeChanged();
						ModuleManager.Instance.OnParentOfficeChanged(new EntityEventArgs<IParentOfficeChangeable>(this));
				}
		}
}
