/*
 * A province with a lazily loaded list of its cities; the list of all provinces is a static cache
 * loaded by a 50323 query and dropped on logout. Save and delete go to the server with protocol
 * requests. CreateCity and CreateProvince add the new object to its cached list before saving and
 * take it out again if the save throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
		/// <summary>
		/// 省份
		/// </summary>
		public class Province : BaseItem
		{
				/// <summary>
				/// 获取子城市。
				/// </summary>
				public IList<City> Citys
				{
						get
						{
								if (m_Citys == null)
								{
										// Loaded once per Province object; logging out does not
										// clear it, but it drops the province list, so provinces
										// loaded afterwards are new objects with their own city
										// lists.
										m_Citys = Protocols.P50323_IE_D_REGION_QUERY(this);
								}
								return m_Citys;
						}
				}

				private IList<City> m_Citys;

				
				/// <summary>
				/// 直接返回省份列表
				/// </summary>
		    /// <returns></returns>
		    public static IList<Province> Provinces
				{
						get
						{
								if (m_Provinces == null)
								{
										// Loaded once, then reused until a logout resets it.
										m_Provinces = Protocols.P50323_IE_D_REGION_QUERY();
								}
								return m_Provinces;
						}
				}

				private static IList<Province> m_Provinces;

			static Province()
			{
				// The static constructor runs before the first use of Province, so the handler is
				// added once per process.
				ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
			}

			static void Instance_Logouted(object sender, EventArgs e)
			{
				// Setting the cache to null makes the next read of Provinces query the server
				// again.
				m_Provinces = null;
			}

				#region 数据库相关

				/// <summary>
				/// 保存的服务器。
				/// <preconditions>
				/// <precondition>此方法必须使用基类的Save来调用。</precondition>
				/// </preconditions>
				/// <returns>返回省份的ID</returns>
				/// </summary>
				protected internal override string InternalSave()
				{
						ProtocolBuilder pb = new ProtocolBuilder(50281);
						ProtocolNode pno = pb.CreateNode("IE_PROVINCE_SAVE");
						pno.AddAttribute("province_id", ID);
                        pno.AddAttribute("province_name", Name);
						DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
						// Takes province_id from the first result row; without the result table
						// the current ID is returned.
						if (ds != null && ds.Tables["IE_PROVINCE_SAVE_RES"] != null)
						{
								this.ID = ds.Tables["IE_PROVINCE_SAVE_RES"].Rows[0]["province_id"].ToString();
								return ID;
						}
						else
								return ID;
				}

				/// <summary>
				/// 删除
				/// </summary>
				protected internal override void InternalDelete()
				{
						//服务端删除
						ProtocolBuilder pb = new ProtocolBuilder(50283);
						ProtocolNode pno = pb.CreateNode("IE_PROVINCE_DELETE");
						pno.AddAttribute("province_id", this.ID);
						DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
						// Reading Provinces here can first reload the list when the cache has been
						// reset.
						Province.Provinces.Remove(this);
						//本地删除
						base.InternalDelete();
				}

				#endregion

				/// <summary>
				/// 创建子城市
				/// </summary>
				/// <param name="city">子城市名称</param>
				/// <returns></returns>
				public City CreateCity(string city)
				{
						City c = new City();
						c.Name = city;
						c.Province = this;
						// The city is listed before the save and removed again if the save throws,
						// so the cache never keeps an unsaved city.
						this.Citys.Add(c);
						try
						{
								c.Save();
						}
						catch (Exception ex)
						{
								this.Citys.Remove(c);
								throw ex;
						}
						return c;
				}

				/// <summary>
				/// 创建省份
				/// </summary>
				public static Province CreateProvince(string province)
				{
						Province p = new Province();
						p.Name = province;
						// Same add, save and remove-on-failure order as CreateCity, for the static
						// province list.
						Province.Provinces.Add(p);
						try
						{
								p.Save();
								
						}
						catch (Exception ex)
						{
								Province.Provinces.Remove(p);
								throw ex;
						}
						return p;
				}

		}
}
